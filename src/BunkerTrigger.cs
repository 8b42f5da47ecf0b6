/*
 * Reports a collision by an object named "ball" to the first GameScene1 found in the scene as a
 * bunker hit.
 */
using UnityEngine;

public class BunkerTrigger : MonoBehaviour
{
    void OnCollisionEnter(Collision other)
    {
        // ball hit bunker.
        if (other.transform.name == "ball")
        {
            GameScene1 sceneTmp = GameObject.FindObjectOfType<GameScene1>();
            if (sceneTmp)
            {
                sceneTmp.onBallHitBunker();
            }
        }
    }
}
