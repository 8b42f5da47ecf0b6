/*
 * Runs the start screen: it sets up the shared camera and golf panel and lets the player pick one
 * of two game modes by button or by PlayBand up and down events. Picking a mode stores it as the
 * previous scene mode. After the button animation and the SceneEnd animation, it loads the
 * selection scene, or that scene's guide version the first time. _isLoadNextScene makes the first
 * pick win and ignores every later one.
 */
using UnityEngine;
using UnityEngine.UI;
using CavyPlayBand;

public class StartScene : MonoBehaviour
{
    void Start()
    {
        GameGlobleFunc.checkPanelGolf(GameGlobleParam.MainCameraLowClippingPlanesFar);
        GameObject tmpPanelGolf = GameObject.Find("PanelGolf");
        SceneManager.initGameCamera("Main Camera");
        // Marks the PanelGolf object so that it survives later scene loads.
        DontDestroyOnLoad(tmpPanelGolf);
 
        GameGlobleFunc.resetGameCamera();
        // Device events are hooked only after 0.7 seconds, and removing the handler first keeps it
        // from being registered twice.
        PlayBandInvoke.Invoke(this, () =>
        {
            PlayBand.Device1.On4WayTriggerEventV -= on4WayTriggerEventCallBack;
            PlayBand.Device1.On4WayTriggerEventV += on4WayTriggerEventCallBack;
        }, 0.7f);
        // On a language change the title is shifted by +150 Y for English and -150 Y for Chinese,
        // and other languages leave it as it is.
        LanguageManager.setLanguageChangeCallBack(GameObject.Find("PanelLogo/SpriteTitle"), (GameObject target, LanguageManager.LanguageType type)=> { 
            Debug.Log("calmefen setLanguageChangeCallBack-------target=" + target );
            if (type == LanguageManager.LanguageType.Enlish) {
                LanguageManager.TranslateWithLocalPosition(target, new Vector3(0, 150f, 0) );
            }else if (type == LanguageManager.LanguageType.Chinese) {
                LanguageManager.TranslateWithLocalPosition(target, new Vector3(0, -150f, 0));
            }
        } );

        LanguageManager.autoChangeLanguage();
    }

    private bool _isLoadNextScene = false;

    private void OnDestroy()
    {
        // Clears every handler on the device event, not only this scene's.
        PlayBand.Device1.On4WayTriggerEventV = null;
    }

    private void on4WayTriggerEventCallBack(PlayBandDirection dir, PlayBandData data)
    {
        switch(dir)
        {
            // Up picks mode 1 and down picks mode 2; other directions are ignored.
            case PlayBandDirection.Up:
                OnClickMode1();
                break;
            case PlayBandDirection.Down:
                OnClickMode2();
                break;
        }
    }

    private void NextScene()
    {
        // show scene change action.
        SceneManager.runAnimator(gameObject, delegate(Animator animator)
        {
            // The key is written before the guide loads, so only the first run shows the selection
            // guide scene.
            if (PlayerPrefs.HasKey(GameKeys.kSelectSceneGuide))
            {
                SceneManager.loadSceneAsync(SceneNames.sSelectScene);
            }
            else
            {
                PlayerPrefs.SetInt(GameKeys.kSelectSceneGuide, 1);
                SceneManager.loadSceneAsync(SceneNames.sSelectSceneGuide);
            }
        }, "SceneEnd");
    }

    // button click.
    public void OnClickMode1()
    {
        if (_isLoadNextScene)
        {
            return;
        }
        _isLoadNextScene = true;

        // button scale animation.
        string tmp_path = "PanelMain/ButtonMode_1";
        GameObject tmp_object = GameObject.Find(tmp_path);
        GameGlobleFunc.runButtonClickAction(tmp_object, delegate (calmefen.ActionS action)
        {
            // Mode 1 is saved as Game1, and SelectScene reads this key to choose the game scene
            // after the player is picked.
            PlayerPrefs.SetString(GameKeys.kPrevSceneMode, SceneNames.sGame1Scene);
            SceneManager.playAudio(gameObject, "Sounds/glf_012");
            NextScene();
        });

        // check to show select object.
        string tmp_selectObjectName = tmp_path + "/SpriteTitle/SpriteSelect";
        GameObject tmp_select = GameObject.Find(tmp_selectObjectName);
        // The selection marker is turned on at once, while the button animation is still playing.
        tmp_select.SetActive(true);
    }

    // button click.
    public void OnClickMode2()
    {
        if (_isLoadNextScene)
        {
            return;
        }
        _isLoadNextScene = true;

        // button scale animation.
        string tmp_path = "PanelMain/ButtonMode_2";
        GameObject tmp_object = GameObject.Find(tmp_path);
        GameGlobleFunc.runButtonClickAction(tmp_object, delegate (calmefen.ActionS action)
        {
            // Mode 2 saves Game2, which SelectScene loads directly with no guide.
            PlayerPrefs.SetString(GameKeys.kPrevSceneMode, SceneNames.sGame2Scene);
            SceneManager.playAudio(gameObject, "Sounds/glf_012");
            NextScene();
        });

        // check to show select object.
        string tmp_selectObjectName = tmp_path + "/SpriteTitle/SpriteSelect";
        GameObject tmp_select = GameObject.Find(tmp_selectObjectName);
        tmp_select.SetActive(true);
    }
}
