/*
 * Shows text messages one at a time in an animated box: RegularMessage starts a coroutine that
 * waits until no message is being shown, then plays the SystemMesage animation with the new text.
 * Show exposes the instance set in Start, and a static helper tests connectivity by opening a web
 * stream.
 */
using UnityEngine;
using System.Collections;

public class SystemMessaging : MonoBehaviour {

    TextMesh systemText;
    Animator systemAnimator;
    bool showing;

    /// <summary>
    /// Assigned in Start, so it is null for callers running before any instance starts; the last
    /// instance to start wins.
    /// </summary>
    public static SystemMessaging Show;

    void Start()
    {
        Show = this;
        systemText = transform.GetChild(0).GetChild(0).TextMesh();
        systemAnimator = transform.GetChild(0).Animator();
    }

    public void RegularMessage(string msgText)
    {
        StartCoroutine("QueueMessage", msgText);
    }

    /// <summary>
    /// Blocks the calling thread until the request opens or fails; any exception counts as offline,
    /// and both objects are disposed either way.
    /// </summary>
    public static bool CheckForInternetConnection()
    {
        System.Net.WebClient client = null;
        System.IO.Stream stream = null;
        try
        {
            client = new System.Net.WebClient();
            stream = client.OpenRead("https://games-zenvirix.com/SweetMania/");
            return true;
        }
        catch
        {
            return false;
        }
        finally
        {
            if (client != null) client.Dispose();
            if (stream != null) stream.Dispose();
        }
    }

    IEnumerator QueueMessage(string msg)
    {
        // Polls every half second while another message is being set up or the animation is still
        // current on layer 0.
        while (showing || systemAnimator.GetCurrentAnimatorStateInfo(0).IsName("SystemMesage"))
        {
            yield return new WaitForSeconds(0.5f);
        }
        // Held until the next frame, when the state just played reads as current, so waiters that
        // wake together do not all take the box.
        showing = true;
        systemAnimator.Play("SystemMesage");
        systemText.text = msg;
        yield return null;
        showing = false;
    }
}
