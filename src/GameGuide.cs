/*
 * Plays the guide swing, then polls GameScene1 on UI Root/PanelMain each frame. Once the
 * new-player guide is done, it shows GuideEndUi and schedules the game 1 scene load after 2
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameGuide : MonoBehaviour
{
    public GameObject GuideEndUi;
    public Animator AnimatorPlayer;

    private GameObject GameScene;

    void Reset()
    {
        GuideEndUi = GameObject.Find( "UI Root/PanelGuide/Guider_end" );
    }

    void Start()
    {
        this.GameScene = GameObject.Find( "UI Root/PanelMain" );

        AnimatorPlayer.Play( "GuideSwing" );
    }
    void LoadNext()
    {
        SceneManager.loadSceneAsync( SceneNames.sGame1Scene );
    }
    void Update()
    {
        GameScene1 scene1 = this.GameScene.GetComponent<GameScene1>();
        if( scene1.isNewGuideEnd() )
        {
            GuideEndUi.SetActive( true );
            Invoke( "LoadNext", 2.0f );
            enabled = false;
        }
    }
}
