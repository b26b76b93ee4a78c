/*
 * Places a marker for a friend's recorded score along the level. The parent is moved to x = score
 * and the user's picture is downloaded from pictureURL. Once the spawner's lastEnd passes that x,
 * a downward raycast snaps the marker onto the ground or marks it as over a hole. When the marker
 * leaves view, ResetPlayer reuses it for the friend at currentFriend - 1 in ScoreManager's list,
 * which restarts placement and the download.
 */
using UnityEngine;
using System.Collections;

public class DeadPlayerScript : MonoBehaviour {

	public GameUser deadPlayer;
    SpawnerScript spawner;
    /// <summary>
    /// Set by ResetPlayer. Update holds off DecidePosition until spawner.lastEnd lies past the
    /// marker's x.
    /// </summary>
    bool notSet;
    /// <summary>
    /// True when no ground was found under the marker. While the marker is visible, it is then
    /// pinned to the bottom edge of the orthographic camera view.
    /// </summary>
    bool hole;
    public LayerMask standOnWhat;

    Renderer plPic;
    Renderer plDead;

    void Awake()
    {
        plPic = transform.FindChild("playerPic").renderer;
        plDead = transform.parent.FindChild("player").renderer;
    }
    IEnumerator GetDeadTexture()
    {
        if (deadPlayer.pictureURL != string.Empty)
        {
            WWW www = new WWW(deadPlayer.pictureURL);
            yield return www;
            // A failed download leaves the previous texture in place.
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                plPic.material.mainTexture = www.texture;
            }
        }
    }

    void Start()
    {
        spawner = Camera.main.GetComponent<SpawnerScript>();
        if (deadPlayer != null)
        {
            transform.parent.position = new Vector3(deadPlayer.score, 1, -4.89f);
            StartCoroutine("GetDeadTexture");
        }
    }
        

    void OnBecameInvisible()
    {
        if (ScoreManager.activeObject.sviPrijatelji.Length > ScoreManager.activeObject.currentFriend - 1)
        {
            ResetPlayer(ScoreManager.activeObject.sviPrijatelji[ScoreManager.activeObject.currentFriend - 1]);
        }
    }

    void OnBecameVisible()
    {
        if (SoundManager.soundOn)
        {
            GameObject.Find("deadFriendSound").audio.Play();
        }
        animation.Play();
    }

    void Update()
    {
        if (notSet)
        {
            if (spawner.lastEnd.position.x > transform.parent.position.x)
            {
                notSet = false;
                DecidePosition();
            }
        }
        if (renderer.isVisible && hole)
        {
            transform.parent.position = new Vector3(transform.parent.position.x, Camera.main.transform.position.y - Camera.main.orthographicSize, transform.parent.position.z);
        }
    }

    void DecidePosition()
    {
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.parent.position.x, 15f), -Vector2.up, 30f, standOnWhat);
        if (hit.collider != null)
        {
            // Turns the ground normal into a tilt in degrees. For example, the normal (0.26, 0.97)
            // gives about -15, which the clamp limits to -14.
            float tilt = -(Mathf.Atan2(hit.normal.x, hit.normal.y) * Mathf.Rad2Deg);
            tilt = Mathf.Clamp(tilt, -14, 14);
            transform.parent.FindChild("player").rotation = Quaternion.Euler(0, 0, tilt);

            hole = false;
			transform.parent.position = new Vector3(transform.parent.position.x, hit.point.y, -5f);

            // Probes 1 unit left of the marker. If that probe finds no ground, the marker moves
            // 0.7 right and probes again, so it shifts at most 1.4 units in total.
            hit = Physics2D.Raycast(new Vector2(transform.parent.position.x - 1, 15f), -Vector2.up, 30f, standOnWhat);
            if (hit.collider == null)
            {
                transform.parent.Translate(0.7f, 0f, 0f);

                hit = Physics2D.Raycast(new Vector2(transform.parent.position.x - 1, 15f), -Vector2.up, 30f, standOnWhat);
                if (hit.collider == null)
                {
                    transform.parent.Translate(0.7f, 0f, 0f);
                }
            }
            plDead.enabled = true;
        }
        else
        {
            plDead.enabled = false;
            hole = true;
        }
    }

    public void ResetPlayer(GameUser usr)
    {
        if (usr.fbID == ServerManager.activeObject.userID)
        {
            transform.SpriteRenderer().color = new Color(238f / 255f, 218f / 255f, 0 / 255f);
        }
        else
        {
            transform.SpriteRenderer().color = Color.white;
        }
        notSet = true;
        deadPlayer = usr;
        transform.parent.position = new Vector3(deadPlayer.score, 1, -5f);

        StopCoroutine("GetDeadTexture");
        StartCoroutine("GetDeadTexture");
    }
}
