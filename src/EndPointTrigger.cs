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
                    GameObject parnertTmp_1 = (GameObject)Instantiate(_currentParrticleFallDown);
                    parnertTmp_1.transform.SetParent(transform);
                    parnertTmp_1.transform.position = Vector3.zero;
                    parnertTmp_1.transform.localPosition = Vector3.zero;

                    GameGlobleFunc.autoRemoveParticleSystem(this, parnertTmp_1);
                }

                SceneManager.playAudio(gameObject, "Sounds/glf_009");
                sceneTmp.gameEnd();
            }
        }
    }
}
