/*
 * A floor segment with start and end markers, obstacle and bonus anchor objects, and a tunnel
 * type. Destroyer sends Reset when the segment reaches it. Reset tells the first child of each
 * break, slide and jump anchor to ResetObsticle, and then destroys the segment.
 */
using UnityEngine;

public class FloorScript : MonoBehaviour {
    GameObject floorManager;
    public Transform start;
    public Transform end;
    public GameObject[] breakObsticlePosition;
    public GameObject[] slideObsticlePosition;
    public GameObject[] jumpObsticlePosition;
    public GameObject[] bonusPosition;

    public enum TypeOfSet
    {
        TunnelStart,
        TunnelEnd,
        TunnelContinue,
        Regular
    }

    public float heightChange;
    public float currentHeight;

    public TypeOfSet typeOfSet = TypeOfSet.Regular;

    void Start()
    {
        floorManager = GameObject.Find("FloorPool");
    }

	void Reset()
	{
        // A null or empty array is skipped. Only an anchor's first child is reset, and
        // DontRequireReceiver lets a child without a ResetObsticle handler pass without error.
        if (breakObsticlePosition != null)
        {
            if (breakObsticlePosition.Length > 0)
            {
                foreach (GameObject posObsList in breakObsticlePosition)
                {
                    if (posObsList.transform.childCount > 0)
                    {
                        posObsList.transform.GetChild(0).SendMessage("ResetObsticle", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        if (slideObsticlePosition != null)
        {
            if (slideObsticlePosition.Length > 0)
            {
                foreach (GameObject posObsList in slideObsticlePosition)
                {
                    if (posObsList.transform.childCount > 0)
                    {
                        posObsList.transform.GetChild(0).SendMessage("ResetObsticle", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        if (jumpObsticlePosition != null)
        {
            if (jumpObsticlePosition.Length > 0)
            {
                foreach (GameObject posObsList in jumpObsticlePosition)
                {
                    if (posObsList.transform.childCount > 0)
                    {
                        posObsList.transform.GetChild(0).SendMessage("ResetObsticle", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        // bonusPosition anchors are not reset. The whole segment, children included, is destroyed
        // at the end of the frame.
        Destroy(transform.gameObject);
	}
}
