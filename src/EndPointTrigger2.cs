/*
 * Reports a collision by an object named "ball" to the first GameScene2 found, passing this end
 * point's game object.
 */
using UnityEngine;

public class EndPointTrigger2 : MonoBehaviour
{
    void OnCollisionEnter(Collision other)
    {
        if (other.transform.name == "ball")
        {
            GameScene2 sceneTmp = GameObject.FindObjectOfType<GameScene2>();
            if (sceneTmp)
            {
                sceneTmp.onBallEnterEndPoint(gameObject);
            }
        }
    }
}
