/*
 * Runs the story intro on its own camera. On a first run it hides the main camera, plays its
 * animation and the story music, and steps through pricaText one page per click, fading the text
 * out and back in. Finishing the pages or clicking the skip area slides this camera to a fixed
 * spot. Disable then hands back to the main camera and starts the intro animations and music. When
 * CameraFollow.firstAnim is already set, it only starts the gameplay music and turns its own
 * camera off.
 */
using UnityEngine;
using System.Collections;

public class DisableCameraScript : MonoBehaviour
{
    float muzVolGMPLY;
    float muzVolStry;
    float muzVolFAn;
    bool skipLerp;
    bool stopThis;
    TextMesh storyText;
    int pricaCntr;
    string[] pricaText = {
                        "It is the year 3088. A group of Earth galactic explorers\nventure out through the wormhole into the unknown\nand stumble upon another planet uncannily resembling" +
                            "\nthe Earth in the 21st century. Curious, the explorers set up\na camp to observe the inhabitants and indigenous " +
                         "\nspecies of this new alien planet.",
                         "At first the alien world and its inhabitants seem\nharmless and peaceful, but then they start exhibiting" +
                        "\na peculiar behavior. Every time the explorers communicate " +
                        "\nwith them, the inhabitants seem compelled\nto make physical contact.",
                        "What's more, the exposed explorers start exhibiting " +
                        "\nthe same behavior accompanied by disturbing fits of rage " +
                        "\nthat gradually turn them into violent and destructive " + 
                        "\nzombie-like monsters. Panic kicks in and the remaining\nexplorers set up a quarantine facility where they" + 
                        "\nperform scientific experiments to find the cure. ", 
                        "The research team discovers that the alien planet " +
                        "\nactually is the Earth from the 21st century under\na zombie invasion. Infected victims become telepathically" +
                        "\ncontrolled by the supreme alien beings who took\nover the planet. The infection is spread by touch\nand leads to DNA mutations.\nThe fight for Survival begins!",
                        "The explorers' research team develop a vaccine\nThe final phase of mass production must be done in their\nspacecraft but the infected zombie-like earthlings\nare in the way. A single military Z Protector embarks" +
                        "\non a rescue mission to take the vaccine formula to" +
                        "\nthe explorers' spacecraft.", 
                        "With impending doom looming at his back the brave" +
                        "\nrunner Z runs for the freedom of mankind!" +
                        "\n\nAnd so, the chase begins..."
                        };

    /// <summary>
    /// Counts the clicks left in the story. Start sets it to the page count. A value of 1 means the
    /// last page is showing, 0 means a skip was requested, and negative values mean the hand-off
    /// has begun.
    /// </summary>
    int shouldSkip = 5;

    /// <summary>
    /// Fades the story music out, by 0.02 per frame down to 0.
    /// </summary>
    IEnumerator FadeOutStoryMusic()
    {
        AudioSource muzika = GameObject.Find("storyTextMusic").audio;
        while (muzika.volume > 0)
        {
            muzika.volume -= 0.02f;
            yield return null;
        }
    }

    IEnumerator FadeOutMusic()
    {
        AudioSource muzika = GameObject.Find("GamePlayMusic").audio;
        // Raises the gameplay music by 0.02 per frame until it reaches the volume recorded in
        // Start.
        while (muzika.volume < muzVolGMPLY)
        {
            muzika.volume += 0.02f;
            yield return null;
        }
    }

    IEnumerator FadeOutMusicStory()
    {
        AudioSource muzika = GameObject.Find("GamePlayMusic").audio;
        // Same ramp as above, but toward muzVolStry.
        while (muzika.volume < muzVolStry)
        {
            muzika.volume += 0.02f;
            yield return null;
        }
    }

	// Use this for initialization
	void Start () {
        if (!CameraFollow.firstAnim)
        {
            GameObject.Find("SkipText").renderer.enabled = true;
            Invoke("HideMainCamera", 0.1f);
            animation.Play();
            // Page 0 is shown at once, leaving pricaCntr at 1. Five more clicks then show pages 1
            // to 5.
            shouldSkip = pricaText.Length;
            storyText = GameObject.Find("pricaText").TextMesh();
            GameObject.Find("pricaText").renderer.enabled = true;
            StartCoroutine("AnimateStoryText", pricaText[pricaCntr++]);
            if (SoundManager.musicOn)
            {
                GameObject.Find("storyTextMusic").audio.Play();
            }
        }
        else
        {
            if (SoundManager.musicOn)
            {
                muzVolGMPLY = GameObject.Find("GamePlayMusic").audio.volume;
                GameObject.Find("GamePlayMusic").audio.Play();
            }
            // When the intro has already played, this camera is not used at all.
            camera.enabled = false;
        }
	}

