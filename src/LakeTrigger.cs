/*
 * Reports a collision by an object named "ball" to the first GameScene1 found in the scene as a
 * water hit.
 */
using UnityEngine;

public class LakeTrigger : MonoBehaviour
{
    void OnCollisionEnter(Collision other)
    {
        // ball hit water.
        if (other.transform.name == "ball")
        {
            GameScene1 sceneTmp = GameObject.FindObjectOfType<GameScene1>();
            if (sceneTmp)
            {
                sceneTmp.onBallHitLake();
            }
        }
    }
}
