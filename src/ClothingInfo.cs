/*
 * Holds one clothing item's data. ItemNum indexes the SaveCode.clothes unlock flags, and the
 * per-language names and infos feed ChangeClothes' labels and description panel.
 */
using UnityEngine;

public class ClothingInfo : MonoBehaviour
{
    public int ItemNum;
    public string Cat;
    public string NameENG, InfoENG;
    public string NameSWE, InfoSWE;
    public string NameFIN, InfoFIN;
    public string NameKOR, InfoKOR;
    public string NameCHI, InfoCHI;
    public string NameFRA, InfoFRA;
    public string NameJAP, InfoJAP;
    public string NameRUS, InfoRUS;
    public string NameSPA, InfoSPA;
    public Sprite Img;
    public Color[] Col;
    public GameObject ExtraObj;
    public Material ExtraTex;
}
