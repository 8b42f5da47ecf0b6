/*
 * On a collision by an object named "ball", this plays the landing sound and reports the terrain
 * hit to GameScene1, but only while the scene's isPlayBallDownAudio flag is unset; the flag is set
 * on that first hit, so later hits stay silent.
 */
using UnityEngine;

public class TerritoryTrigger : MonoBehaviour
{
    void OnCollisionEnter(Collision other)
    {
        if (other.transform.name == "ball")
        {
            GameScene1 sceneTmp = GameObject.FindObjectOfType<GameScene1>();
            if (sceneTmp)
            {
                if (!sceneTmp.isPlayBallDownAudio)
                {
                    sceneTmp.isPlayBallDownAudio = true;
                    SceneManager.playAudio(gameObject, "Sounds/glf_007");
                    sceneTmp.onBallHitTerrain();
                }
            }
        }
    }

    void OnCollisionExit(Collision other)
    {
    }

    void OnCollisionStay(Collision other)
    {
    }

    void OnTriggerEnter(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }

    void OnTriggerStay(Collider other)
    {
    }
}
