/*
 * Copies another Text's content into this object's Text once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopyText : MonoBehaviour
{
    public Text TextToCopy;

    // Use this for initialization
    void Start()
    {
        GetComponent<Text>().text = TextToCopy.text;
    }
}
