/*
 * Builds a random crowd figure from UI images: children 1 to 4 each hold an Animation whose first
 * child has an Image, which gets a torso, arms, head or hands sprite and a colour, then optionally
 * a random animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrowdCode : MonoBehaviour
{
    public Sprite[] Torso, Head, Arms, Hands;
    public Animation[] anim;
    public AnimationClip[] animclips;
    public Color[] SkinCols, ClothesCols;
    int SkinInt, ClothesInt, CrowdInt;

    public bool PlayAnims;
    // Start is called before the first frame update
    void Start()
    {
        anim = new Animation[4];
        anim[0] = transform.GetChild(1).GetComponent<Animation>();
        anim[1] = transform.GetChild(2).GetComponent<Animation>();
        anim[2] = transform.GetChild(3).GetComponent<Animation>();
        anim[3] = transform.GetChild(4).GetComponent<Animation>();

        SkinInt = Random.Range(0, SkinCols.Length);
        ClothesInt = Random.Range(0, ClothesCols.Length);

        // One index picks all four sprites, so Arms, Head and Hands need at least Torso.Length
        // entries, and the parts stay matched as a set.
        CrowdInt = Random.Range(0, Torso.Length);


        anim[0].transform.GetChild(0).GetComponent<Image>().sprite = Torso[CrowdInt];
        anim[1].transform.GetChild(0).GetComponent<Image>().sprite = Arms[CrowdInt];
        anim[2].transform.GetChild(0).GetComponent<Image>().sprite = Head[CrowdInt];
        anim[3].transform.GetChild(0).GetComponent<Image>().sprite = Hands[CrowdInt];


        // Torso and arms share the clothes colour; head and hands share the skin colour.
        anim[0].transform.GetChild(0).GetComponent<Image>().color = ClothesCols[ClothesInt];
        anim[1].transform.GetChild(0).GetComponent<Image>().color = ClothesCols[ClothesInt];
        anim[2].transform.GetChild(0).GetComponent<Image>().color = SkinCols[SkinInt];
        anim[3].transform.GetChild(0).GetComponent<Image>().color = SkinCols[SkinInt];

        if(PlayAnims)
        {
            foreach (var item in anim)
            {
                // The integer range excludes 3, so only the first three clips can be chosen, and
                // each part draws its own clip independently.
                item.Play(animclips[Random.Range(0, 3)].name, PlayMode.StopAll);
            }
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
