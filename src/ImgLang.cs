/*
 * Sets a UI Image's sprite once at start to the variant matching the current MultiLanguageManager
 * language, out of nine supported ones.
 */
using UnityEngine;

public class ImgLang : MonoBehaviour
{
    public Sprite ImgENG;
    public Sprite ImgSWE;
    public Sprite ImgFIN;
    public Sprite ImgKOR;
    public Sprite ImgCHI;
    public Sprite ImgFRA;
    public Sprite ImgJAP;
    public Sprite ImgRUS;
    public Sprite ImgSPA;
    void Start()
    {
        // Each branch asks the manager again. A language outside the nine leaves the Image's
        // existing sprite, and an unassigned field for a matching language sets the sprite to
        // null.
        if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English){
            GetComponent<UnityEngine.UI.Image>().sprite = ImgENG;
        } else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish){
            GetComponent<UnityEngine.UI.Image>().sprite = ImgSWE;
        } else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish){
            GetComponent<UnityEngine.UI.Image>().sprite = ImgFIN;
        } else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean){
            GetComponent<UnityEngine.UI.Image>().sprite = ImgKOR;
        } else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.ChineseSimplified){
            // Only simplified Chinese is matched; any other Chinese variant falls through and
            // leaves the sprite unchanged.
            GetComponent<UnityEngine.UI.Image>().sprite = ImgCHI;
        } else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French){
            GetComponent<UnityEngine.UI.Image>().sprite = ImgFRA;
        } else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese){
            GetComponent<UnityEngine.UI.Image>().sprite = ImgJAP;
        } else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian){
            GetComponent<UnityEngine.UI.Image>().sprite = ImgRUS;
        } else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish){
            GetComponent<UnityEngine.UI.Image>().sprite = ImgSPA;
        } 
        
    }
}
