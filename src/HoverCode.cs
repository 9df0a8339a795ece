/*
 * Moves the MenuInteract indicator to the hovered entry when the mouse is in use rather than a
 * gamepad, and tracks hover state. If MI is not assigned, it falls back to the root object's
 * MenuInteract.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class HoverCode : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{
    public MenuInteract MI;
    public UnityEvent UE_Hover, UE_Click, UE_Less, UE_More, UE_HoverExit;
    public bool Hovering;

    void Start()
    {
        if (MI == null)
            MI = transform.root.GetComponent<MenuInteract>();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!Globals.IsGamepad)
        {
            print("hover on: " + transform.name);
            Hovering = true;
            // Children of a ButtonPlus parent report the parent's sibling index, so a compound
            // button maps to a single menu entry.
            if (transform.parent.tag == "ButtonPlus")
            {
                print("setting to: " + transform.parent.GetSiblingIndex());
                MI.SetIndicatorPos(transform.parent.GetSiblingIndex());
            }
            else
                MI.SetIndicatorPos(transform.GetSiblingIndex());
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {

        Hovering = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {

    }


}
