/*
 * When an object named "ball" collides with this end point, it picks one of three particle prefabs
 * from the GameScene2 use count, spawns it under this object, plays a sound and ends the game on
 * GameScene2.
 */
using UnityEngine;

public class EndPointTrigger : MonoBehaviour
{
    public GameObject FallDownParticle_1;
    public GameObject FallDownParticle_2;
    public GameObject FallDownParticle_3;

    private GameObject _currentParrticleFallDown;

    void OnCollisionEnter(Collision other)
    {
        if (other.transform.name == "ball")
        {
            GameScene2 sceneTmp = GameObject.FindObjectOfType<GameScene2>();
            if (sceneTmp)
            {
                int iUseCount = sceneTmp.getUseCount();

                // according useCount to create different score particle prefab.
                _currentParrticleFallDown = null;
                // A use count of 1 picks the first prefab, 2 or 3 the second, and any other value,
                // including 0 or a negative count, the third.
                if (iUseCount == 1)
                {
                    _currentParrticleFallDown = FallDownParticle_1;
                }
                else if (iUseCount == 2 || iUseCount == 3)
                {
                    _currentParrticleFallDown = FallDownParticle_2;
                }
                else
                {
                    _currentParrticleFallDown = FallDownParticle_3;
                }

                if (_currentParrticleFallDown != null)
                {
                    GameObject fallDownParticle = (GameObject)Instantiate(_currentParrticleFallDown);
                    fallDownParticle.transform.SetParent(transform);
                    fallDownParticle.transform.position = Vector3.zero;
                    // The localPosition assignment after parenting sets the final position, so the
                    // effect sits at this trigger's own origin and the world-zero line before it
                    // has no lasting effect.
                    fallDownParticle.transform.localPosition = Vector3.zero;

                    GameGlobleFunc.autoRemoveParticleSystem(this, fallDownParticle);
                }

                SceneManager.playAudio(gameObject, "Sounds/glf_009");
                sceneTmp.gameEnd();
            }
        }
    }
}
