/*
 * On Awake, sets this renderer's material render queue to renderQueue, 2000 by default.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
    public int renderQueue = 2000;
    
    void Awake()
    {
        renderer.material.renderQueue = renderQueue;
    }
    void funk()
    {
        renderer.material.renderQueue = renderQueue;
    }
}
