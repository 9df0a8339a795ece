/*
 * Runs the outfit menu. For each clothing category slot it loads the player's saved item index,
 * shows that item's name in the current language, and shows an unlocked counter and a progress
 * bar. It also lets the player step through the unlocked items. Slot numbers 1 to GD.Length - 1
 * link ClothesInt, btn, ClothesCount, UnlockedCount and GD, and slot 0 stands for the overview
 * with no category selected. MenuInteract.IndNum picks the active slot. ChangeItem finds the next
 * or previous unlocked index, UpdateDesc moves the FellaCamCode camera and refreshes the text, and
 * SetItem saves the choice through SaveCode and calls ChangeClothes on that slot's GetDressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeClothes : MonoBehaviour
{
    /// <summary>
    /// Found on this same object in Start; IndNum is read as the selected category slot, with 0
    /// meaning no category.
    /// </summary>
    private MenuInteract MI;
    private SaveCode SC;
    private FellaCamCode FCC;
    private GameObject SectionDesc, Desc;
    public GameObject DescWearBtn;
    private Text DescTitleText, DescText;

    /// <summary>
    /// Current item index per category slot, loaded from the save in Start. Element 0 is a
    /// placeholder, since every loop here starts at 1. These arrays have 8 elements, so GD may hold
    /// at most 8 entries.
    /// </summary>
    public int[] ClothesInt = new int[8];
    /// <summary>
    /// Index last written through SaveCode.SaveChar by SetItem; Start first copies it from
    /// ClothesInt.
    /// </summary>
    private int[] ClothesIntSet = new int[8];
    /// <summary>
    /// Category buttons by slot: child 0 is the item name label, child 3 is the unlock counter text
    /// and child 4 is the progress bar.
    /// </summary>
    private GameObject[] btn = new GameObject[8];
    /// <summary>
    /// Highest valid index into GD[n].Items, that is Items.Length - 1, not the item count.
    /// </summary>
    private int[] ClothesCount = new int[8];
    /// <summary>
    /// Number of items in the slot whose ClothingInfo.ItemNum is flagged 1 in SaveCode.clothes.
    /// </summary>
    private int[] UnlockedCount = new int[8];

    /// <summary>
    /// This is a field rather than a local, so when ChangeItem's scans find nothing it still holds
    /// the value from the previous call.
    /// </summary>
    private int followingItem;
    private Color32 Col_Set, Col_Changing;
    /// <summary>
    /// Both are set in ChangeItem. CurrentCat is the slot times 100 and is the base for unlock
    /// lookups, because SaveCode.clothes is read at slot * 100 + item index.
    /// </summary>
    private int CurrentItem, CurrentCat;
    /// <summary>
    /// Entry n matches slot n; entry 0 is never read here.
    /// </summary>
    public GetDressed[] GD;



    void Start()
    {
        MI = GetComponent<MenuInteract>();
        SC = GameObject.Find("Code").GetComponent<SaveCode>();
        FCC = GetComponent<FellaCamCode>();
        SectionDesc = GameObject.Find("Section-Desc");
        Desc = GameObject.Find("Desc");
        DescTitleText = GameObject.Find("Text_DescTitle").GetComponent<Text>();
        DescText = GameObject.Find("Text_Desc").GetComponent<Text>();
        // GameObject.Find only returns active objects, so Desc is looked up before it is hidden
        // here.
        Desc.SetActive(false);

        Col_Set = new Color32(240, 235, 216, 255);
        Col_Changing = new Color32(150, 150, 150, 255);

        // Element 0 has no saved category; each other element takes the current player's saved
        // index for its category.
        ClothesInt[0] = 0;
        ClothesInt[1] = SC.charHat[Globals.Player];
        ClothesInt[2] = SC.charFace[Globals.Player];
        ClothesInt[3] = SC.charNeck[Globals.Player];
        ClothesInt[4] = SC.charShirt[Globals.Player];
        ClothesInt[5] = SC.charPants[Globals.Player];
        ClothesInt[6] = SC.charShoes[Globals.Player];
        ClothesInt[7] = SC.charStilts[Globals.Player];

        btn[0] = null;
        btn[1] = GameObject.Find("Button-Hat");
        btn[2] = GameObject.Find("Button-Face");
        btn[3] = GameObject.Find("Button-Neck");
        btn[4] = GameObject.Find("Button-Shirt");
        btn[5] = GameObject.Find("Button-Pants");
        btn[6] = GameObject.Find("Button-Shoes");
        btn[7] = GameObject.Find("Button-Stilts");

        // Starts at 1 to skip the overview slot; GD.Length sets how many categories are built.
        for (int n = 1; n < GD.Length; n++)
        {
            ClothesIntSet[n] = ClothesInt[n];
            ClothesCount[n] = GD[n].Items.Length - 1;
            // Counts unlocks by each item's own ItemNum rather than by its position in Items.
            foreach (GameObject i in GD[n].Items)
            {
                if (SC.clothes[i.GetComponent<ClothingInfo>().ItemNum] == 1)
                    UnlockedCount[n]++;
            }

            // Only these nine languages set the label; any other language leaves the text that is
            // already on the button.
            if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
            {
                btn[n].transform.GetChild(0).GetComponent<Text>().text = GD[n].Items[ClothesInt[n]].GetComponent<ClothingInfo>().NameENG;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
            {
                btn[n].transform.GetChild(0).GetComponent<Text>().text = GD[n].Items[ClothesInt[n]].GetComponent<ClothingInfo>().NameSWE;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
            {
                btn[n].transform.GetChild(0).GetComponent<Text>().text = GD[n].Items[ClothesInt[n]].GetComponent<ClothingInfo>().NameFIN;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
            {
                btn[n].transform.GetChild(0).GetComponent<Text>().text = GD[n].Items[ClothesInt[n]].GetComponent<ClothingInfo>().NameKOR;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
            {
                btn[n].transform.GetChild(0).GetComponent<Text>().text = GD[n].Items[ClothesInt[n]].GetComponent<ClothingInfo>().NameCHI;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
            {
                btn[n].transform.GetChild(0).GetComponent<Text>().text = GD[n].Items[ClothesInt[n]].GetComponent<ClothingInfo>().NameFRA;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
            {
                btn[n].transform.GetChild(0).GetComponent<Text>().text = GD[n].Items[ClothesInt[n]].GetComponent<ClothingInfo>().NameJAP;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
            {
                btn[n].transform.GetChild(0).GetComponent<Text>().text = GD[n].Items[ClothesInt[n]].GetComponent<ClothingInfo>().NameRUS;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
            {
                btn[n].transform.GetChild(0).GetComponent<Text>().text = GD[n].Items[ClothesInt[n]].GetComponent<ClothingInfo>().NameSPA;
            }

            // Shows unlocked over total, where the total is ClothesCount + 1; for example, 3
            // unlocked with ClothesCount 11 reads 3 / 12.
            btn[n].transform.GetChild(3).GetComponent<Text>().text = UnlockedCount[n] + " / " + Mathf.RoundToInt(ClothesCount[n] + 1);
            // Float division gives the unlocked fraction. With 3 of 12 it is 0.25, so the bar is
            // 75 units wide and 9 high, and it turns faint green only when every item is unlocked.
            float a = (float)UnlockedCount[n] / (float)(ClothesCount[n] + 1);
            btn[n].transform.GetChild(4).GetComponent<RectTransform>().sizeDelta = new Vector2(a * 300, 9);
            if (a == 1)
                btn[n].transform.GetChild(4).GetComponent<Image>().color = new Color(0, 1, 0, .1f);

            // Applies the loaded index through the slot's GetDressed.
            GD[n].ChangeClothes();
        }

        ClothesIntSet[0] = 0;
        print("HatCount: " + ClothesCount[1] + " | FaceCount: " + ClothesCount[2] + " | NeckCount: " + ClothesCount[3] + " | ShirtCount: " + ClothesCount[4] + " | PantsCount: " + ClothesCount[5] + " | ShoesCount: " + ClothesCount[6] + " | StiltsCount: " + ClothesCount[7]);
    }

    /// <summary>
    /// Unity calls OnEnable before Start on the first activation, so on that pass SetClothes runs
    /// before ClothesInt is loaded. Setting Player to 0 here means Start then reads player 0's
    /// saved outfit.
    /// </summary>
    void OnEnable()
    {
        Globals.Player = 0;
        SetClothes();
    }
    /// <summary>
    /// Shows or hides the description panel, then refreshes the camera target and text for the
    /// selected slot.
    /// </summary>
    public void ToggleDesc(bool b)
    {
        Desc.SetActive(b);
        UpdateDesc();
    }
    /// <summary>
    /// Points the character camera at the selected slot and refreshes its text in the current
    /// language. With IndNum 0 the camera goes to a fixed overview position with rotation 0 and the
    /// description is blanked; otherwise it takes CamPos and FellaRotTarget from the slot's
    /// GetDressed.
    /// </summary>
    public void UpdateDesc()
    {
        if (MI.IndNum == 0)
        {
            FCC.FellaCamTarget = new Vector3(0, -101, -10);
            FCC.FellaRotTarget = 0;
            DescTitleText.text = "";
            DescText.text = "";
        }
        else
        {
            FCC.FellaCamTarget = GD[MI.IndNum].CamPos;
            FCC.FellaRotTarget = GD[MI.IndNum].FellaRotTarget;
        }
        // Restarting FellaCamCode's timer makes it ease again from the current camera position to
        // the new target.
        FCC.FellaCamTimer = 0;

        // Only the selected slot's button label and description are rewritten; the other buttons
        // keep their text.
        for (int i = 1; i < GD.Length; i++)
        {
            if (MI.IndNum == i)
            {
                if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                {
                    btn[i].transform.GetChild(0).GetComponent<Text>().text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameENG;
                    DescTitleText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameENG;
                    DescText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().InfoENG;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                {
                    btn[i].transform.GetChild(0).GetComponent<Text>().text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameSWE;
                    DescTitleText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameSWE;
                    DescText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().InfoSWE;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                {
                    btn[i].transform.GetChild(0).GetComponent<Text>().text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameFIN;
                    DescTitleText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameFIN;
                    DescText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().InfoFIN;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                {
                    btn[i].transform.GetChild(0).GetComponent<Text>().text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameKOR;
                    DescTitleText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameKOR;
                    DescText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().InfoKOR;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                {
                    btn[i].transform.GetChild(0).GetComponent<Text>().text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameCHI;
                    DescTitleText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameCHI;
                    DescText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().InfoCHI;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                {
                    btn[i].transform.GetChild(0).GetComponent<Text>().text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameFRA;
                    DescTitleText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameFRA;
                    DescText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().InfoFRA;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                {
                    btn[i].transform.GetChild(0).GetComponent<Text>().text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameJAP;
                    DescTitleText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameJAP;
                    DescText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().InfoJAP;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                {
                    btn[i].transform.GetChild(0).GetComponent<Text>().text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameRUS;
                    DescTitleText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameRUS;
                    DescText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().InfoRUS;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                {
                    btn[i].transform.GetChild(0).GetComponent<Text>().text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameSPA;
                    DescTitleText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().NameSPA;
                    DescText.text = GD[i].Items[ClothesInt[i]].GetComponent<ClothingInfo>().InfoSPA;
                }
            }
        }
        if (FCC.FellaCamTarget != FCC.FellaCam.transform.position)
            FCC.FellaCamTimer = 0;

    }
    /// <summary>
    /// Steps the selected slot to the previous item (i = 0) or the next item (i = 1), stores the
    /// result in ClothesInt, then refreshes the text and saves through SetItem. Any other i applies
    /// whatever followingItem held from the last call.
    /// </summary>
    public void ChangeItem(int i)
    {
        for (int n = 1; n < GD.Length; n++)
        {
            if (MI.IndNum == n)
            {
                // Joins the slot number and a two-digit item index as text, so slot 4 with item 7
                // gives 407.
                CurrentItem = int.Parse(n + ClothesInt[n].ToString("D2"));
                CurrentCat = n * 100;
                if (i == 0)
                {
                    // From item 0 the previous step wraps to the highest index whose unlock flag
                    // is nonzero, scanning down from ClothesCount.
                    if (ClothesInt[n] == 0)
                    {
                        for (int k = ClothesCount[n]; k >= 0; k--)
                        {
                            if (SC.clothes[CurrentCat + k] != 0)
                            {
                                followingItem = k;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Scans down from the item below the current one. Each locked index sets
                        // followingItem to the highest unlocked item, and the first unlocked index
                        // found replaces that and ends the scan. With ClothesCount 5, current 3
                        // and items 0, 2 and 5 unlocked, the result is 2; with only 3 and 5
                        // unlocked, it is 5.
                        for (int k = ClothesInt[n] - 1; k >= 0; k--)
                        {
                            if (SC.clothes[CurrentCat + k] != 0)
                            {
                                followingItem = k;
                                break;
                            }
                            else
                            {
                                for (int e = ClothesCount[n]; e >= 0; e--)
                                {
                                    if (SC.clothes[CurrentCat + e] != 0)
                                    {
                                        followingItem = e;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (i == 1)
                {
                    // From the last index the next step wraps to 0, which is chosen without
                    // checking its unlock flag.
                    if (ClothesInt[n] == ClothesCount[n])
                        followingItem = 0;
                    else
                    {
                        // Takes the first higher index flagged exactly 1, or 0 if there is none;
                        // with current 2 and only item 4 unlocked above it, the result is 4.
                        for (int k = ClothesInt[n] + 1; k <= ClothesCount[n]; k++)
                        {
                            if (SC.clothes[CurrentCat + k] != 1)
                            {
                                followingItem = 0;
                            }
                            else
                            {
                                followingItem = k;
                                break;
                            }
                        }
                    }
                }
                // Only the selected slot's index changes.
                ClothesInt[n] = followingItem;

            }
        }
        UpdateDesc();
        SetItem();
    }
    /// <summary>
    /// Saves the selected slot's index under the key "char" plus the name of its GetDressed object,
    /// so an object named Hat gives charHat. It then colours the label with Col_Set, calls that
    /// GetDressed's ChangeClothes and opens the description panel.
    /// </summary>
    public void SetItem()
    {
        print("SetItem: MI.IndNum: " + MI.IndNum);
        for (int n = 1; n < GD.Length; n++)
        {
            if (n == MI.IndNum)
            {
                print("changing clothingitem: " + ClothesInt[n]);
                SC.SaveChar("char" + GD[n].gameObject.name, ClothesInt[n]);
                ClothesIntSet[n] = ClothesInt[n];
                btn[n].transform.GetChild(0).GetComponent<Text>().color = Col_Set;
                GD[n].ChangeClothes();
                // ToggleDesc already calls UpdateDesc, and UpdateDesc runs again after the loop,
                // so the camera and text are refreshed even when IndNum matches no slot.
                ToggleDesc(true);
            }
        }
        UpdateDesc();
    }
    /// <summary>
    /// Calls ChangeClothes on every GetDressed from slot 1 up, using whatever index each one holds
    /// at that moment.
    /// </summary>
    void SetClothes()
    {
        for (int n = 1; n < GD.Length; n++)
        {
            GD[n].ChangeClothes();
        }
    }
}
