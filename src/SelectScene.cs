/*
 * Runs the player selection screen, where a SwapMoveAction carousel cycles the candidates, the
 * selected one spins endlessly and its name label is shown. Input comes from UI buttons or from
 * the PlayBand device's four-way events: left and right swap the selection, and up confirms it.
 * _isMoveEnded blocks new swaps until the carousel's move-end callback has fired and a short delay
 * has passed, and _isGameEnding blocks all input once confirmation starts. Confirming plays an end
 * animation, waits for the spinning figure to face its start angle, then restores the light and
 * loads the next game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using CavyPlayBand;

public class SelectScene : MonoBehaviour
{
    public GameObject PanelMain;
    public calmefen.SwapMoveAction SwapMoveAction;
    public Animator TitleAnimator;
    public GameObject PlayerNameGirl;
    public GameObject PlayerNameMan;
    public GameObject PlayerNameWoman;

    // old light environment.
    private Vector3 _vec3LightSrcEuler = Vector3.zero;
    private GameObject _objectGuide;
    private GameObject _currentSelect = null;
    private bool _isGameEnding = false;
    private bool _isMoveEnded = true;
    /// <summary>
    /// This is the endless spin on the current selection, and OnClickUp later hooks its per-frame
    /// callback to detect when the figure faces front.
    /// </summary>
    private calmefen.Repeat _actionRotate;

    // check player whether init position.
    private Vector3 _vec3SrcGilrAngle = new Vector3(0, 250.0f, 0);
    private Vector3 _vec3SrcWomanAngle = new Vector3(0, 240.0f, 0);
    private Vector3 _vec3SrcManAngle = new Vector3(0, 270.0f, 0);
    /// <summary>
    /// OnClickUp picks this value from the selected figure's name, and the spin stops once the
    /// figure's local Y angle is within 1 degree of its Y.
    /// </summary>
    private Vector3 _vec3SrcCheck = Vector3.zero; 

    // ble device control back.
    private float _fOldWayTriggerLockTime = 0;

    void Start()
    {
        runSelectAction();
        GameGlobleFunc.checkPanelGolf(GameGlobleParam.MainCameraLowClippingPlanesFar);
        GameGlobleFunc.resetGameCamera();

		// directional light.
		GameObject light = GameObject.Find("Directional light");
        // The original light angle is saved so it can be restored just before leaving this scene,
        // which overrides it.
        _vec3LightSrcEuler = light.transform.eulerAngles;
		light.transform.eulerAngles = new Vector3(123.0f, -139.0f, 0.0f);

        _objectGuide = GameObject.Find("GuideControl");

        // calmefen callback, get object player name.
        SwapMoveAction.OnMoveEndCallBack = delegate()
        {
            // _isMoveEnded is only reset 0.1 seconds after the move ends, so swaps stay blocked
            // for that extra time, while the name label updates at once.
            PlayBandInvoke.Invoke(this, ()=> { 
                _isMoveEnded = true;
            }, 0.1f);
            updatePlayerName();
        };

        updatePlayerName();
        delayPlayBandEvent();

        // change language.
        LanguageManager.autoChangeLanguage();
    }

    private void delayPlayBandEvent()
    {
        // The device's current lock time is saved so OnDestroy can put it back.
        _fOldWayTriggerLockTime = PlayBand.Device1.mTriggerWayLockTime;
        // Removing the handler before adding it keeps it registered only once even if this runs
        // again.
        PlayBand.Device1.On4WayTriggerEventV -= onWayTriggerEventCallBack;
        PlayBand.Device1.On4WayTriggerEventV += onWayTriggerEventCallBack;
    }
    private void updatePlayerName()
    {
        // This assumes the carousel has a current selection; a name that matches none of the three
        // player names leaves all labels hidden.
        GameObject player = SwapMoveAction.CurrentSelect.selectObject;

        PlayerNameGirl.SetActive(false);
        PlayerNameMan.SetActive(false);
        PlayerNameWoman.SetActive(false);
        if (player.name == GamePlayerName.sGirl)
        {
            PlayerNameGirl.SetActive(true);
        }
        else if (player.name == GamePlayerName.sMan)
        {
            PlayerNameMan.SetActive(true);
        }
        else if (player.name == GamePlayerName.sWomam)
        {
            PlayerNameWoman.SetActive(true);
        } 
    }
    private void runSelectAction()
    {
        // check current action whethel running.
        if (calmefen.ActionS.hasAction(SwapMoveAction.CurrentSelect.selectObject))
        {
            return;
        }

        if (_currentSelect)
        {
            // Only one figure spins at a time, because the previous selection's spin is stopped by
            // name before the new one starts.
            calmefen.ActionS.stopActionByName(_currentSelect, "selectAction");
        }
        calmefen.RotateBy tmp_rotaFull = calmefen.RotateBy.create(new Vector3(0, 360.0f, 0), 4.0f);
        _actionRotate = calmefen.Repeat.createRepeatForver(tmp_rotaFull);
        _actionRotate.runAction(SwapMoveAction.CurrentSelect.selectObject);
        _actionRotate.ActionName = "selectAction";

        _currentSelect = SwapMoveAction.CurrentSelect.selectObject;
    }
    private void OnDestroy()
    {
        if(_currentSelect)
        {
            calmefen.ActionS.stopAction(_currentSelect);
        }

        // This restores the lock time saved in delayPlayBandEvent and clears every handler on the
        // event, not only this scene's.
        PlayBand.Device1.mTriggerWayLockTime = _fOldWayTriggerLockTime;
        PlayBand.Device1.On4WayTriggerEventV = null;
    }
    private void onWayTriggerEventCallBack(PlayBandDirection dir, PlayBandData data)
    {
        SceneManager.Log("way dir =" + dir); 

        if (dir == PlayBandDirection.Left)
        {
            OnClickLeft();
        }
        else if (dir == PlayBandDirection.Right)
        {
            OnClickRight();
        }
        else if (dir == PlayBandDirection.Up && data.EulerAngles.y > 30f)
        {
            OnClickUp();
        }
    }

    private GameGuideStep _checkGuide()
    {
        // check if show game operator guide.
        if (_objectGuide)
        {
            GameGuideControl guideControl = _objectGuide.GetComponent<GameGuideControl>();
            if (guideControl)
            {
                GameGuideStep step = guideControl.getCurrentStep();
                // Returns null when there is no guide, no current step or the step plays by
                // itself, so callers only react to steps that wait for input.
                return (step == null || step.AutoPlayStep) ? null : step;
            }
        }
        return null;
    }
    private bool checkGuide_1()
    {
        GameGuideStep step = _checkGuide();
        if (step && step.name == "GuideStep1")
        {
            _objectGuide.GetComponent<GameGuideControl>().NextStep(true);
            return true;
        }

        return false;
    }

    public void OnClickLeft()
    {
        if (_isGameEnding || !_isMoveEnded)
        {
            return;
        }
        _isMoveEnded = false;

        GameObject tmpObject = GameObject.Find("PanelMain/UIButtonLeft");
        GameGlobleFunc.runButtonClickAction(tmpObject, null);
        checkGuide_1();
        SwapMoveAction.doAction(true);
        runSelectAction();
        SceneManager.playAudio(gameObject, "Sounds/glf_012");
    }

    public void OnClickRight()
    {
        if (_isGameEnding || !_isMoveEnded)
        {
            return;
        }
        _isMoveEnded = false;

        GameObject tmpObject = GameObject.Find("PanelMain/UIButtonRight");
        GameGlobleFunc.runButtonClickAction(tmpObject, null);
        checkGuide_1();
        SwapMoveAction.doAction(false);
        runSelectAction();
        SceneManager.playAudio(gameObject, "Sounds/glf_012");
    }

    public void OnClickUp()
    {
        if (_isGameEnding || !_isMoveEnded)
        {
            return;
        }
        // This blocks all further input, and only the guide's first-step path below clears it
        // again.
        _isGameEnding = true;

        GameObject tmpObject = GameObject.Find("PanelMain/UIButtonUp");
        GameGlobleFunc.runButtonClickAction(tmpObject, delegate(calmefen.ActionS action) {

            // While the guide is on its first step, confirming does nothing beyond the button
            // animation, and input is unlocked again.
            GameGuideStep step = _checkGuide();
            if (step && step.name == "GuideStep1")
            {
                _isGameEnding = false;
                return;
            }

            var temp_AnimatorRecord = _currentSelect.GetComponent<AnimatorRecord>();
            var temp_animator = _currentSelect.GetComponent<Animator>();
            // Setting isEnd starts the end animation, and the callback registered below for End
            // then watches the rotation.
            temp_animator.SetBool("isEnd",true);
            if (_currentSelect.name == GamePlayerName.sMan)
            {
                _vec3SrcCheck = _vec3SrcManAngle;
            }
            else if (_currentSelect.name == GamePlayerName.sGirl)
            {
                _vec3SrcCheck = _vec3SrcGilrAngle;
            }
            else if (_currentSelect.name == GamePlayerName.sWomam)
            {
                _vec3SrcCheck = _vec3SrcWomanAngle;
            }
            else
            {
                SceneManager.LogError("OnClickUp _currentSelect.name=" + _currentSelect.name + " error!!!!");
                // An unknown name falls back to zero, so the spin stops only when the local Y
                // angle is between 0 and 1 degree.
                _vec3SrcCheck = Vector3.zero;
            }

            // check player init position.
            temp_AnimatorRecord.setAnimationCallBack("End", delegate() {
                _actionRotate.onFrameFunc = delegate(float percent) {

                    float check_y = _currentSelect.transform.localEulerAngles.y;
                    // For example, for the man (270) the spin stops once the local Y angle lies
                    // between 269 and 271 degrees, checked on every frame of the rotation.
                    if (_vec3SrcCheck.y - 1.0f <= check_y && _vec3SrcCheck.y + 1.0f >= check_y)
                    {
                        calmefen.ActionS.stopAction(_actionRotate.Target);
                        // After 0.5 seconds the title animator is disabled, the SceneEnd animation
                        // runs, and the scene-change effect then restores the light and loads the
                        // next scene.
                        PlayBandInvoke.Invoke(this, () => {
                            TitleAnimator.enabled = false;
                           SceneManager.runAnimator(gameObject, (animator) =>
                            {
                                GameGlobleFunc.showSceneChangeAction(delegate() {
									GameObject light = GameObject.Find("Directional light");
									light.transform.eulerAngles = _vec3LightSrcEuler;
                                    nextScene();
                                });
                            }, "SceneEnd");
                        }, 0.5f);
                    }
                };
            });
            
            SceneManager.playAudio(gameObject, "Sounds/glf_012");
        });
    }

    private void nextScene()
    {
        SceneManager.MainCamera().GetComponent<calmefen.SmoothFollowS>().RotateDirection = Vector3.zero;
        PlayerPrefs.SetString(GameKeys.kCurrentSelectPlayer, SwapMoveAction.CurrentSelect.selectObject.name);

        // check player prev game scene.
        string tmp_prevName = PlayerPrefs.GetString(GameKeys.kPrevSceneMode);
        // default is SceneNames.sGame1Scene
        if (tmp_prevName == string.Empty)
        {
            tmp_prevName = SceneNames.sGame1Scene;
            PlayerPrefs.SetString(GameKeys.kPrevSceneMode, tmp_prevName);
        }
        // load next scene
        if (tmp_prevName == SceneNames.sGame1Scene)
        {
			// check player first enter playing game scene.
			if (PlayerPrefs.HasKey (GameKeys.kGame1SceneGuide))
			{
                SceneManager.loadSceneAsync(SceneNames.sGame1Scene);
			}else{
				// The key is written before the guide scene loads, so only the first visit gets
				// the guided Game1 and later visits load it directly.
				PlayerPrefs.SetInt (GameKeys.kGame1SceneGuide, 1);
                SceneManager.loadSceneAsync(SceneNames.sGame1SceneGuide);
			}
        }
        else
        {
            // Any other stored mode, such as Game2, is loaded directly by its stored scene name,
            // with no guide check.
            SceneManager.loadSceneAsync(tmp_prevName);
        }
    }
}
