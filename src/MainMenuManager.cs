using UnityEngine;

/// <summary>
/// The type of MainMenuCode's MenuManager Inspector field; nothing is called on it.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
}
