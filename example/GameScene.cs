// Level 1 "GameScene".
using UnityEngine;
using static SceneKit;

public static class GameScene
{
    public static void Build()
    {
    }
}
