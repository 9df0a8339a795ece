/*
 * Watches key presses and matches them letter by letter against two typed codes, NOCHEAT and
 * TRICK. Each accepted letter is added in upper case to the running text in CheatText and plays a
 * click. A wrong key after some progress plays the failure sound and restarts that code.
 * longestIndex keeps the two codes in step. A letter counts only for a code whose index equals
 * longestIndex. Finishing a code applies its effect and resets all progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cheats : MonoBehaviour
{
    private MainMenuCode MMC;
    private SaveCode SC;

    private string[] cheatNo = new[]
        {"n", "o", "c", "h", "e", "a", "t"};

    private string[] cheatHalloween = new[]
        {"t", "r", "i", "c", "k"};

    private int cheatNoIndex = 0;
    private int cheatHalloweenIndex = 0;
    private int longestIndex = 0;
    private Text CheatText;
    private float TextTimer = 0;
    private string laststr;
    private AudioSource Audio;
    public AudioClip audio_click;
    public AudioClip audio_wrong;
    public AudioClip audio_success;

    // Use this for initialization
    void Start()
    {
        MMC = GameObject.Find("Code").GetComponent<MainMenuCode>();
        SC = GameObject.Find("Code").GetComponent<SaveCode>();
        CheatText = GameObject.Find("CheatText").GetComponent<Text>();
        Audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.anyKeyDown)
        {
            // GetKeyDown takes the letter as a key name. NOCHEAT can only be typed while
            // Globals.Cheats is true.
            if (Input.GetKeyDown(cheatNo[cheatNoIndex]) && cheatNoIndex == longestIndex && Globals.Cheats)
            {
                TypeText(laststr + cheatNo[cheatNoIndex].ToUpper());
                cheatNoIndex++;
                longestIndex = cheatNoIndex;
                PlaySound(1);
            }
            else if (cheatNoIndex > 0)
            {
                // A failed key shows "-", clears the typed text and sets longestIndex to 99.
                PlaySound(2);
                cheatNoIndex = 0;
            }

            if (Input.GetKeyDown(cheatHalloween[cheatHalloweenIndex]) &&
                cheatHalloweenIndex == longestIndex && Globals.SpecialTheme != "Halloween")
            {
                TypeText(laststr + cheatHalloween[cheatHalloweenIndex].ToUpper());
                cheatHalloweenIndex++;
                longestIndex = cheatHalloweenIndex;
                PlaySound(1);
            }
            else if (cheatHalloweenIndex > 0)
            {
                PlaySound(2);
                cheatHalloweenIndex = 0;
            }

            // The value 99 comes from a failure earlier in this same pass. While it is set, no
            // other code can accept the failing key. Resetting it here lets the next key start
            // either code.
            if (longestIndex == 99)
            {
                longestIndex = 0;
            }
        }

        // This check runs in the same Update as the last letter. PlaySound(3) zeroes the index, so
        // the array is never indexed at its Length.
        if (cheatNoIndex == cheatNo.Length && Globals.Cheats)
        {
            Globals.SpecialTheme = "None";
            TypeText("NOCHEAT: All cheats disabled.");
            PlaySound(3);
            // This runs after PlaySound(3), which sets Cheats to true, so the flag ends false.
            // NOCHEAT then cannot be typed again until TRICK turns cheats back on.
            Globals.Cheats = false;
        }

        if (cheatHalloweenIndex == cheatHalloween.Length && Globals.SpecialTheme != "Halloween")
        {
            Globals.SpecialTheme = "Halloween";
            TypeText("TRICK: Halloween mode activated.");
            PlaySound(3);
        }

        if (CheatText.text != null)
        {
            // The text is blanked once more than 3 seconds pass without a TypeText call.
            if (TextTimer > 3)
            {
                CheatText.text = "";
            }
            else
            {
                TextTimer += Time.deltaTime;
            }
        }
    }

    void TypeText(string str)
    {
        laststr = str;
        CheatText.text = str;
        TextTimer = 0;
    }

    void PlaySound(int i)
    {
        /**
         * i == 1 - Click
         * i == 2 - Cheat failed
         * i == 3 - Cheat confirmed
         */
        switch (i)
        {
            case 1:
                Audio.clip = audio_click;
                break;
            case 2:
                Audio.clip = audio_wrong;
                TypeText("-");
                laststr = "";
                longestIndex = 99;
                break;
            case 3:
                Audio.clip = audio_success;
                longestIndex = 0;
                cheatNoIndex = 0;
                cheatHalloweenIndex = 0;
                laststr = "";
                Globals.Cheats = true;
                break;
        }

        Audio.Play();
    }
}
