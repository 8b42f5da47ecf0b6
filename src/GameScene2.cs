/*
 * Runs a putting round driven by a motion band: the player is placed at a random distance and
 * bearing from a randomly picked end point, a direction arrow is turned by the band, and a swing
 * launches the ball. Start tunes the band's trigger thresholds and fills the base-class hooks: the
 * wait hook shows the arrow, the swing hook calls playPowerAction, and the rolling hook refreshes
 * per-frame data and, once rolling ends, stops the ball, resets the player behind it and shows the
 * arrow again. init records offsets (ball relative to player, ball above tee, arrow and player
 * start angles) that resetGame and each shot reuse. gameEnd stores the swing count and a rating in
 * PlayerPrefs, then loads the result scene additively after two seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using calmefen;

/// <summary>
/// 抓球
/// </summary>
public class GameScene2 : GameScene {
    public Camera UICamera;
    public float RandMinDistance = 5f;
    public float RandMaxDistance = 10f;
    public float CorrectArrowAngle = 3f;
    public float AutoRollByHoleDistance = 2f;
    public float MinDistanceBallToEndPoint = 10;
    public UILabel LabelDistance;
    public UILabel LabelUseCount;
    public UI2DSprite SpritePower;
    public float RandomArrowAngle = 10;
    public GameObject ObjectArrow;
    public GameObject ObjectArrowReference;
    public List<GameObject> listEndPoint;
    private GameObject _objCurrentEndPoint;
    private GameObject _objectArrowPosition;
    public GameObject ObjectPlayer;
    public GameObject ObjectTees;
    public GameObject ObjectArrowTarget;
    public GameObject PanelArrowTarget;//移动到30度的对齐物体
    public Camera CameraPlayer;
    public Mode2Grid ScriptGrid;
    public Mode2Arrow ScriptArrow;
    private float _fArrowRange = 30;
    private Vector3 _vec3RelativeOfBall = Vector3.zero;//移除相对的球的位置
    private Vector3 _vec3PlayerSrcEuler = Vector3.zero;
    private Vector3 _vec3TeesTop = Vector3.zero;
    private Vector3 _vec3ArrowSrcEuler = Vector3.zero;
    private Vector3 _vec3BandRotateOffsetAngle = Vector3.zero;
    private bool _isCameraSmoothLook = false;
    private bool _isCorrectArrowEnd = false;
    private bool _isAutoRolling = false;
    private bool _isLoadingNextScene = false;
    
    void Start() {
    GameGlobleFunc.checkPanelGolf(800);

        // The main camera's own follow is switched off because MainCameraUpdate copies
        // CameraPlayer's pose onto it on every data update.
        SceneManager.MainCamera().GetComponent<SmoothFollowS> ().enabled = false;
	
        _isGameMode2 = true;
        _fVelocityZero = 0.02f;
        // Band peaks below SwingNeedPower do not count as a swing; the upper bound and the lock
        // and retain times are fixed here for this mode.
        PlayBand.Device1.mTriggerMinPeakZoneV = SwingNeedPower;
        PlayBand.Device1.mTriggerMaxPeakZoneV = 10f;
        PlayBand.Device1.mTriggerPeakLockTime = 0.1f;
        PlayBand.Device1.mTriggerPeakZoneLockTime = 0.1f;
        PlayBand.Device1.mTriggerPeakRetainTime = 0.1f;
        // Pitch 160 is the reference that getArrowOffset measures the band against, so holding the
        // band at 160 degrees leaves the arrow at its start yaw.
        _vec3StateAnglePrepare = new Vector3(160, 0, 120);
        // Only x and y are replaced; the existing z value is carried over.
        _vec3StateAngleLiftUp = new Vector3 (0, 0.2f, _vec3StateAngleLiftUp.z);
        _strIdle = "PushIdle";
        _strPrepare = "Push";
        _strSwing = "PushEnd";
        _strLiftUp = string.Empty;
        init();
        AnimatorPlayer.AnimatorTarget = AnimatorPlayer.GetComponent<Animator>();
        ObjectArrow.gameObject.SetActive(false);
        // Shows the arrow and marks lift-up as done so the next swing can go straight through.
        _onWaitEndFunc = ()=>{
            playArrowAction();
            _isLifteUpEnd = true;
            playLiftUp();
        };
        // The ball is frozen so physics cannot knock it off the tee, and 0.1 s later it is snapped
        // onto the tee using the _vec3TeesTop offset that init measures.
        ObjectBall.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        PlayBandInvoke.Invoke(this, ()=> {
            ObjectBall.transform.position = ObjectTees.transform.position + _vec3TeesTop;
        }, 0.1f);
        

        _onSwingCallFunc = ()=> {
            playPowerAction();
        };
        // isEnd arrives boxed; when it is true the shot is over, so the ball is stopped, the
        // player is moved behind it and the arrow is shown for the next shot.
        _onBallRollingFunc = (object isEnd)=> {
            updateGameData();
            if ((bool)isEnd) {
                stopBallAction();
                resetGame();
                playArrowAction();
            }
        };

        // On a language change the logo backing and the use-count sprite are shifted by 44 units
        // in x, rightward for English and leftward for Chinese.
        LanguageManager.setLanguageChangeCallBack(GameObject.Find("UI Root/PanelMain/PanelTitle/PanelContent/SpriteLogoBack"), (GameObject target, LanguageManager.LanguageType type)=> {
            var spriteUseCount = GameObject.Find("UI Root/PanelMain/PanelTitle/PanelContent/PanelScore/SpriteUseCount");
            if (type == LanguageManager.LanguageType.Enlish) {
                LanguageManager.TranslateWithLocalPosition(target, new Vector3(44, 0));
                LanguageManager.TranslateWithLocalPosition(spriteUseCount, new Vector3(44, 0));
            } else if(type == LanguageManager.LanguageType.ChineseNomal) {
                LanguageManager.TranslateWithLocalPosition(target, new Vector3(-44, 0));
                LanguageManager.TranslateWithLocalPosition(spriteUseCount, new Vector3(-44, 0));
            }
        });
        LanguageManager.autoChangeLanguage();
    }

    /// <summary>
    /// 随机球门到玩家放球处的距离
    /// </summary>
    private void randomPlayerPosition(float distance) {
        Vector3 newPoint = _objCurrentEndPoint.transform.position + distance * _objCurrentEndPoint.transform.forward;

        Vector3 center = _objCurrentEndPoint.transform.position;
        int angle = Random.Range(0, 360);
        ObjectPlayer.transform.position = GameGlobleFunc.rotateByPoint(newPoint, center, Vector3.up, angle);
        updateDistance();
    }

    /// <summary>
    /// Copies position and rotation rather than parenting, so the main camera always mirrors
    /// CameraPlayer as of the last update.
    /// </summary>
    private void MainCameraUpdate() {
        SceneManager.MainCamera().transform.position = CameraPlayer.transform.position;
        SceneManager.MainCamera().transform.rotation = CameraPlayer.transform.rotation;
    }

    public override void updateGameData() {
        // Once the result scene starts loading, the per-frame updates stop touching this scene's
        // objects.
        if (_isLoadingNextScene) {
            return;
        }
        updateBallRolling();
        updateArrowAngle();
        updateAutoRolling();
        MainCameraUpdate();
    }

    /// <summary>
    /// 方向箭头需要旋转的角度
    /// </summary>
    public float getArrowOffset() {
        float zAngle = _dataCurrentBand.EulerAngles.x;
        if (zAngle < 0)
        {
            zAngle = 360 + zAngle;
        }
        return _vec3StateAnglePrepare.x - zAngle + _vec3BandRotateOffsetAngle.z;
    }
    /// <summary>
    /// 获得自定义带子脚本数据
    /// </summary>
    public PlayBandData getCurrentBandData() {
        return _dataCurrentBand;
    }
    /// <summary>
    /// 得到箭头初始角度
    /// </summary>
    public Vector3 getArrowSrcEulerAngle()
    {
        return _vec3ArrowSrcEuler;
    }

    private void updateArrowAngle() {
        
    }
    /// <summary>
    /// Distance is converted to game units with PositionToDistanceRate; within
    /// AutoRollByHoleDistance the roll direction is aimed straight at the end point.
    /// </summary>
    private void updateAutoRolling() {
        Vector3 end = _objCurrentEndPoint.transform.position - ObjectBall.transform.position;
        if (end.magnitude * PositionToDistanceRate <= AutoRollByHoleDistance) {
            _vec3ScrollDirection = end.normalized;
            _isAutoRolling = true;
        }
    }
    private void updateBallRolling() {
        if (!_isBallRolling) {
            return;
        }
        updateDistance();
    }
    private void updateDistance() {
        LabelDistance.text = getDistanceBallToEndPoint().ToString();
    }
    /// <summary>
    /// 得到球目前和目的地的距离
    /// </summary>
    private int getDistanceBallToEndPoint() {
        float distance = Vector3.Distance(_objCurrentEndPoint.transform.position, ObjectBall.transform.position);
        return (int)(distance *= PositionToDistanceRate);
    }
    /// <summary>
    /// Disables the collider on the given object so it stops registering contacts.
    /// </summary>
    public void onBallEnterEndPoint(GameObject ColliderTmp) {
        Collider collider = ColliderTmp.GetComponent<Collider> ();
        collider.enabled = false;
    }

    /// <summary>
    /// The label text is the swing counter itself; init writes "0" and playBallAction increments
    /// it.
    /// </summary>
    public int getUseCount() {
        return int.Parse(LabelUseCount.text);
    }

    public override void gameEnd() {
        // Guards against a second call repeating the PlayerPrefs writes, audio and scene change.
        if (_isGameEnd) {
            return;
        }

        base.gameEnd();
        
        ObjectArrow.SetActive(false);
        PlayerPrefs.SetString(GameKeys.kPrevSceneMode, SceneNames.sGame2Scene);
        stopBallAction();
        stopArrowAction();
        int useCount = getUseCount();
        PlayerPrefs.SetInt(GameKeys.kSwingCount, useCount);
        GameEndType gameEndType = GameEndType.None;
        // One swing rates HoleInOne, two or three rate WellDone, and any other count, zero
        // included, rates OneMoreTry.
        if (useCount == 1) {
            gameEndType = GameEndType.HoleInOne;
        } else if(useCount == 2 || useCount == 3) {
            gameEndType = GameEndType.WellDone;
        } else {
            gameEndType = GameEndType.OneMoreTry;
        }
        PlayerPrefs.SetInt(GameKeys.kGameEndType, (int)gameEndType);
        // After the clip named glf_018 ends, glf_008 plays; when that ends, the handler clears
        // itself and destroys Root. This chain only starts for a one-swing finish, because only
        // then is glf_018 played below.
        SceneManager.getInstance().onAudioPlayEndCallFunc = (AudioSource audio) => {
            if (audio.clip.name == "glf_008") {
                SceneManager.getInstance().onAudioPlayEndCallFunc = null;
                Destroy(Root);
            } else if (audio.clip.name == "glf_018") {
                SceneManager.playAudio(gameObject, "Sounds/glf_008", false);
            }
        };
        
        // The scene change waits two seconds so the end audio and animation can begin first.
        Invoke("delayChangeScene", 2);
        
        if (useCount == 1) {
            SceneManager.playAudio(gameObject, "Sounds/glf_018", false);
        }
    }

    /// <summary>
    /// Setting _isLoadingNextScene stops updateGameData before the result scene loads. For a
    /// one-swing finish, Root is left for the audio chain in gameEnd to destroy; otherwise it is
    /// destroyed here.
    /// </summary>
    private void delayChangeScene() {
        GameGlobleFunc.showSceneChangeAction(()=>{
            _isLoadingNextScene = true;
            SceneManager.loadSceneAdditiveAsync(SceneNames.sResultScene);
            if (getUseCount() != 1) {
                SceneManager.getInstance().onAudioPlayEndCallFunc = null;
                Destroy(Root);
            }
        });
    }
	
	/// <summary>
	/// The order matters: the end point and player position are set first, and only then are the
	/// ball, tee and arrow offsets measured that resetGame relies on.
	/// </summary>
	protected override bool init() {
        bool result = base.init();
        LabelUseCount.text = "0";
        SpritePower.fillAmount = 0;
        CameraPlayer.GetComponent<SmoothFollowS>().setAutoReset(true);
        SceneManager.MainCamera().GetComponent<SmoothFollowS>().setAutoReset(true);
        if(listEndPoint.Count == 0) {
            SceneManager.LogError("listEndPoint count is 0!!");
        }
        // Picks one of the configured end points at random for the whole round.
        _objCurrentEndPoint = listEndPoint[UnityEngine.Random.Range(0, listEndPoint.Count)];
        _objectArrowPosition = _objCurrentEndPoint.transform.FindChild("ArrowPosition").gameObject;
        PanelArrowTarget.transform.SetParent(_objectArrowPosition.transform);
        PanelArrowTarget.transform.position = Vector3.zero;
        // Setting localPosition after the reparenting leaves the panel exactly at the
        // ArrowPosition child's origin.
        PanelArrowTarget.transform.localPosition = Vector3.zero;
        randomPlayerPosition(Random.RandomRange(RandMinDistance, RandMaxDistance));
        _vec3RelativeOfBall = ObjectBall.transform.position - ObjectPlayer.transform.position;
        _vec3PlayerSrcEuler = ObjectPlayer.transform.localEulerAngles;
        _vec3TeesTop = ObjectBall.transform.position - ObjectTees.transform.position;
        _vec3ArrowSrcEuler = ObjectArrow.transform.localEulerAngles;
        resetGame();
        updateGameData();
        return result;
    }

    /// <summary>
    /// Projects a world point to the screen with the gameplay camera and then back into the UI
    /// camera's world space, flattening z to 0 so it lies on the UI plane.
    /// </summary>
    public static Vector3 WorldToUI(Camera mainCamera, Camera uiCamera, Vector3 point) {
        Vector3 screenPos = mainCamera.WorldToScreenPoint(point);  
        Vector3 desPoint = uiCamera.ScreenToWorldPoint(screenPos);
        desPoint.z = 0;
        return desPoint;
    }

    /// <summary>
    /// The player is placed at the ball minus the stored init offset, lifted 100 units and dropped
    /// by a downward raycast of up to 100000 units onto whatever lies below. It then faces the end
    /// point, but only its yaw changes, because x and z are restored from the start angles.
    /// </summary>
    private void resetPlayerPosition() {
        float _fClampHitTeeDistance = 100000;
        ObjectPlayer.transform.position = ObjectBall.transform.position - _vec3RelativeOfBall + new Vector3(0, 100, 0);
        Vector3 down = ObjectPlayer.transform.TransformDirection(Vector3.down);
        RaycastHit hit;
        bool result = Physics.Raycast(ObjectPlayer.transform.position, down, out hit, _fClampHitTeeDistance);
        if (result) {
            ObjectPlayer.transform.position = hit.point;
        } else {
            SceneManager.LogError("not hit!!!!");
        }
        ObjectPlayer.transform.LookAt(_objCurrentEndPoint.transform);
        ObjectPlayer.transform.localEulerAngles = new Vector3(_vec3PlayerSrcEuler.x, ObjectPlayer.transform.localEulerAngles.y, _vec3PlayerSrcEuler.z);
    }

    /// <summary>
    /// Skipped after the game ends so the final scene stays as it is. The player is placed from the
    /// ball's resting spot first, then the ball is put back on the tee top.
    /// </summary>
    public override void resetGame() {
        if (_isGameEnd) {
            return;
        }
        base.resetGame();
        _isCorrectArrowEnd = false;
        resetPlayerPosition();
        ObjectBall.transform.position = ObjectTees.transform.position + _vec3TeesTop;
        _isLifteUpEnd = true;
        MainCameraUpdate();

        // The panel faces the player, then is yawed another 180 degrees, keeping its original x
        // and z tilt.
        Vector3 v = PanelArrowTarget.transform.localEulerAngles;
        PanelArrowTarget.transform.LookAt(ObjectPlayer.transform);
        PanelArrowTarget.transform.localEulerAngles = new Vector3(v.x, PanelArrowTarget.transform.localEulerAngles.y + 180, v.z);

        // Keeps the arrow at the ball's height after the ball has moved.
        ObjectArrow.transform.position = new Vector3(ObjectArrow.transform.position.x, ObjectBall.transform.position.y, ObjectArrow.transform.position.z);
    }

    private void playArrowAction() {
        if (_isGameEnd) {
            return;
        }
        // The row count is the truncated world distance plus one, so 6.8 units gives 7.
        int row = (int)Vector3.Distance(_objCurrentEndPoint.transform.position, ObjectBall.transform.position) + 1;
        ScriptGrid.createGrid(3, row, Vector3.forward, Vector3.left);
        ObjectArrow.gameObject.SetActive(true);
    }
    /// <summary>
    /// Stops any running action on the arrow and restores its start rotation before hiding it, so
    /// the next shot starts from the same yaw.
    /// </summary>
    private void stopArrowAction() {
        ActionS.stopAction(ObjectArrow.gameObject);
        ObjectArrow.transform.localEulerAngles = _vec3ArrowSrcEuler;
        ObjectArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignored while a ball is rolling or after the game ends.
    /// </summary>
    private void playPowerAction() {
        PlayBandMouse.pblog("_isBallRolling=" + _isBallRolling + " _isGameEnd=" + _isGameEnd, "_isBallRolling", true);
        if (_isBallRolling || _isGameEnd) {
            return;
        }

        Debug.Log("calmefen playPowerAction _fCurrentPower=" + _fCurrentPower);
        
        // Power is normalised by SwingMaxPower times VelocityToPowerRate and _fCurrentPower is
        // clamped into 0 to that maximum before the ball is launched, while currentPower keeps the
        // raw value for the bar.
        float convertPower = SwingMaxPower * VelocityToPowerRate;
        float currentPower = _fCurrentPower;
        float convertValue = _fCurrentPower / convertPower;
        if (convertValue < 0) {
            convertValue = 0f;
            _fCurrentPower = 0;
        }
        if (convertValue > 1) {
            convertValue = 1f;
            _fCurrentPower = convertPower;
        }
        playBallAction();
        stopArrowAction();
        SpritePower.fillAmount = 0;
        // Over one second the bar fills with elapsed progress and stops once progress reaches the
        // power ratio; for example, a ratio of 0.4 stops the bar at about 0.4 after 0.4 s.
        DelayTime delay = DelayTime.create(1);
        delay.onFrameFunc = (float percent) => {
            if (currentPower / convertPower <= percent) {
                calmefen.ActionS.stopAction(SpritePower.gameObject);
            } else {
                SpritePower.fillAmount = percent;
            }
        };
        delay.runAction(SpritePower.gameObject);
        // The player's body is frozen and its collider disabled for the shot; stopBallAction
        // restores them.
        AnimatorPlayer.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        AnimatorPlayer.GetComponent<Collider>().enabled = false;
    }

    private void playBallAction() {
        if (_isBallRolling || !ObjectBall) {
            return;
        }

        SceneManager.playAudio(gameObject, "Sounds/glf_004", false);

        Vector3 worldUp = new Vector3(0, 1, 0);
        // The yaw the arrow was turned from its start is applied to the direction toward the end
        // point on the ground plane. For example, a start yaw of 90 and a current yaw of 100 give
        // an offset of -10, so the vector is rotated by +10.
        float offsetAngle = _vec3ArrowSrcEuler.y - ObjectArrow.transform.localEulerAngles.y;

        Vector3 direction2 = _objCurrentEndPoint.transform.position - ObjectBall.transform.position;
        Vector2 vec2 = GameGlobleFunc.rotateByPoint(new Vector2(direction2.x, direction2.z), new Vector2(0, 0), -offsetAngle);

        PlayBandMouse.pblog("offsetAngle = " + offsetAngle, "offsetAngle", true);
        Vector3 dir = new Vector3(vec2.x, 0, vec2.y);
        runBallRolling(dir, _fCurrentPower, true);
        // The label value plus one becomes the new swing count, which getUseCount later reads for
        // the rating.
        float currentSwingCount = StringToValue(LabelUseCount.text) + 1;
        LabelUseCount.text = currentSwingCount.ToString();
        _isBallRolling = true;
        ObjectArrowTarget.SetActive(false);

        // The player camera follows the ball while it rolls.
        _isCameraSmoothLook = true;
        CameraPlayer.GetComponent<SmoothFollowS> ().enabled = true;
    }
    /// <summary>
    /// Zeroes both velocities, then freezes the player's body except vertical movement so it can
    /// settle onto the ground, and re-enables its collider.
    /// </summary>
    private void stopBallAction() {
        Rigidbody body = ObjectBall.GetComponent<Rigidbody>();
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		_isBallRolling = false;
        AnimatorPlayer.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        Rigidbody bodyAnimator = AnimatorPlayer.GetComponent<Rigidbody>();
        bodyAnimator.constraints = bodyAnimator.constraints & (~RigidbodyConstraints.FreezePositionY);
        AnimatorPlayer.GetComponent<Collider>().enabled = true;


        float distance = getDistanceBallToEndPoint();
        // The target marker only reappears when the ball rests more than MinDistanceBallToEndPoint
        // game units from the end point.
        if (distance > MinDistanceBallToEndPoint) {
            ObjectArrowTarget.SetActive(true);
        }
        // After the game ends the follow camera stays on.
        if (!_isGameEnd) {
            _isCameraSmoothLook = false;
            CameraPlayer.GetComponent<SmoothFollowS> ().enabled = false;
        }
    }

    /// <summary>
    /// Simulates a swing without band motion: the z angles are zeroed, one sample with a small
    /// random forward velocity is built (the 0.000001 keeps it nonzero), and the arrow's present
    /// yaw becomes the start yaw, so the offset is zero when the arrow has not moved again before
    /// the shot.
    /// </summary>
    private void GUIPlayBall() {
        _vec3StateAnglePrepare.z = 0;
        _dataCurrentBand.EulerAngles.z = 0;
        _vec3BandRotateOffsetAngle.z = 0;
        PlayBandData data2 = new PlayBandData();
        data2.Velocity = Vector3.forward * (Random.Range(0.01f, 0.05f) + 0.000001f);
        Vector3 vec3Arrow = ObjectArrow.transform.localEulerAngles;
        _vec3ArrowSrcEuler.y = vec3Arrow.y;
        PlayBandDirection direction = PlayBandDirection.Direction_135_315;
        List<PlayBandData> listData = new List<PlayBandData>();
        listData.Add(data2);
        OnWayTriggerCallBack(direction, listData);
    }
	
}