    void EndIntro()
    {
        // If a skip was already requested (shouldSkip 0), hands off now. Otherwise it sets
        // skipLerp, so later skip paths call Disable directly instead of starting LerpToPosition.
        if (shouldSkip == 0)
        {
            Disable();
        }
        else
        {
            skipLerp = true;
        }
    }

    void HideMainCamera()
    {
        Camera.main.enabled = false;
        GameObject.Find("KARAKTER").Animator().Play("New State");
    }

    IEnumerator DoStart()
    {
        System.DateTime stTime = System.DateTime.Now;
        // Waits 5.77 s of wall-clock time, which is not affected by Time.timeScale, before
        // starting the gameplay music.
        while (stTime.AddSeconds(5.77f) > System.DateTime.Now)
        {
            yield return null;
        }
        Debug.Log("5.773##");
        GameObject.Find("GamePlayMusic").audio.Play();
    }

    void Disable()
    {
        // Setting stopThis makes Update ignore any further clicks.
        stopThis = true;
        if (SoundManager.musicOn)
        {
            StartCoroutine("FadeOutStoryMusic");
            GameObject.Find("firstAnimationMusic").audio.Play();
            Debug.Log("5.7##");
            StartCoroutine("DoStart");
        }
        GameObject.Find("Main Camera").camera.enabled = true;
        GameObject.Find("pricaText").renderer.enabled = false;
        shouldSkip = -1;
        GameObject.Find("SkipText").renderer.enabled = false;
        camera.enabled = false;
        GameObject.Find("Intro Zombie").Animator().Play("Intro zombie");
        GameObject.Find("KARAKTER").Animator().Play("Intro animacija");
        Camera.main.gameObject.SendMessage("ResetY");
    }

	// Update is called once per frame
	void Update () {
        if (!stopThis && !CameraFollow.firstAnim && Input.GetMouseButtonUp(0))
        {
            // The skip area is the bottom fifth of the screen, excluding its left fifth. A click
            // there skips all remaining pages.
            if (Input.mousePosition.x > Screen.width / 5f)
            {
                if (Input.mousePosition.y < Screen.height / 5f)
                {
                    shouldSkip = 0;
                    if (!skipLerp)
                    {
                        GameObject.Find("pricaText").renderer.enabled = false;
                        GameObject.Find("SkipText").renderer.enabled = false;
                        animation.Stop();
                        StartCoroutine("LerpToPosition");
                    }
                    else
                    {
                        Disable();
                    }
                    return;
                }
            }
            if (shouldSkip == 1)
            {
                shouldSkip--;
                // skipLerp being set means EndIntro has already run, so the slide is skipped and
                // the hand-off happens immediately.
                if (!skipLerp)
                {
                    GameObject.Find("pricaText").renderer.enabled = false;
                    GameObject.Find("SkipText").renderer.enabled = false;
                    animation.Stop();
                    StartCoroutine("LerpToPosition");
                }
                else
                {
                    Disable();
                }
            }
            else if (shouldSkip <= -1)
            {
                shouldSkip--;

            }
            else if (shouldSkip == 0)
            {
                shouldSkip--;
                GameObject.Find("pricaText").renderer.enabled = false;
                if (!skipLerp)
                {
                    skipLerp = true;
                    GameObject.Find("SkipText").renderer.enabled = false;
                    animation.Stop();
                    StartCoroutine("LerpToPosition");
                }
                else
                {
                    Disable();
                }
            }
            else
            {
                // Normal advance: restarts the fade with the next page. For example, at shouldSkip
                // 4 the click shows pricaText[3].
                shouldSkip--;
                StopCoroutine("AnimateStoryText");
                pricaCntr++;
                StartCoroutine("AnimateStoryText", pricaText[pricaCntr - 1]);
            }
        }
	}

    IEnumerator AnimateStoryText(string text)
    {
        // Waits one frame, then lowers alpha by 0.03 per frame and swaps the text while it is
        // invisible. It then raises alpha by 0.08 per frame up to 0.8. Starting from 0.8, that is
        // about 27 frames out and 10 frames in.
        yield return null;
        while (storyText.color.a > 0f)
        {
            storyText.color = new Color(storyText.color.r, storyText.color.g, storyText.color.b, storyText.color.a - 0.03f);
            yield return null;
        }
        storyText.text = text;
        while (storyText.color.a < 0.8f)
        {
            storyText.color = new Color(storyText.color.r, storyText.color.g, storyText.color.b, storyText.color.a + 0.08f);
            yield return null;
        }
    }

    IEnumerator LerpToPosition()
    {
        stopThis = true;
        Vector3 poz = new Vector3(40.497f, -4.457f, -4.268f);
        // Only x is tested. Each frame covers Time.deltaTime * 2 of the remaining distance, about
        // 4% at 50 fps, and the loop stops once within 0.1 of the target x.
        while (transform.localPosition.x < poz.x - 0.1f)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, poz, Time.deltaTime * 2f);
            yield return null;
        }
        Disable();
    }
}
