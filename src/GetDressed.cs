/*
 * Dresses one clothing slot of a character, and the slot is picked by the name of the GameObject
 * this script sits on (Hat, Face, Neck, Shirt, Pants, Shoes or Stilts). Start finds the save
 * component, and the first Update runs ChangeClothes once. Each slot reads an index into Items.
 * The index comes from the active ChangeClothes component's ClothesInt, or from the save
 * component's per-player array at Globals.Player when that component is absent or inactive. Hat,
 * face and neck spawn a prefab from Resources under this transform; the other slots copy shared
 * materials onto renderers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GetDressed : MonoBehaviour
{
    public ChangeClothes CC; // Change Cloth Player Script
    SaveCode SC;    //SaveCode Script
    CurrentLevel CL;

    // Attended Gameobjects
    GameObject CurrentHat;
    GameObject CurrentFace;
    GameObject CurrentNeck;

    /// <summary>
    /// Indexed by the selected or saved clothing numbers; for the Resources-loaded slots only each
    /// entry's name is used, to build the load path.
    /// </summary>
    public GameObject[] Items;  // the clothes prefabs

    public int Unlocked;
    /// <summary>
    /// Stays false until the first Update, so ChangeClothes runs once on its own; any later change
    /// needs an explicit call.
    /// </summary>
    bool SetupDone;
    
    //RENDERERS

    public MeshRenderer[] ShoesMesh;
    public MeshRenderer[] StiltsMesh;
    public Transform[] StiltsExtra;

    public MeshRenderer[] Arm;
    public MeshRenderer[] Leg;

    public Vector3 CamPos;
    public float FellaRotTarget;

    void Start()
    {
        // The scene with build index 0 keeps the save component on an object named Code; every
        // other scene keeps it on LevelStuff.
        if (SceneManager.GetActiveScene().buildIndex == 0){
            SC = GameObject.Find("Code").GetComponent<SaveCode>();
        } else {
            SC = GameObject.Find("LevelStuff").GetComponent<SaveCode>();
        }        
    }

    void Update()
    {
        // Deferred to Update so that every Start in the scene, including this one's SC lookup, has
        // run before any clothing index is read.
        if (SetupDone == false){
            ChangeClothes();
            SetupDone = true;
        }        
    }

    public void ChangeClothes()
    {
        if (this.name == "Hat"){
            // The old hat is not destroyed: HatFlip detaches it into HatContainer and throws it,
            // so it must run before the new hat is parented here.
            if (CurrentHat != null){
                CurrentHat.GetComponent<HatCode>().HatFlip();
            }
            // A live ChangeClothes preview takes priority over saved data; ClothesInt slots 1 to 7
            // map to hat, face, neck, shirt, pants, shoes and stilts.
            if (CC != null && CC.gameObject.activeSelf){
                // The path is Clothes/Hats/ plus the item's name, so the Resources prefab must
                // share its name with the Items entry.
                CurrentHat = Instantiate(Resources.Load("Clothes/Hats/" + Items[CC.ClothesInt[1]].name, typeof(GameObject)), transform) as GameObject;
            } else {
                CurrentHat = Instantiate(Resources.Load("Clothes/Hats/" + Items[SC.charHat[Globals.Player]].name, typeof(GameObject)), transform) as GameObject;
            }
            
        }
        
        if (this.name == "Face"){
            if (CurrentFace != null){
                Destroy(CurrentFace);
            }
            if (CC != null && CC.gameObject.activeSelf){
                CurrentFace = Instantiate(Resources.Load("Clothes/Face/" + Items[CC.ClothesInt[2]].name, typeof(GameObject)), transform) as GameObject;
            } else {
                CurrentFace = Instantiate(Resources.Load("Clothes/Face/" + Items[SC.charFace[Globals.Player]].name, typeof(GameObject)), transform) as GameObject;
            }            
        }    
        
        if (this.name == "Neck"){
            if (CurrentNeck != null){
                Destroy(CurrentNeck);
            }
            if (CC != null && CC.gameObject.activeSelf){
                CurrentNeck = Instantiate(Resources.Load("Clothes/Neck/" + Items[CC.ClothesInt[3]].name, typeof(GameObject)), transform) as GameObject;
            } else {
                CurrentNeck = Instantiate(Resources.Load("Clothes/Neck/" + Items[SC.charNeck[Globals.Player]].name, typeof(GameObject)), transform) as GameObject;
            }            
        }

        if (this.name == "Shirt"){
            if (CC != null && CC.gameObject.activeSelf){
                this.GetComponent<MeshRenderer>().material = Items[CC.ClothesInt[4]].GetComponent<MeshRenderer>().sharedMaterial;
                foreach (MeshRenderer ARM in Arm){
                    // Without an ExtraTex, the arm's texture is cleared, it is tinted with the
                    // item's first Col entry and it gets the item's _Glossiness. With one, the arm
                    // takes that material whole.
                    if (Items[CC.ClothesInt[4]].GetComponent<ClothingInfo>().ExtraTex == null){
                        ARM.material.mainTexture = null;
                        ARM.material.color = Items[CC.ClothesInt[4]].GetComponent<ClothingInfo>().Col[0];
                        ARM.material.SetFloat("_Glossiness", Items[CC.ClothesInt[4]].GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_Glossiness"));
                    } else {
                        ARM.material = Items[CC.ClothesInt[4]].GetComponent<ClothingInfo>().ExtraTex;
                    }
                }
            } else {
                this.GetComponent<MeshRenderer>().material = Items[SC.charShirt[Globals.Player]].GetComponent<MeshRenderer>().sharedMaterial;
                foreach (MeshRenderer ARM in Arm){
                    if (Items[SC.charShirt[Globals.Player]].GetComponent<ClothingInfo>().ExtraTex == null){
                        ARM.material.mainTexture = null;
                        ARM.material.color = Items[SC.charShirt[Globals.Player]].GetComponent<ClothingInfo>().Col[0];
                        ARM.material.SetFloat("_Glossiness", Items[SC.charShirt[Globals.Player]].GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_Glossiness"));
                    } else {
                        ARM.material = Items[SC.charShirt[Globals.Player]].GetComponent<ClothingInfo>().ExtraTex;
                    }                    
                }
            }            
        }
        
        if (this.name == "Pants"){
            if (CC != null && CC.gameObject.activeSelf){
                this.GetComponent<MeshRenderer>().material = Items[CC.ClothesInt[5]].GetComponent<MeshRenderer>().sharedMaterial;
                foreach (MeshRenderer LEG in Leg){
                    // Legs take the pants material directly, with no ExtraTex or colour handling.
                    LEG.material = Items[CC.ClothesInt[5]].GetComponent<MeshRenderer>().sharedMaterial;
                }
            } else {
                this.GetComponent<MeshRenderer>().material = Items[SC.charPants[Globals.Player]].GetComponent<MeshRenderer>().sharedMaterial;
                foreach (MeshRenderer LEG in Leg){
                    LEG.material = Items[SC.charPants[Globals.Player]].GetComponent<MeshRenderer>().sharedMaterial;
                }
            }    
        }

        if (this.name == "Shoes"){
            if (CC != null && CC.gameObject.activeSelf){
                foreach (MeshRenderer SHOE in ShoesMesh){
                    SHOE.material = Items[CC.ClothesInt[6]].GetComponent<MeshRenderer>().sharedMaterial;
                }                
            } else {
                foreach (MeshRenderer SHOE in ShoesMesh){
                    SHOE.material = Items[SC.charShoes[Globals.Player]].GetComponent<MeshRenderer>().sharedMaterial;
                }                
            }            
        }

        // The && binds tighter than ||, so stilts are always dressed in build index 0, and
        // elsewhere only when SpecialModeInt is not 3. For example, build index 5 with mode 3
        // leaves them untouched.
        if (this.name == "Stilts" && SceneManager.GetActiveScene().buildIndex == 0 || this.name == "Stilts" && SceneManager.GetActiveScene().buildIndex != 0 && Globals.SpecialModeInt != 3){
            if (CC != null && CC.gameObject.activeSelf){
                foreach (MeshRenderer STILT in StiltsMesh){
                    STILT.material = Items[CC.ClothesInt[7]].GetComponent<MeshRenderer>().sharedMaterial;
                }                
            } else {
                foreach (MeshRenderer STILT in StiltsMesh){
                    STILT.material = Items[SC.charStilts[Globals.Player]].GetComponent<MeshRenderer>().sharedMaterial;
                }
                // Only the saved-data branch spawns ExtraObj, one copy under each StiltsExtra
                // transform; the preview branch sets materials only.
                if (Items[SC.charStilts[Globals.Player]].GetComponent<ClothingInfo>().ExtraObj != null){
                    foreach (Transform EX in StiltsExtra){
                        Instantiate(Items[SC.charStilts[Globals.Player]].GetComponent<ClothingInfo>().ExtraObj, EX);
                    }
                }
            }            
        }        
    }
}
