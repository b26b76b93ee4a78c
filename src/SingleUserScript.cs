/*
 * Loads a user's profile picture onto the child renderer named userPic. NewPic takes a two-part
 * string split on '|', builds a 128 by 128 square Facebook Graph picture address from the id in
 * the second part, and downloads it with GetTexture, cancelling any download started earlier.
 * MyPictureCallback handles a Graph API reply by reading data.url and downloading that address the
 * same way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class SingleUserScript : MonoBehaviour
{
    string pictureUrl;
    public string usID;
    public string piclnk;
    Renderer plPic;

    void Awake()
    {
        // The picture child is looked up once by its exact name; NewPic and GetTexture both write
        // to it.
        plPic = transform.FindChild("userPic").renderer;
    }
    void NewPic(string info)
    {
        // Index 1 is read from the split, so info must contain a '|' or this throws; the first
        // part is overwritten below and plays no part in loading.
        string url = info.Split('|')[0];
        usID = info.Split('|')[1];
        // Stopping by name only affects coroutines started with the string overload, as they are
        // here, so the newest request replaces any download still running.
        StopCoroutine("GetTexture");

        url = "http://graph.facebook.com/" + usID + "/picture?redirect=true&height=128&type=square&width=128";
        if (url != string.Empty && url != null)
        {
            StartCoroutine("GetTexture", url);
        }
        else
        {
            if (usID != string.Empty || usID != null)
            {
                FB.API("/" + usID + "/picture?redirect=false&height=128&type=square&width=128", Facebook.HttpMethod.GET, MyPictureCallback);
            }
            else
            {
                plPic.material.mainTexture = Resources.Load("pic") as Texture;
            }
        }
    }
    void MyPictureCallback(FBResult result)
    {
        if (result.Error == null)
        {
            var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
            // Expects the reply to hold a data object with a url entry; the cast throws if data is
            // missing or has another shape.
            pictureUrl = ((Dictionary<string, object>)dict["data"])["url"].ToString();

            StartCoroutine("GetTexture", pictureUrl);
        }
        else
        {
            pictureUrl = null;
        }
    }
    IEnumerator GetTexture(string picUrl)
    {
        // piclnk records the address last requested, even if its download later fails.
        piclnk = picUrl;
        WWW www = new WWW(picUrl);
        yield return www;
        // On a failed download the previous texture stays in place.
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            plPic.material.mainTexture = www.texture;
        }
    }
}
