/*
 * With a gamepad, the left stick scrolls RT vertically.
 */
using UnityEngine;

public class ScrollContent : MonoBehaviour {
    public RectTransform RT;
    float Yval;

    void Update() {
        if (Globals.IsGamepad) {
            // Stick up lowers Yval by 300 units per second, kept between 0 and RT's height.
            Yval = Mathf.Clamp(Yval + (Globals.device.LeftStickY.Value * -300f * Time.deltaTime), 0, RT.sizeDelta.y);
            RT.localPosition = new Vector3(5f, Yval, 0f);
        }
    }
}
