/*
 * Drives one golf swing from wrist-band motion to a rolling ball. init shows the chosen player,
 * sets up the course colliders, and after WaitingTime subscribes to band data and unpauses. Each
 * data sample moves the player through Idle, Prepare and LiftUp by the band's Y rotation percent.
 * Reaching LiftUp subscribes the 4-way peak event, and a strong enough peak starts the swing. The
 * swing sets _isTestSwing, which blocks further input until resetGame clears it. While unpaused,
 * FixedUpdate tracks the ball's roll and reports the stop through _onBallRollingFunc.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameScene : MonoBehaviour 
{
    //sys diff device
    public float WaitingTime = 1.0f;

    //swing trigger setting
    public float SwingNeedPower = 0.3f;// swing require max
    public float SwingMaxPower = 0.15f;//swing speed in 4 direction max energy
    public float PositionToDistanceRate = 5;
    public float VelocityToPowerRate = 10000;
    public float VelocityToDirectionRate = 7.5f;
    public float BallSpeedDownPercent = 0.01f;
    public GameObject Root;

    public PlayBandRotationPercent RotationPercent = new PlayBandRotationPercent();
    public float RandPowerRate;

    public AnimatorRecord AnimatorPlayer;
    public GameObject ObjectBall;

    [HideInInspector]
    public bool isPlayBallDownAudio = false;

    #region register event 
    public delegate void CALL_FUNC_0();
    public delegate void CALL_FUNC_1(object param1);
    protected CALL_FUNC_0 _onWaitEndFunc = null;

    protected CALL_FUNC_0 _onSwingCallFunc = null;
    protected CALL_FUNC_1 _onBallRollingFunc = null;
    protected CALL_FUNC_0 _onLiftUpCallFunc = null;
    protected CALL_FUNC_0 _onPreprareCallFunc = null;

    #endregion

    /// <summary>
    /// Pose stages picked from the band's Y rotation percent; Swing is not a state and is tracked
    /// by _isTestSwing instead.
    /// </summary>
    protected enum PlayerState
    {
        Idle = 0,
        Prepare,
        LiftUp,
    }

    //swing trigger value
    protected Vector3 _vec3SwingPlayBand = new Vector3(); 

    #region State params
    //prepare and lift up state angle offset
    protected float _stateAngleOffset = 40;
    protected float _fResetIdleStateTime = 0.1f;
    /// <summary>
    /// Only the y parts are read, as the lower and upper PercentY bounds that split Idle, Prepare
    /// and LiftUp.
    /// </summary>
    protected Vector3 _vec3StateAnglePrepare = new Vector3(0, 0.2f, 0);
    protected Vector3 _vec3StateAngleLiftUp = new Vector3(0, 0.8f, 0);
    /// <summary>
    /// The x part is a reference pitch that swings are measured against; OnWayTriggerCallBack moves
    /// it when a swing lands within _vec3SwingResetOffset of it.
    /// </summary>
    protected Vector3 _vec3SwingDirection = new Vector3(150, 0, 0);
    protected float _vec3SwingResetOffset = 20;
    protected float _fMaxAngleDeviation = 70;

    protected bool _isGameMode2 = false;
    #endregion

    #region animator action names

    /// <summary>
    /// Stays true until delayWaitTime runs, so FixedUpdate does nothing during the start-up wait.
    /// </summary>
    protected bool _isPaused = true;
    protected string _strIdle = ActionNames.sGameMode1_PlayerIdle;
    protected string _strIdleParam = ActionNames.sGameMode1_PlayerIdleParam;
    protected string _strPrepare = ActionNames.sGameMode1_PlayerPrepare;
    protected string _strPrepareParam = ActionNames.sGameMode1_PlayerPrepareParam;
    protected string _strLiftUp = ActionNames.sGameMode1_PlayerLiftUp;
    protected string _strLiftUpParam = ActionNames.sGameMode1_PlayerLiftUpParam;
    protected string _strSwing = ActionNames.sGameMode1_PlayerSwing;
    protected string _strSwingParam = ActionNames.sGameMode1_PlayerSwingParam;

    protected PlayerState _statePlayer = PlayerState.Idle;

    #endregion

    #region game set

    //true mean user can test swing, false can't
    protected bool _isTestSwing = false;
    protected bool _isPrepareEnd = false;
    protected bool _isLifteUpEnd = false;

    protected bool _isBallRolling = false;

    //new guide end
    protected bool _isNewGuideEnd = false;

    protected float _fCurrentPower = 0;
    protected Vector3 _vec3ScrollDirection = Vector3.zero;
    protected PlayBandData _dataCurrentBand = new PlayBandData();

    protected GameEndType _typeGameEnd = GameEndType.None;

    protected bool _isGameEnd = false;

    //control playband update data action
    bool _isUniformScoll = false;

    private float _fCurrentAnimationPercent = 0;

    //swing can play (miss park control
    private bool _isCanSwing = true;

    /// <summary>
    /// Horizontal speed at or below this counts as stopped, in isZero.
    /// </summary>
    protected float _fVelocityZero = 0.03f;

    private float _currentSinceTime = 0;
    #endregion

    //test use to on/off rolling ball
    public UISlider SliderTest;

    //init

    protected virtual bool init()
    {
        initPlayer();
        initGolfTerritory();
        // Schedules the device hook-up; until it fires, no band data is received and the game
        // stays paused.
        SliderTest.gameObject.SetActive(false);
        //wait sen after device work
        Invoke("delayWaitTime", WaitingTime);
        return true;
    }

    private void initCollider(GameObject obj)
    {
        // A kinematic, gravity-free Rigidbody lets the mesh take part in trigger and collision
        // events without being moved by physics.
        obj.AddComponent< MeshCollider>();

        Rigidbody rigidbody = obj.AddComponent<Rigidbody>();
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
    }

    private void initGolfTerritory()
    {
        GameObject objDust = GameObject.Find("PanelGolf/dust");
        // A collider on the dust object means the course was already set up, so returning here
        // keeps components from being added twice.
        if (objDust.GetComponent<Collider>())
        {
            return;
        }
        
        GameObject objHole_01 = GameObject.Find("PanelGolf/Hole_01");
        GameObject objHole_02 = GameObject.Find("PanelGolf/Hole_02");
        GameObject objlake = GameObject.Find("PanelGolf/lake");
        GameObject objTerritory = GameObject.Find("PanelGolf/territory");

        objDust.AddComponent<BunkerTrigger>();
        objTerritory.AddComponent<TerritoryTrigger>();
        objlake.AddComponent<LakeTrigger>();

        initCollider(objDust);

        initCollider(objHole_01);
        initCollider(objHole_02);

        initCollider(objlake);

        initCollider(objTerritory);  
    }

    #region init events

    private void initPlayer()
    {
        string path = "Root/PanelGame/Player/";
        // Falls back to the girl model when no player has been saved.
        string selectPlayer = PlayerPrefs.GetString(GameKeys.kCurrentSelectPlayer, GamePlayerName.sGirl);
        GameObject player = null;
        string[] playerNames = new string[] { GamePlayerName.sGirl, GamePlayerName.sMan, GamePlayerName.sWomam };

        // Hides every model first; if any one is missing, the method logs and returns, leaving
        // AnimatorPlayer unset.
        foreach (string playerName in playerNames)
        {
            player = GameObject.Find(path + playerName);
            if (player == null)
            {
                SceneManager.LogError("initPlayer: not find player object by name!!");
                return;
            }
            player.SetActive(false);
        }

        player = GameObject.Find(path + selectPlayer);
        this.AnimatorPlayer = player.GetComponent<AnimatorRecord>();
        this.AnimatorPlayer.gameObject.SetActive(true);
        this.AnimatorPlayer.AnimatorTarget = player.GetComponent<Animator>();

        playIdle();
        return;
    }

     #endregion 

    /// <summary>
    /// Checks only x and z, so falling or bouncing speed never counts as movement.
    /// </summary>
    protected bool isZero(Vector3 value, float zero = 0)
    {
        return Mathf.Abs(value.x) <= zero && Mathf.Abs(value.z) <= zero;
    }

    /// <summary>
    /// Runs in two phases. Until horizontal speed first passes _fVelocityZero, it only watches for
    /// that. After that, it applies uniform rolling and detects the stop.
    /// </summary>
    private void updateBallrolling()
    {
        Rigidbody rb = ObjectBall.GetComponent<Rigidbody>();
        // A ball that has not yet started moving cannot be reported as stopped.
        if (!_isBallRolling)
        {
            if (!isZero(rb.velocity, _fVelocityZero))
            {
                _isBallRolling = true;
            }
            return;
        }
        
        if (_isUniformScoll) //匀速滚动
        {
            Vector3 force = _vec3ScrollDirection;

            rb.velocity += force;
            rb.angularVelocity += force;

            // Shrinks the per-step push by BallSpeedDownPercent each fixed step: a push of length
            // 10 at 0.01 becomes 9.9, then 9.801.
            Vector3 normalizedDirection = _vec3ScrollDirection.normalized;
            float fDis = Vector3.Distance(Vector3.zero, _vec3ScrollDirection);
            fDis *= (1 - BallSpeedDownPercent);
            _vec3ScrollDirection = normalizedDirection * fDis;
        }
        bool end = false;
        Vector3 vel = Vector3.zero;
        if (!isZero(rb.velocity, _fVelocityZero))
        {
            vel = rb.velocity;
            Vector3 angleVel = rb.angularVelocity;
            rb.velocity = vel;
            rb.angularVelocity = angleVel;
        }
        else
        {
            end = true;
        }

        // _isBallRolling stays true here, so the trail is disabled and the callback receives true
        // on every fixed step after the stop, until resetGame.
        if (end)
        {
            vel.x = vel.y = vel.z = 0;

            TrailRenderer trailRender = ObjectBall.GetComponent<TrailRenderer>();
            if (trailRender)
            {
                trailRender.enabled = false;
            }
            if (_onBallRollingFunc != null)
            {
                _onBallRollingFunc(end);
            }
        }
    }

    public virtual void resetGame()
    {
        // The player pose and swing flags are reset only while no end type is set. The ball is
        // frozen in every case.
        if (_typeGameEnd == GameEndType.None)
        {
            _isPrepareEnd = false;
            _isLifteUpEnd = false;
            _isTestSwing = false;
            _isBallRolling = false;

            _statePlayer = PlayerState.Idle;

            resetPlayerStatus();
            if (AnimatorPlayer)
            {
                AnimatorPlayer.RecordFrame(_strIdle, 0, true);
            }
        }
        Rigidbody rb = ObjectBall.GetComponent<Rigidbody>();
        rb.constraints = RigidbodyConstraints.FreezeAll;
        // Clears the guide flag 0.1 s later, so isNewGuideEnd still reads the old value during the
        // current frame.
        Invoke("delayReflag", 0.1f);
    }

    private void delayReflag()
    {
        _isNewGuideEnd = false;
    }
    
    public virtual void gameEnd()
    {
        _isGameEnd = true;
        // Dropping all band handlers and the wait and swing callbacks stops further input once the
        // scene-end animation starts.
        PlayBand.Device1.OnIncomingDataEvent = null;
        PlayBand.Device1.On4WayPeakEventV = null;
        PlayBand.Device1.OnZWayPeakEventV = null;
        _onWaitEndFunc = null;
        _onSwingCallFunc = null;

        SceneManager.runAnimator(this.gameObject, (Animator ani)=>{}, "SceneEnd");
    }

    public bool isNewGuideEnd()
    {
        return _isNewGuideEnd;
    }

    private void delayIdleState()
    {
        _isLifteUpEnd = false;
        _statePlayer = PlayerState.Idle;
    }

    /// <summary>
    /// Handles each band sample. The sample picks the pose state from PercentY, runs that state's
    /// action, then scrubs the animation by progress between the two bounds.
    /// </summary>
    private void OnIncomingDataCallBack(PlayBandData data)
    {
        PlayBandMouse.pblog(string.Format("delaytime = {0}", Time.realtimeSinceStartup - _currentSinceTime), string.Empty, false);
        _currentSinceTime = Time.realtimeSinceStartup;
        if (_isGameEnd || _isTestSwing)
        {
            return;
        }

        _dataCurrentBand = data;
        //change eluer xyz to persent 
        RotationPercent.SetRange(0, 1);
        PlayBandMouse.pblog(string.Format("RotationPercent x={0} y={1} z={2}",
                RotationPercent.PercentX, RotationPercent.PercentY, RotationPercent.PercentZ), "RotationPercent", true);

        if (_strPrepare.Length > 0)
        {
            // Maps PercentY linearly between the bounds: with 0.2 and 0.8, PercentY 0.5 gives 0.5.
            // The value is not clamped, so 0.1 gives about -0.167 and 0.9 about 1.167.
            _fCurrentAnimationPercent = (RotationPercent.PercentY - _vec3StateAnglePrepare.y) /
                (_vec3StateAngleLiftUp.y - _vec3StateAnglePrepare.y);

            // Dropping to the prepare bound returns to Idle only after 0.1 s. The IsInvoking check
            // keeps repeated samples from stacking more delayed calls.
            if (RotationPercent.PercentY <= _vec3StateAnglePrepare.y)
            {
                if(_statePlayer != PlayerState.Idle)
                {
                    if (!IsInvoking("delayIdleState"))
                    {
                        Invoke("delayIdleState", 0.1f);
                    }
                }
            }
            else if (RotationPercent.PercentY >= _vec3StateAngleLiftUp.y)
            {
                if (_strLiftUp.Length > 0)
                {
                    _statePlayer = PlayerState.LiftUp;
                }
            }
            else
            {
                // LiftUp is held through the middle range and is left only by dropping below the
                // prepare bound.
                if(_statePlayer != PlayerState.LiftUp)
                {
                    _statePlayer = PlayerState.Prepare;
                }
            }
        }

        switch (_statePlayer)
        {
            case PlayerState.Idle:
                {
                    if (_onPreprareCallFunc != null)
                    {
                        _onPreprareCallFunc();
                    }
                    if (!_isGameMode2)
                    {
                        // Leaving the swing hook in place is skipped in mode 2; otherwise
                        // returning to Idle unsubscribes it, so a swing needs a new lift-up.
                        PlayBand.Device1.On4WayPeakEventV = null;
                    }
                    break;
                }
            case PlayerState.Prepare:
                {
                    playPrepare();
                }
                break;
            case PlayerState.LiftUp:
                {
                    playLiftUp();
                }
                break;
            default:
                break;
        }

        AnimatorPlayer.setPlayPercent(_fCurrentAnimationPercent);
    }

    /// <summary>
    /// Ignored unless LiftUp was reached. It records the power, locks input through _isTestSwing,
    /// notifies listeners, then plays the swing sound and animation.
    /// </summary>
    protected void playSwing(float power)
    {
        if (!_isLifteUpEnd)
        {
            return;
        }
        _fCurrentPower = power;
        _isTestSwing = true;
        if (_onSwingCallFunc != null)
        {
            _onSwingCallFunc();
        }
        if (!string.IsNullOrEmpty(_strSwing))
        {
            SceneManager.playAudio(gameObject, "Sounds/glf_010", false);

            resetPlayerStatus();
            AnimatorPlayer.RecordFrame(_strSwing, 0, true);
        }
    }

    /// <summary>
    /// Needs a non-empty listData, because the last sample is indexed directly. Power is the mean
    /// speed magnitude of the samples.
    /// </summary>
    protected void OnWayTriggerCallBack(PlayBandDirection dir, List<PlayBandData> listData)
    {
        Debug.Log("devlog OnWayTriggerCallBack dir=" + dir);
        if (_isGameEnd || _isTestSwing || !_isCanSwing)
        {
            return;
        }
        PlayBandMouse.pblog(string.Format("_statePlayer = {0}", _statePlayer), "state", false);
        // caculate power
        Vector3 velocity = Vector3.zero;
        float power = 0;

        foreach (PlayBandData data in listData)
        {
            velocity += data.Velocity;
            power += Vector3.Distance(Vector3.zero,
                new Vector3(data.Velocity.x, data.Velocity.y, data.Velocity.z));
        }

        velocity /= listData.Count;
        power /= listData.Count;

        // The averaged velocity is replaced by the last sample's velocity.
        velocity =listData[listData.Count - 1].Velocity;
        PlayBandMouse.pblog(string.Format("power = {0} data count= {1}", power, listData.Count), "powerAverrage", true);
        //设置上限
        if (power > SwingMaxPower)
        {
            power = SwingMaxPower;
        }

        // The cap is applied before scaling, so the largest power is SwingMaxPower *
        // VelocityToPowerRate, for example 0.15 * 10000 = 1500, before the random factor of up to
        // ±RandPowerRate.
        power *= VelocityToPowerRate;

        if (RandPowerRate != 0)
        {
            power *= (1 + UnityEngine.Random.Range(-RandPowerRate, RandPowerRate));
        }
        if (power >= SwingNeedPower * VelocityToPowerRate)
        {
            // Negative pitch is wrapped into 0..360: -30 becomes 330.
            float playerEuler = listData[listData.Count - 1].EulerAngles.x;

            if (playerEuler < 0)
            {
                playerEuler = 360 + playerEuler;
            }
            // The deviation is the reference minus the current pitch. With reference 150 and pitch
            // 140, it is 10. Since 10 is within the reset offset of 20, the reference moves to
            // 140, but this swing still uses 10.
            _vec3SwingPlayBand = new Vector3(_vec3SwingDirection.x - playerEuler, 0, 0);

            if (_vec3SwingResetOffset >= Mathf.Abs(_vec3SwingPlayBand.x))
            {
                _vec3SwingDirection.x = playerEuler;
                PlayBandMouse.pblog(
                    "new _vec3SwingDirection = " + _vec3SwingDirection, "_vec3SwingDirection", true);
            }
            
            //限制向量
            if (_vec3SwingPlayBand.x <= -_fMaxAngleDeviation)
            {
                // Clamping to ±_fMaxAngleDeviation, then scaling by VelocityToDirectionRate, gives
                // a result in ±525 with the defaults. The example deviation of 10 becomes 75.
                _vec3SwingPlayBand.x = -_fMaxAngleDeviation;
            }
            else if (_vec3SwingPlayBand.x >= _fMaxAngleDeviation)
            {
                _vec3SwingPlayBand.x = _fMaxAngleDeviation;
            }

            // 幅度放大
            _vec3SwingPlayBand.x *= VelocityToDirectionRate;
            playSwing(power);
        }
    }

    //匀速滚动球
    protected void runBallRolling(Vector3 direction, float power, bool isUniform = false)
    {
        // A roll that has already started is not restarted. _isBallRolling is set later by
        // updateBallrolling, once the ball actually moves.
        if (_isBallRolling)
        {
            return;
        }

        Rigidbody rb = ObjectBall.GetComponent<Rigidbody>();
        if (rb == null)
        {
            SceneManager.LogError("rb is null, please check");
            return;
        }
        rb.constraints = RigidbodyConstraints.None;

        //匀速滚动球
        _isUniformScoll = isUniform;

        // Only the direction of the input is kept, and power sets its length: (3,0,4) with power 2
        // becomes (1.2,0,1.6).
        direction.Normalize();
        direction *= power;

        //使小球移动
        rb.velocity = Vector3.zero;
        _vec3ScrollDirection = direction;

        // In uniform mode no force is applied here. updateBallrolling adds _vec3ScrollDirection to
        // the velocity each fixed step instead.
        if (!_isUniformScoll)
        {
            PlayBandMouse.pblog(String.Format("AddForce x={0} y={1} z={2}", direction.x, direction.y, direction.z), "AddForce", true);
            rb.AddForce(direction);
            rb.AddTorque(direction);
        }

        //设置轨迹可见
        TrailRenderer trailRender = ObjectBall.GetComponent<TrailRenderer>();
        if (trailRender)
        {
            trailRender.enabled = true;
        }
    }

    /// <summary>
    /// Keeps only digits and dots and parses the rest, so "x1.5m" gives 1.5 and "-3" gives 3. A
    /// string with no digits leaves an empty value, which float.Parse rejects with an exception.
    /// </summary>
    protected float StringToValue(string str)
    {
        string value = string.Empty;
        for (int i = 0; i < str.Length; ++i)
        {
            if ((str[i] >= '0' && str[i] <= '9') || str[i] == '.')
            {
                value += str[i];
            }
        }

        return float.Parse(value);
    }


    /// <summary>
    /// Returns the absolute difference of the two y parts; x and z are ignored.
    /// </summary>
    private float getContainRange(Vector3 vec3Src, Vector3 vec3Des)
    {
        float fPercent = 0;
        // get src y is near des .y ?
        if (vec3Src.y < vec3Des.y)
        {
            fPercent = vec3Des.y - vec3Src.y;
        }
        else
        {
            fPercent = vec3Src.y - vec3Des.y;
        }
        return fPercent;
    }

    private float getPrepareStateData(PlayBandData data)
    {
        return getContainRange(data.EulerAngles, _vec3StateAnglePrepare);
    }
    private float getLiftUpStateData(PlayBandData data)
    {
        return getContainRange(data.EulerAngles, _vec3StateAngleLiftUp);
    }

    /// <summary>
    /// Returns early without a target Animator and does nothing else either way.
    /// </summary>
    protected void resetPlayerStatus()
    {
        if (this.AnimatorPlayer.AnimatorTarget == null)
        {
            return;
        }
    }

    protected void playIdle()
    {
        if (AnimatorPlayer.RecordFrame(_strIdle, 0, true))
        {
            resetPlayerStatus();
        }
    }

    protected void playPrepare()
    {
        // The flag is set before the animation call, so it holds even if RecordFrame reports
        // false.
        _isPrepareEnd = true;
        if (AnimatorPlayer.RecordFrame(_strPrepare, 0, false))
        {
            resetPlayerStatus();
        }
    }
    
    protected void playLiftUp()
    {
        if (_onLiftUpCallFunc != null)
        {
            _onLiftUpCallFunc();
        }
        _isLifteUpEnd = true;

        // Removing before adding keeps a single subscription, because this runs on every LiftUp
        // sample.
        PlayBand.Device1.On4WayPeakEventV -= OnWayTriggerCallBack;
        PlayBand.Device1.On4WayPeakEventV += OnWayTriggerCallBack;

        if (AnimatorPlayer.RecordFrame(_strLiftUp, 0, false))
        {
            resetPlayerStatus();
        }
    }


    public virtual void updateGameData()
    {

    }


    /// <summary>
    /// Order per step: roll tracking, extra downward force, then the subclass hook. Nothing runs
    /// while paused.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (_isPaused)
        {
            return;
        }
        updateBallrolling();
        UpdateGravity();

        updateGameData();
    }

    //miss park call this to cancel swing
    public void setCanSwing(bool can)
    {
        _isCanSwing = can;
    }

    private void UpdateGravity()
    {
        Rigidbody rb = ObjectBall.GetComponent<Rigidbody>();
        // A constant downward force is added on every unpaused fixed step, on top of any gravity
        // the Rigidbody applies itself.
        rb.AddForce(new Vector3(0, -9.8f));
    }

    /// <summary>
    /// Runs once, WaitingTime after init. The remove-then-add keeps a single band data subscription
    /// before unpausing and calling the wait-end callback.
    /// </summary>
    private void delayWaitTime()
    {
        PlayBand.Device1.OnIncomingDataEvent -= OnIncomingDataCallBack;
        PlayBand.Device1.OnIncomingDataEvent += OnIncomingDataCallBack;

        _isPaused = false;
        if (_onWaitEndFunc != null)
        {
            _onWaitEndFunc();
        }
    }
}
