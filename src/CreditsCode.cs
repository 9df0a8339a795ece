/*
 * Shows one slide at a time and moves to the next every 5 seconds, wrapping back to the first.
 */
using UnityEngine;

public class CreditsCode : MonoBehaviour
{
    /// <summary>
    /// Starting above 5 makes the first Update show slide 0 at once. Next uses the same trick to
    /// advance immediately.
    /// </summary>
    private float timer = 10;
    public GameObject[] Slides;
    /// <summary>
    /// Index of the slide to show next.
    /// </summary>
    private int slidenum = 0;

    public void Next()
    {
        timer = 10;
    }

    void Update()
    {
        if (timer > 5)
        {
            HideSlides();
            Slides[slidenum].SetActive(true);
            timer = 0;
            if (slidenum == Slides.Length - 1)
            {
                slidenum = 0;
            }
            else
            {
                slidenum++;
            }
        }
        else
        {
            timer += Time.deltaTime;
        }
    }

    void HideSlides()
    {
        foreach (var obj in Slides)
        {
            obj.SetActive(false);
        }
    }
}
