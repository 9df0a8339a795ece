/*
 * Shows the gamepad sprite or the keyboard sprite on this object's Image, following
 * Globals.IsGamepad, and rechecks it every frame and every physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnDisplay : MonoBehaviour
{
    private Image img;
    public Sprite GP;
    public Sprite KB;

    void Start()
    {
        img = GetComponent<Image>();
    }

    void Update()
    {
        if (Globals.IsGamepad)
        {
            img.sprite = GP;
        }
        else
        {
            img.sprite = KB;
        }
    }

    void FixedUpdate()
    {
        if (Globals.IsGamepad)
        {
            img.sprite = GP;
        }
        else
        {
            img.sprite = KB;
        }
    }
}
