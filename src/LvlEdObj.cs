/*
 * Plain data: a name, a description, an icon sprite and a Scaleable flag.
 */
using UnityEngine;

public class LvlEdObj : MonoBehaviour
{
    public string Name, Desc;
    public Sprite Icon;
    public bool Scaleable;
}
