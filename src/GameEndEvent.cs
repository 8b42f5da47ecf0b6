/*
 * Forwards an OnGame1End message to the first GameScene1 found, if any.
 */
using UnityEngine;

public class GameEndEvent : MonoBehaviour
{
    void OnGame1End()
    {
        GameScene1 scene = GameObject.FindObjectOfType<GameScene1>();
        if( scene )
        {
            scene.onGameEndAnimationEnd();
        }
    }
}
