/*
 * Runs a golf driving round in which a band swing is scored against recorded reference samples and
 * the ball is launched with power and sideways drift scaled by that score. Start stores callbacks
 * in base-class fields for prepare, lift-up, swing and ball-rolling. Band samples are buffered
 * only between lift-up and swing, and getCurrentEvaluate compares them with the loaded recordings.
 * Lake, bunker and terrain hits set shared flags that updateGameData and showBallDown read.
 * showBallDown updates the scores, chooses a game-end type and calls resetGame. A swing scored
 * above 0.95 triggers replayShot, which re-runs the swing from other camera positions while
 * reusing the earlier score.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameScene1 : GameScene
{
    /// <summary>
    /// The values 0 to 3 double as indexes into the per-evaluation effect lists in playBallEffect;
    /// None is -1, so it fails that method's index check.
    /// </summary>
    public enum Evaluate
    {
        None = -1,
        Perfect,
        Nice,
        Normal,
        Miss,
    }

    public GameObject PanelTitle;
    public UILabel LabelPrevScore;
    public UILabel LabelMaxScore;
    public UILabel LabelCurrenSwingCount;
    public List<GameObject> ListOB;
    public GameObject PanelCurrent;
    public UILabel LabelCurrent;
    public GameObject PanelOB;
    public UI2DSprite SpriteOB;
    public UI2DSprite SpriteShowOB;
    public List<GameObject> ListBallHitEffect;
    public List<GameObject> ListBallTrailEffect;
    public List<GameObject> ListBallPromptEffect;
    public GameObject EffectBallInBunker;
    public GameObject EffectBallInWater;
    public List<GameObject> SpriteGameEndText;
    public List<GameObject> ListCameraPoisition;
    public ParticleSystem ParticleBestHitReplay;

    private float _fDistanceCurrent;
    /// <summary>
    /// Result of the latest swing evaluation; it stays None until the first swing is scored.
    /// </summary>
    private Evaluate _evaluateCurrent = Evaluate.None;
    /// <summary>
    /// updateGameData enables the follow camera once the ball's vertical velocity is at least this
    /// value and the 0.7 s delay after the swing has passed.
    /// </summary>
    private float _fMinHeightShowBallFlying = -20f;
    private bool _canShowBallFlying;
    private bool _isShowBallFlying;
    private bool _isOutBounds;
    private bool _isPlayedOBAudio;
    private bool _isBallHitTerrain;
    private Collider ColliderLake;
    /// <summary>
    /// Count of out-of-bounds shots; it indexes the next ListOB marker, and the game ends once it
    /// reaches ListOB.Count.
    /// </summary>
    private int _iOBCount = 0;
	private int _iPerfectCount;
	private int _iFaultCount;
	private int _iAngleNotGoodCount;
	private int _iCurrentReplayShootCount;
	/// <summary>
	/// _iCurrentReplayShootCount is only ever incremented, so at most this many replays run per
	/// scene instance.
	/// </summary>
	private int _iMaxReplayShootCount = 2;
    private Vector3 _vec3BallSrcPosition = Vector3.zero;
    private Vector3 _vec3CameraSrcPosition = Vector3.zero;
    private Quaternion _quaCameraSrcRotation = new Quaternion();
    private float _fDistanceCloseOB = 0.5f;
    /// <summary>
    /// Live band samples captured between lift-up and swing, matched against the recorded reference
    /// in getCurrentEvaluate.
    /// </summary>
    private List<PlayBandData> _listBandDataIncoming = new List<PlayBandData>();
    private BandDataLoader _BandLoadDatas = new BandDataLoader();
    /// <summary>
    /// Score of the last real swing, reused by replays so they get the same evaluation and effects.
    /// </summary>
    private float _fPrevEvaluatePercent = 0;
	/// <summary>
	/// For example, a recorded Ez of 120 and a live z velocity of 150 differ by 30, which counts as
	/// a match.
	/// </summary>
	private float _fCorrectOffset = 40;//可允許誤差
	private bool _isBeginSwing = false;
	private bool _isReplayShooting = false;
	/// <summary>
	/// Applied once in Start to VelocityToPowerRate for the man character, e.g. 15950 becomes
	/// 16747.5.
	/// </summary>
	private float _powerUpRate = 1.05f;

    /// <summary>
    /// These strings are parsed by GUIPlaySwing and GUIGameEnd; strXOffset uses TryParse, so
    /// non-numeric text yields 0, while strGameEndType uses int.Parse and is cast to GameEndType.
    /// </summary>
    private string strEvaluateType = "0";
    private string strXOffset = "0";
    private string strGameEndType = "0";

    /// <summary>
    /// Collects T components from objects named by formatString with consecutive indexes, e.g.
    /// "ob{0}" from 1 tries ob1, ob2 and so on. It stops at the first missing object or the first
    /// object without a T.
    /// </summary>
    private List<T> findFormatChild<T>(int beginIndex, string formatString)
    {
        List<T> listResult = new List<T>();
        GameObject temp = null;
        T tempCompt;

        do
        {
            // The post-increment makes the next pass try the next index.
            string newFormatName = string.Format(formatString, beginIndex++);
            temp = GameObject.Find(newFormatName);
            if (temp != null)
            {
                tempCompt = temp.GetComponent<T>();
                if (tempCompt != null)
                {
                    listResult.Add(tempCompt);
                }
            }
            else
            {
                // tempCompt must be definitely assigned because the loop condition reads it, even
                // though a null temp already ends the loop.
                tempCompt = default(T);
            }
        }
        while (temp != null && tempCompt != null);

        return listResult;
    }

    /// <summary>
    /// Gathers GameObjects named by formatString from beginIndex upward until one is missing, so
    /// ob1 to ob3 present returns three and stops at ob4. After 100 lookups it logs an error and
    /// stops.
    /// </summary>
    private List<GameObject> findFormatChild(int beginIndex, string formatString)
    {
        int iCount = 0;
        List<GameObject> listReuslt = new List<GameObject>();
        GameObject temp = null;

        do
        {
            if (iCount >= 100)
            {
                SceneManager.LogError("out of max range");
                break;
            }

            string newFormatName = string.Format(formatString, beginIndex++);
            temp = GameObject.Find(newFormatName);
            if (temp != null)
            {
                listReuslt.Add(temp);
            }
            ++iCount;
        }
        while (temp != null);

        return listReuslt;
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; it fills the tuning
    /// values and resolves every reference by scene path.
    /// </summary>
    private void Reset()
    {
        string strPrefixPath = "UI Root/PanelMain/PanelTitle/PanelContent/PanelScore/";

        Root = GameObject.Find("Root");
        WaitingTime = 1f;
        SwingNeedPower = 0.15f;
        SwingMaxPower = 0.2f;


        // These are tuning values inherited from the base scene; updateGameData multiplies world
        // distance by PositionToDistanceRate, and getCurrentEvaluate divides by
        // VelocityToDirectionRate.
        PositionToDistanceRate = 1.090368f;
        VelocityToPowerRate = 15950f;
        VelocityToDirectionRate = 0.008f;
        BallSpeedDownPercent = 0.01f;
        RandPowerRate = 0.02f;


        PanelTitle = GameObject.Find("UI Root/PanelMain/PanelTitle");
        LabelPrevScore = GameObject.Find(strPrefixPath + "PanelPrevScore/LabelValue").GetComponent<UILabel>();
        LabelMaxScore = GameObject.Find(strPrefixPath + "PanelMaxScore/LabelValue").GetComponent<UILabel>();
        LabelCurrenSwingCount = GameObject.Find(strPrefixPath + "PanelCurrent/LabelValueLeft").GetComponent<UILabel>();

        AnimatorPlayer = GameObject.FindObjectOfType<AnimatorRecord>();
        ObjectBall = GameObject.Find("ball");

        SliderTest = GameObject.Find("UI Root/PanelMain/SliderTest").GetComponent<UISlider>();

        // The out-of-bounds markers are found by index; their count is the number of out-of-bounds
        // shots allowed before the game ends.
        ListOB = findFormatChild(1, strPrefixPath + "PanelOB/ob{0}");
        PanelCurrent = GameObject.Find("UI Root/PanelMain/SpriteCurrent");
        LabelCurrent = GameObject.Find("PanelMain/SpriteCurrent/LabelValue").GetComponent<UILabel>();
        PanelOB = GameObject.Find("PanelGame/PanelOB");
        SpriteOB = GameObject.Find("UI Root/PanelMain/SpriteOB").GetComponent<UI2DSprite>();
        SpriteShowOB = GameObject.Find("UI Root/PanelMain/SpriteShowOB").GetComponent<UI2DSprite>();

        ListBallHitEffect = findFormatChild(1, "PanelGame/tee/golf_hit_{0}");
        ListBallTrailEffect = findFormatChild(1, "PanelGame/ball/golf_qiu_{0}");
        ListBallPromptEffect = findFormatChild(1, "PanelMain/Evaluate/Sprite{0}");
        EffectBallInBunker = GameObject.Find("PanelGame/ball/shakeng");
        EffectBallInWater = GameObject.Find("PanelGame/ball/shuihua");
        SpriteGameEndText = findFormatChild(1, "Root/UI Root/PanelGameEndMSG/msg{0}");

        RotationPercent = GameObject.Find("Root/PlayBandRotationPercent").GetComponent<PlayBandRotationPercent>();
        ListCameraPoisition.Add(GameObject.Find("PanelGame/CameraPosition1"));
        ListCameraPoisition.Add(GameObject.Find("PanelGame/CameraPosition2"));

        ParticleBestHitReplay = GameObject.Find("PanelGame/tee/golf_qiu_best/qiu").GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Calls init first, which captures the start poses and loads the reference data, then sets the
    /// band trigger thresholds and installs the callbacks.
    /// </summary>
    private void Start()
    {
        GameGlobleFunc.checkPanelGolf(800);
		init();
        _fVelocityZero = 0.4f;
        // SwingNeedPower serves as the band's lower peak trigger threshold.
        PlayBand.Device1.mTriggerMinPeakZoneV = SwingNeedPower;
        PlayBand.Device1.mTriggerMaxPeakZoneV = 10;
        PlayBand.Device1.mTriggerPeakLockTime = 0.1f;
        PlayBand.Device1.mTriggerPeakZoneLockTime = 0.01f;
		PlayBand.Device1.mTriggerPeakRetainTime = 0.1f;

        if (PlayerPrefs.GetString(GameKeys.kCurrentSelectPlayer) == GamePlayerName.sMan)
        {
            VelocityToPowerRate *= _powerUpRate;
        }

        // Swing callback: the evaluation runs first because accurateRate drives the sideways
        // scaling and power loss below.
        _onSwingCallFunc = () =>
        {
            float accurateRate = 0;
            _evaluateCurrent = getCurrentEvaluate(out accurateRate);

            PanelTitle.SetActive(false);

            // Audio and counter updates run 0.1 s after the swing, so _iFaultCount and the other
            // counters change slightly later than the launch.
            PlayBandInvoke.Invoke(this, () =>
            {
                string strAudioPath = string.Empty;

                switch (_evaluateCurrent)
                {
                    case Evaluate.Miss:
                        {
                            strAudioPath = "Sounds/glf_019";
                            SceneManager.playAudio(gameObject, "Sounds/glf_022");
                        }
                        break;
                    case Evaluate.Normal:
                        {
                            strAudioPath = "Sounds/glf_020";
                            SceneManager.playAudio(gameObject, "Sounds/glf_024");
							++_iFaultCount;
                        }
                        break;
                    case Evaluate.Nice:
                        {
                            strAudioPath = "Sounds/glf_021";
                            SceneManager.playAudio(gameObject, "Sounds/glf_023");
							++_iAngleNotGoodCount;
                        }
                        break;
                    case Evaluate.Perfect:
                        {
							// During a replay, Perfect neither counts nor starts another replay;
							// only the base sound plays.
							if(!_isReplayShooting)
							{
								// The replay threshold of 0.95 is stricter than the 0.85 Perfect
								// threshold, so some Perfect swings get no replay.
								if(accurateRate > 0.95)
								{
									++_iPerfectCount;
									replayShot();
								}
								SceneManager.playAudio(gameObject, "Sounds/glf_008");
							}
							strAudioPath = "Sounds/glf_003";
						}
                        break;
                    default:
                        SceneManager.LogError("invalid Evaluate ! _evaluateCurrent=" + _evaluateCurrent + " accurateRate=" + accurateRate);
                        break;
                }
				SceneManager.playAudio(gameObject, strAudioPath);
            }, 0.1f);

            // Cancelling any pending call restarts the 0.7 s window from this swing.
            if (IsInvoking("delayShowBallFlying"))
            {
                CancelInvoke("delayShowBallFlying");
            }
            Invoke("delayShowBallFlying", 0.7f);

            float accurateRadius = 0.4f;
            // With accurateRate 1 the scale is 0.6, cutting sideways drift by 40%; with 0 it stays
            // 1. Power loses half the missing accuracy, so a rate of 0.8 removes 10% of the power.
            float deviationScale = 1 - accurateRate * accurateRadius;
            _vec3SwingPlayBand.x *= deviationScale;
            _fCurrentPower -= _fCurrentPower * (1 - accurateRate) * 0.5f;
            PlayBandMouse.pblog("_vec3SwingPlayBand.x = " + _vec3SwingPlayBand.x, "_vec3SwingPlayBand.x");
            // The launch direction uses a fixed upward 0.8 and z of -2, with the band's sideways
            // x.
            runBallRolling(new Vector3(_vec3SwingPlayBand.x, 0.8f, -2f), _fCurrentPower);
            PanelCurrent.SetActive(true);
            _isShowBallFlying = false;
            SpriteOB.enabled = false;

            playBallEffect(_evaluateCurrent);
            // Stops onIncomingDataCallBack from buffering further samples for this shot.
            _isBeginSwing = false;
            // In scenes other than the Game1 scene, the guide end flag is raised 2 s after the
            // swing.
            if (Application.loadedLevelName != SceneNames.sGame1Scene)
            {
                PlayBandInvoke.Invoke(this, () =>
                {
                    _isNewGuideEnd = true;
                }, 2f);
            }
        };


        // isEnd arrives as an object and is cast to bool; onBallHitLake calls this with true to
        // end the flight at once.
        _onBallRollingFunc = (isEnd) =>
        {
           	if((bool)isEnd)
           	{
            	onBallFlyingEnd();
            }
        };

        _onLiftUpCallFunc = () =>
        {
            _isBeginSwing = true;
        };

        // Clearing here makes every swing start with an empty sample buffer.
        _onPreprareCallFunc = () =>
        {
            _isBeginSwing = false;
            _listBandDataIncoming.Clear();
        };

        // English and Chinese apply mirrored offsets (55, 40 and 30 against their negatives) to
        // the same three title elements.
        if (Application.loadedLevelName == SceneNames.sGame1Scene)
        {
            LanguageManager.setLanguageChangeCallBack(GameObject.Find("UI Root/PanelMain/PanelTitle/PanelContent/SpriteBackDown"), (target, type) =>
            {
                GameObject panelScore = GameObject.Find("UI Root/PanelMain/PanelTitle/PanelContent/PanelScore");
                GameObject panelCurrent = GameObject.Find("UI Root/PanelMain/PanelTitle/PanelContent/PanelScore/PanelCurrent");

                if (type == LanguageManager.LanguageType.Enlish)
                {
                    LanguageManager.TranslateWithLocalPosition(target, new Vector3(55, 0, 0));
                    LanguageManager.TranslateWithLocalPosition(panelScore, new Vector3(40, 0, 0));
                    LanguageManager.TranslateWithLocalPosition(panelCurrent, new Vector3(30, 0, 0));
                }
                else if (type == LanguageManager.LanguageType.Chinese)
                {
                    LanguageManager.TranslateWithLocalPosition(target, new Vector3(-55, 0, 0));
                    LanguageManager.TranslateWithLocalPosition(panelScore, new Vector3(-40, 0, 0));
                    LanguageManager.TranslateWithLocalPosition(panelCurrent, new Vector3(-30, 0, 0));
                }
            });
        }

        LanguageManager.autoChangeLanguage();
    }

    /// <summary>
    /// Called by name through Invoke 0.7 s after each swing.
    /// </summary>
    void delayShowBallFlying()
    {
        _canShowBallFlying = true;
    }

    /// <summary>
    /// Points the follow component at the ball but leaves it disabled until showBallFlying, then
    /// places the camera at a fixed start pose.
    /// </summary>
    void initSmoothFollow()
    {
        var smoothFollow = SceneManager.MainCamera().GetComponent<calmefen.SmoothFollowS>();
        smoothFollow.enabled = false;
        smoothFollow.target = ObjectBall.transform;
        smoothFollow.distance = 0.5f;
        smoothFollow.height = 2;
        smoothFollow.RotateDirection = Vector3.zero;
        smoothFollow.distanceDamping = 2;
        smoothFollow.rotationDamping = 0f;
        smoothFollow.heightDamping = 8;

        Camera camera = SceneManager.MainCamera();

        camera.transform.localPosition = new Vector3(187.59f, 2.26f, 230.585f);
        camera.transform.localEulerAngles = new Vector3(12.02507f, -180f, 0);
    }

    Evaluate isGoodBall()
    {
        return _evaluateCurrent;
    }

    /// <summary>
    /// Runs only while the ball is rolling: it refreshes the live distance label, starts the follow
    /// camera and, until landing, adds sideways velocity.
    /// </summary>
    public override void updateGameData()
    {
        if (!_isBallRolling)
        {
            return;
        }

        // This reduces to !_isBallHitTerrain || !_isOutBounds, so the label stops updating only
        // after an out-of-bounds landing, keeping the "0" that playOBAudio writes.
        if (!_isBallHitTerrain || (_isBallHitTerrain && !_isOutBounds))
        {
            //distance
            Vector3 targetPosition = AnimatorPlayer.transform.position;
            // The player position and a point 2 units along its forward axis define the x-z line
            // that the ball's distance is measured against.
            Vector3 targetDirection = AnimatorPlayer.transform.TransformDirection(Vector3.forward) * 2f;
            Vector3 destPosition = targetPosition + targetDirection;

            float distance = GameGlobleFunc.getDistancePointToLine(targetPosition.x, targetPosition.z, destPosition.x, destPosition.z, ObjectBall.transform.position.x, ObjectBall.transform.position.z);
            distance *= PositionToDistanceRate;
            // The cast truncates, so 37.8 becomes 37; showBallDown later parses this label as the
            // shot's score.
            distance = (int)distance;
            LabelCurrent.text = distance.ToString();
        }

        Rigidbody rbBall = ObjectBall.GetComponent<Rigidbody>();
        if (rbBall.velocity.y >= _fMinHeightShowBallFlying && _canShowBallFlying)
        {
            showBallFlying();
        }

        if (!_isBallHitTerrain)
        {
            // Half the sideways x is added on every call before landing, so the curve grows the
            // longer the ball flies.
            rbBall.velocity += new Vector3(_vec3SwingPlayBand.x / 2, 0);
        }
    }

    /// <summary>
    /// PanelOB's first two children are the left and right boundaries, each with two child points.
    /// A positive side value for the left line or a negative one for the right marks the ball as
    /// out, and once set the flag is not rechecked.
    /// </summary>
    void checkOutBounds()
    {
        if (_isOutBounds)
        {
            return;
        }

        Transform l = PanelOB.transform.GetChild(0);
        Vector3 lp1 = l.transform.GetChild(0).position;
        Vector3 lp2 = l.transform.GetChild(1).position;

        Transform r = PanelOB.transform.GetChild(1);
        Vector3 rp1 = r.transform.GetChild(0).position;
        Vector3 rp2 = r.transform.GetChild(1).position;

        Vector3 targetPosition = ObjectBall.transform.position;

        float dl = GameGlobleFunc.PointToSideOfLine(lp1.x, lp1.z, lp2.x, lp2.z, ObjectBall.transform.position.x, ObjectBall.transform.position.z);
        float dr = GameGlobleFunc.PointToSideOfLine(rp1.x, rp1.z, rp2.x, rp2.z, ObjectBall.transform.position.x, ObjectBall.transform.position.z);

        if (dl > 0 || dr < 0)
        {
            _isOutBounds = true;
        }
    }

    /// <summary>
    /// Captures the ball and camera poses that resetGame restores, so they must be stored before
    /// resetGame is called here.
    /// </summary>
    protected override bool init()
    {
        bool ret = base.init();

        initSmoothFollow();

        ColliderLake = GameObject.Find("PanelGolf/lake").GetComponent<Collider>();
        LabelPrevScore.text = "0";
        LabelMaxScore.text = "0";
        LabelCurrenSwingCount.text = "1";
        _vec3BallSrcPosition = ObjectBall.transform.position;
        _vec3CameraSrcPosition = SceneManager.MainCamera().transform.position;
        _quaCameraSrcRotation = SceneManager.MainCamera().transform.localRotation;
        PanelCurrent.SetActive(false);

        SpriteRenderer spriteL = PanelOB.transform.GetChild(0).GetComponent<SpriteRenderer>();
        SpriteRenderer spriteR = PanelOB.transform.GetChild(1).GetComponent<SpriteRenderer>();

        // The boundary sprites are made fully transparent; checkOutBounds still uses their child
        // positions.
        spriteL.color = new Color(spriteL.color.r, spriteL.color.g, spriteL.color.b, 0);
        spriteR.color = new Color(spriteR.color.r, spriteR.color.g, spriteR.color.b, 0);

        resetGame();
        // Removing the handler before adding it keeps init from subscribing it twice.
        PlayBand.Device1.OnIncomingDataEvent -= onIncomingDataCallBack;
        PlayBand.Device1.OnIncomingDataEvent += onIncomingDataCallBack;

        string folderName = "BandData";
        _BandLoadDatas.load(folderName);
        return ret;
    }

    /// <summary>
    /// Samples are kept only inside the lift-up to swing window set by the callbacks.
    /// </summary>
    void onIncomingDataCallBack(PlayBandData data)
    {
        if (!_isBeginSwing)
        {
            return;
        }
        _listBandDataIncoming.Add(data);
    }

    /// <summary>
    /// Runs once per shot: it enables the follow camera and hides the player model while the ball
    /// flies.
    /// </summary>
    void showBallFlying()
    {
        if (_isShowBallFlying)
        {
            return;
        }

        _isShowBallFlying = true;
        var smoothFollow = SceneManager.MainCamera().GetComponent<calmefen.SmoothFollowS>();
        smoothFollow.enabled = true;
        AnimatorPlayer.AnimatorTarget.gameObject.SetActive(false);
    }

    /// <summary>
    /// The _isBallRolling guard stops a second end when the lake hit and the rolling callback both
    /// report the end. The results are shown 1.5 s later.
    /// </summary>
    void onBallFlyingEnd()
    {
        if (!_isBallRolling)
        {
            return;
        }

        _isBallRolling = false;
        CancelInvoke("onBallFlyingEnd");
        AnimatorPlayer.AnimatorTarget.gameObject.SetActive(true);
        Invoke("showBallDown", 1.5f);
    }

    /// <summary>
    /// The label text is the score source, so an out-of-bounds shot whose label was set to "0"
    /// scores 0. Equal scores also rewrite the max.
    /// </summary>
    void showBallDown()
    {
        var smoothFollow = SceneManager.MainCamera().GetComponent<calmefen.SmoothFollowS>();
        smoothFollow.enabled = false;
        _fDistanceCurrent = float.Parse(LabelCurrent.text);
        LabelPrevScore.text = _fDistanceCurrent.ToString();
        if (float.Parse(LabelMaxScore.text) <= _fDistanceCurrent)
        {
            LabelMaxScore.text = _fDistanceCurrent.ToString();
        }

        // init sets this label to "1", so it holds the number of the next swing; after the first
        // shot it reads 2.
        int count = int.Parse(LabelCurrenSwingCount.text);
        ++count;
        LabelCurrenSwingCount.text = count.ToString();
        if (Application.loadedLevelName == SceneNames.sGame1Scene)
        {
            PanelTitle.SetActive(true);
        }

        // Each out-of-bounds shot plays the next marker's animation, and the index never passes
        // the list's end.
        if (_isOutBounds && (_iOBCount < ListOB.Count))
        {
            GameObject obj = ListOB[_iOBCount++];
            obj.GetComponent<Animator>().Play("Rotation");
        }

        // The end check follows the count updates; gameEnd runs 1 s later, but resetGame still
        // runs now.
        _typeGameEnd = getGameEndType();
        if (_typeGameEnd != GameEndType.None)
        {
            PlayBandInvoke.Invoke(this, () =>
            {
                gameEnd();
            }, 1f);
        }

        SpriteOB.enabled = true;
        SceneManager.MainCamera().GetComponent<calmefen.SmoothFollowS>().enabled = false;
        resetGame();
    }

    /// <summary>
    /// The order decides ties: the out-of-bounds limit ends the game at any swing count, and the
    /// remaining rules apply only once the swing label reaches the maximum. Because the label was
    /// already incremented, it holds shots taken plus one.
    /// </summary>
    GameEndType getGameEndType()
    {
		int swingCount = int.Parse(LabelCurrenSwingCount.text);
        if (_iOBCount >= ListOB.Count)
        {
            return GameEndType.OB;
        }
        else if (swingCount < GameGlobleParam.GameMode1_MaxSwingCount)
        {
            return GameEndType.None;
        }
        else if (_iPerfectCount >= 5)
        {
            return GameEndType.Perfect;
        }
        else if (_iFaultCount >= 5)
        {
            return GameEndType.Fault;
        }
        else if (_iAngleNotGoodCount >= 5)
        {
            return GameEndType.AngleNotGood;
        }
        else
        {
            return GameEndType.Other;
        }
    }

    /// <summary>
    /// Greedily matches live samples, newest first, against a copy of the recorded ones, removing
    /// each matched record so it counts once. The match ratio is reduced by the sideways deviation,
    /// clamped, and mapped to an Evaluate.
    /// </summary>
    Evaluate getCurrentEvaluate(out float accurateRate)
    {
        accurateRate = 0;
        PlayBandMouse.pblog(string.Format("_listBandDataIncoming.Count = {0}", _listBandDataIncoming.Count), "_listBandDataIncoming.Count");
        // The copy lets matched records be removed without altering the loaded data.
        List<BandDataLoader.RecordedBandData> listTempData = new List<BandDataLoader.RecordedBandData>();
        for (int index = 0; index < _BandLoadDatas.ListPlayBandData.Count; ++index)
        {
            listTempData.Add(_BandLoadDatas.ListPlayBandData[index]);
        }

        float accurateCount = 0;
        float totalCount = listTempData.Count;
        for (int i = _listBandDataIncoming.Count - 1; i >= 0; --i)
        {
            for (int j = listTempData.Count - 1; j >= 0; --j)
            {
                float differenceValue = Mathf.Abs(listTempData[j].Ez - _listBandDataIncoming[i].Velocity.z);
                if (differenceValue <= _fCorrectOffset)
                {
                    accurateCount += 1;
                    listTempData.RemoveAt(j);
                    break;
                }
            }
        }

        // The divisor is capped at 25, so 40 samples with 20 matches give 20/25 = 0.8; a ratio
        // above 1 is clamped below.
        int maxSwingCount = _listBandDataIncoming.Count;
        if (maxSwingCount > 25)
        {
            maxSwingCount = 25;
        }

        //評分百分比
        float evaluatePercent = accurateCount / maxSwingCount;
        // Converts the sideways velocity back to an angle as a fraction of the maximum deviation;
        // a fraction of 0.5 subtracts 0.225.
        float deviationPercent = Mathf.Abs(_vec3SwingPlayBand.x / VelocityToDirectionRate / _fMaxAngleDeviation);
        deviationPercent *= 0.45f;
        accurateRate = evaluatePercent - deviationPercent;
        if (accurateRate > 1)
        {
            accurateRate = 1;
        }
        else if (accurateRate < 0)
        {
            // A negative result clamps to 0.01 rather than 0.
            accurateRate = 0.01f;
        }

        if (_isReplayShooting)
        {
            accurateRate = _fPrevEvaluatePercent;
        }
        else
        {
            _fPrevEvaluatePercent = accurateRate;
        }

        PlayBandMouse.pblog(string.Format("accurateCount={0} Evaluate percent={1} accurateRate={2}", accurateCount, evaluatePercent, accurateRate), "Evaluate percent");

        // For example, 0.4 is a Miss, 0.7 is Nice and 0.85 is Perfect.
        if (accurateRate <= 0.4f)
        {
            return Evaluate.Miss;
        }
        else if (accurateRate >= 0.85f)
        {
            return Evaluate.Perfect;
        }
        else if (accurateRate >= 0.65f)
        {
            return Evaluate.Nice;
        }
        else
        {
            return Evaluate.Normal;
        }
    }

    /// <summary>
    /// The prompt sprite fades from alpha 1 to 0 over 1.5 s and the hit effect switches off after 1
    /// s, while the trail stays on until resetGame.
    /// </summary>
    void playBallEffect(Evaluate type)
    {
        int indexType = (int)type;
        if (indexType < 0 || indexType > ListBallHitEffect.Count - 1 || indexType > ListBallTrailEffect.Count - 1)
        {
            SceneManager.LogError("out of indexType range!");
            return;
        }

        ListBallHitEffect[indexType].SetActive(true);
        ListBallTrailEffect[indexType].SetActive(true);
        ListBallPromptEffect[indexType].SetActive(true);
        ListBallPromptEffect[indexType].GetComponent<UI2DSprite>().alpha = 1;
        calmefen.DelayTime delayForHideHitEffect = calmefen.DelayTime.create(1.5f);
        delayForHideHitEffect.runAction(ListBallPromptEffect[indexType]);
        delayForHideHitEffect.onFrameFunc = (percent) =>
        {
            UI2DSprite sprite = ListBallPromptEffect[indexType].GetComponent<UI2DSprite>();
            sprite.alpha = 1 - percent;
        };

        PlayBandInvoke.Invoke(this, () =>
        {
            ListBallHitEffect[indexType].SetActive(false);
        }, 1f);
    }

    /// <summary>
    /// Runs at most once per shot: it marks the shot out of bounds, shows the banner and zeroes the
    /// distance label.
    /// </summary>
    public void playOBAudio()
    {
        if (_isPlayedOBAudio)
        {
            return;
        }
        _isOutBounds = true;
        _isPlayedOBAudio = true;

        SceneManager.playAudio(gameObject, "Sounds/glf_013");
        SpriteShowOB.enabled = true;
        SpriteShowOB.GetComponent<Animator>().Play("SpriteShowOB");
        LabelCurrent.text = "0";
    }

    /// <summary>
    /// checkOutBounds runs before the terrain flag is set, so the out-of-bounds test uses the
    /// landing point. A Miss has no case and plays no landing sound.
    /// </summary>
    public void onBallHitTerrain()
    {
        checkOutBounds();
        _isBallHitTerrain = true;
        if (_isOutBounds)
        {
            playOBAudio();
        }
        else
        {
            Evaluate type = isGoodBall();

            switch (type)
            {
                case Evaluate.Normal:
                    SceneManager.playAudio(gameObject, "Sounds/glf_014");
                    break;
                case Evaluate.Nice:
                    SceneManager.playAudio(gameObject, "Sounds/glf_015");
                    break;
                case Evaluate.Perfect:
                    SceneManager.playAudio(gameObject, "Sounds/glf_029");
                    break;
            }
        }
    }

    /// <summary>
    /// Stops the ball and disables the lake collider so it cannot fire again. The splash is
    /// detached to Root so it stays at the impact point, and the flight ends at once.
    /// </summary>
    public void onBallHitLake()
    {
        _isBallHitTerrain = true;
        playOBAudio();
        ColliderLake.enabled = false;
        ObjectBall.GetComponent<Rigidbody>().velocity = Vector3.zero;
        SceneManager.playAudio(gameObject, "Sounds/glf_016");
        EffectBallInWater.transform.parent = Root.transform;
        EffectBallInWater.transform.position = ObjectBall.transform.position;
        EffectBallInWater.SetActive(true);

        _onBallRollingFunc(true);
    }

    /// <summary>
    /// Stops the ball and counts the shot as out of bounds, but unlike the lake it leaves ending
    /// the flight to the rolling callback.
    /// </summary>
    public void onBallHitBunker()
    {
        _isBallHitTerrain = true;
        playOBAudio();
        ObjectBall.GetComponent<Rigidbody>().velocity = Vector3.zero;
        SceneManager.playAudio(gameObject, "Sounds/glf_017");
        EffectBallInBunker.SetActive(true);
    }

    /// <summary>
    /// Assigning null removes every band data listener, not only this scene's. OB and Fault play
    /// the sad animation and the other end types the happy one; its callback saves the results to
    /// PlayerPrefs and shows the end text indexed by end type.
    /// </summary>
    public override void gameEnd()
    {
        base.gameEnd();
        PlayBand.Device1.OnIncomingDataEvent = null;

        string _typeGameEndAnimation = string.Empty;
        string _typeGameEndValue = string.Empty;

        switch (_typeGameEnd)
        {
            case GameEndType.OB:
            case GameEndType.Fault:
                _typeGameEndAnimation = "SwingSad";
                _typeGameEndValue = "isSwingSad";
                break;
            case GameEndType.Perfect:
            case GameEndType.AngleNotGood:
            case GameEndType.Other:
                _typeGameEndAnimation = "SwingHappy";
                _typeGameEndValue = "isSwingHappy";
                break;
            default:
                SceneManager.LogError("gameEnd: _typeGameEnd error!");
                break;
        }

        AnimatorPlayer.AnimatorTarget.SetBool(_typeGameEndValue, true);
        AnimatorPlayer.setAnimationCallBack(_typeGameEndAnimation, () =>
        {
            PlayerPrefs.SetString(GameKeys.kPrevSceneMode, SceneNames.sGame1Scene);
            int iCurrentScore = int.Parse(LabelMaxScore.text);
            PlayerPrefs.SetInt(GameKeys.kCurrentScore, iCurrentScore);
            int swingCount = int.Parse(LabelCurrenSwingCount.text);
            PlayerPrefs.SetInt(GameKeys.kSwingCount, swingCount);
            PlayerPrefs.SetInt(GameKeys.kGameEndType, (int)_typeGameEnd);

            int indextType = (int)_typeGameEnd;
            if (indextType < 0 || indextType > SpriteGameEndText.Count - 1)
            {
                SceneManager.LogError("GameMode1 gameEnd error: indexText out of SpriteGameEndText.Count range !");
                return;
            }
            SpriteGameEndText[indextType].SetActive(true);
        });
    }

    /// <summary>
    /// Loads the result scene behind the scene-change transition.
    /// </summary>
    public void onGameEndAnimationEnd()
    {
        GameGlobleFunc.showSceneChangeAction(() =>
        {
            SceneManager.loadSceneAsync(SceneNames.sResultScene);
        });
    }

    /// <summary>
    /// Restores per-shot state only; game counters such as _iOBCount and _iPerfectCount are left
    /// intact.
    /// </summary>
    public override void resetGame()
    {
        base.resetGame();
        if (Application.loadedLevelName == SceneNames.sGame1Scene)
        {
            PanelTitle.SetActive(true);
        }
        PanelCurrent.SetActive(false);
        ParticleBestHitReplay.gameObject.SetActive(false);
        _isBallHitTerrain = false;
        isPlayBallDownAudio = false;
        _isPlayedOBAudio = false;
        _isReplayShooting = false;
        _canShowBallFlying = false;
        SceneManager.MainCamera().transform.position = _vec3CameraSrcPosition;
        SceneManager.MainCamera().transform.localRotation = _quaCameraSrcRotation;
        ObjectBall.transform.position = _vec3BallSrcPosition;
        _isOutBounds = false;
        SpriteShowOB.enabled = false;
        ColliderLake.enabled = true;

        for (int i = ListBallHitEffect.Count - 1; i >= 0; --i)
        {
            ListBallHitEffect[i].SetActive(false);
        }

        for (int i = ListBallTrailEffect.Count - 1; i >= 0; --i)
        {
            ListBallTrailEffect[i].SetActive(false);
        }

        for (int i = ListBallPromptEffect.Count - 1; i >= 0; --i)
        {
            ListBallPromptEffect[i].SetActive(false);
        }

        EffectBallInBunker.SetActive(false);
        // Reattaches the splash to the ball, undoing the detach done by onBallHitLake.
        EffectBallInWater.transform.parent = ObjectBall.transform;
        EffectBallInWater.transform.position = Vector3.zero;
        EffectBallInWater.SetActive(false);
        _listBandDataIncoming.Clear();
        _isBeginSwing = false;
    }

    /// <summary>
    /// Schedules one replay per camera position at 0.4 s, 0.8 s and so on, passing each index into
    /// the delayed call.
    /// </summary>
    public void replayShot()
    {
        if (_iCurrentReplayShootCount < _iMaxReplayShootCount)
        {
            ++_iCurrentReplayShootCount;
        }
        else
        {
            return;
        }

        float delayForShoot = 0.4f;

        for (int i = 0; i < ListCameraPoisition.Count; ++i)
        {
            PlayBandInvoke.Invoke<int>(this, (index) =>
            {
                replayShot(index);
                ParticleBestHitReplay.gameObject.SetActive(true);
            }, delayForShoot * (i + 1), i);
        }
    }

    /// <summary>
    /// _isReplayShooting is set after resetGame because resetGame clears it. The synthetic swing
    /// then reuses the stored score.
    /// </summary>
    void replayShot(int cameraIndex)
    {
        if (cameraIndex < 0 || cameraIndex >= ListCameraPoisition.Count)
        {
            SceneManager.LogError("replayShot: cameraIndex out of range!");
            return;
        }

        resetGame();
        _isReplayShooting = true;
        GUIPlaySwing();

        //move camera to front direction
        Camera camera = SceneManager.MainCamera();
        Transform temp = camera.transform.parent;
        // SetParent keeps the world pose by default, so zeroing the local pose under the marker
        // and then restoring the old parent moves the camera onto the marker's pose.
        camera.transform.SetParent(ListCameraPoisition[cameraIndex].transform);
        camera.transform.localPosition = Vector3.zero;
        camera.transform.localRotation = new Quaternion();
        camera.transform.SetParent(temp);
    }
	
    /// <summary>
    /// Marks prepare and lift-up as done and feeds one synthetic sample, with forward velocity 99
    /// and an x angle of _vec3SwingDirection plus strXOffset, into the Toward trigger.
    /// </summary>
    void GUIPlaySwing()
    {
        _isPrepareEnd = true;
        _isLifteUpEnd = true;

        PlayBandData tempData = new PlayBandData();
        tempData.Velocity = Vector3.forward * 99;
        float xOffset = 0;
        float.TryParse(strXOffset, out xOffset);
        tempData.EulerAngles.x = _vec3SwingDirection.x + xOffset;
        PlayBandDirection dir = PlayBandDirection.Toward;
        List<PlayBandData> list = new List<PlayBandData>();
        list.Add(tempData);
        OnWayTriggerCallBack(dir, list);
    }

	/// <summary>
	/// Random.Range with ints excludes 2, so this picks 0 or 1: either 3 out-of-bounds shots are
	/// forced or the swing count is set to the maximum. Then the end type comes from
	/// strGameEndType.
	/// </summary>
	void GUIGameEnd()
	{
		int rand = Random.Range(0, 2);
        if (rand == 0)
        {
            _iOBCount = 3;
        }
        else
        {
            LabelCurrenSwingCount.text = GameGlobleParam.GameMode1_MaxSwingCount.ToString();
        }

        AnimatorPlayer.RecordFrame("Idle", 0, true);
        _typeGameEnd = (GameEndType)(int.Parse(strGameEndType));
        gameEnd();
    }
}
