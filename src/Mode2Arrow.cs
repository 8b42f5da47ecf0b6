/*
 * Turns the direction arrow each frame from the band offset that GameScene2 reports, clamped to
 * ±30 degrees, and locks it once it holds steady. If the offset changes by no more than
 * LockArrowAngle between frames for LockCorrectTimeEnd seconds, delayCorrectEnd freezes the arrow,
 * tints its first child green and allows swinging. Two band rotate triggers within about a second,
 * or disabling the object, unlock it again, returning the tint to white and blocking the swing.
 */
using UnityEngine;
using calmefen;

/// <summary>
/// 抓球模式2 方向箭头脚本
/// </summary>
public class Mode2Arrow : MonoBehaviour {
    /// <summary>
    /// Seconds the arrow must stay steady before it locks.
    /// </summary>
    public float LockCorrectTimeEnd = 1;
    public float LockArrowAngle = 5;
    public PlayBandRotationPercent PlayBandRotation;
    private GameScene2 _sriptGameScene2;
    private float _fArrowRange = 30;
    private bool _isCorrectArrowEnd = false;
    /// <summary>
    /// -1 marks that no previous frame was recorded, since stored values are absolute and never
    /// negative.
    /// </summary>
    private float _fPrevOffsetAngle = -1;
    private float _fCurrentRotateTimes = 0;


    void Start () {
        _sriptGameScene2 = GameObject.FindObjectOfType<GameScene2>();
        updateArrowAngle();
        // The handler is removed before being added so it is not subscribed twice.
        PlayBand.Device1.OnRotateTriggerEvent -= new System.Action<PlayBandAngleWay>(onRotateCallBack);
        PlayBand.Device1.OnRotateTriggerEvent += new System.Action<PlayBandAngleWay>(onRotateCallBack);
        PlayBand.Device1.mTriggerRotateLockTime = 0.3f;
        PlayBand.Device1.mTriggerRotateAngle = 20;
        _sriptGameScene2.setCanSwing(false);
    }

	void Update () {
        updateArrowAngle();
	}

    void OnEnable()
    {
        if (!IsInvoking("delayCorrectEnd"))
            Invoke("delayCorrectEnd", LockCorrectTimeEnd);
    }

    /// <summary>
    /// The flag is forced true so that delayCorrectBegin actually runs its reset; otherwise it
    /// would return early.
    /// </summary>
    void OnDisable()
    {
        if (IsInvoking("delayCorrectEnd"))
            CancelInvoke("delayCorrectEnd");
        _isCorrectArrowEnd = true;
        delayCorrectBegin();
    }

    private void OnDestroy()
    {
        PlayBand.Device1.OnRotateTriggerEvent = null;
    }

    /// <summary>
    /// 调整方向箭头
    /// </summary>
    public void updateArrowAngle()
    {
        float arrowOffsetNomal = _sriptGameScene2.getArrowOffset();
        Vector3 srcEulerAngle = _sriptGameScene2.getArrowSrcEulerAngle();
        float arrowOffsetNomalClamp = 0;
        if (arrowOffsetNomal > 0)
        {
            arrowOffsetNomalClamp = Mathf.Min(_fArrowRange, arrowOffsetNomal);
        }
        else
        {
            arrowOffsetNomalClamp = Mathf.Max(-_fArrowRange, arrowOffsetNomal);
        }
        Vector3 correctAngle = srcEulerAngle - new Vector3(0, arrowOffsetNomalClamp, 0);
        if (!_isCorrectArrowEnd)
        {
            transform.localEulerAngles = correctAngle;
        }

        float offsetAngle = Mathf.Abs(arrowOffsetNomalClamp);
        bool isFirst = false;
        float offsetAngleChange = 0;
        if (_fPrevOffsetAngle < 0)
        {
            isFirst = true;
        }
        offsetAngleChange = Mathf.Abs(_fPrevOffsetAngle - Mathf.Abs(arrowOffsetNomalClamp));
        
        if (!_isCorrectArrowEnd)
            _fPrevOffsetAngle = Mathf.Abs(arrowOffsetNomalClamp);

        PlayBandData currentBand = PlayBand.Device1.getPlayBandData();
        float power = Vector3.Distance(Vector3.zero, currentBand.Acceleration);
        // A hard movement of the band clears the pending rotate count.
        if (power >= 0.45f)
        {
            _fCurrentRotateTimes = 0;
            Debug.Log("calmefen power=" + power);
        }

        PlayBandMouse.pblog("PlayBandRotation.PercentZ=" + PlayBandRotation.PercentZ + " euler.z=" + PlayBandRotation.transform.eulerAngles.z, string.Empty, false);

        // The first frame has no valid previous angle. Later, a steady frame starts the countdown
        // if none is running, and any larger change cancels it, so the lock needs unbroken
        // steadiness.
        if (!isFirst)
        {
            if (offsetAngleChange <= LockArrowAngle)
            {
                if (!_isCorrectArrowEnd && !IsInvoking("delayCorrectEnd"))
                    Invoke("delayCorrectEnd", LockCorrectTimeEnd);
            }
            else if (IsInvoking("delayCorrectEnd"))
            {
                CancelInvoke("delayCorrectEnd");
            }
        }
    }
    /// <summary>
    /// 锁定箭头结束
    /// </summary>
    private void delayCorrectEnd()
    {
        if (_isCorrectArrowEnd)
        {
            return;
        }
        _isCorrectArrowEnd = true;
        if (_sriptGameScene2)
        {
            _sriptGameScene2.setCanSwing(true);
        }
        Transform t = transform.GetChild(0);
        Renderer r = t.GetComponent<Renderer>();
        r.material.SetColor("_Color", Color.green);
    }

    /// <summary>
    /// 锁定箭头开始
    /// </summary>
    private void delayCorrectBegin() {
        if (!_isCorrectArrowEnd)
        {
            return;
        }

        Transform t = transform.GetChild(0);
        Renderer r = t.GetComponent<Renderer>();
        r.material.SetColor("_Color", Color.white);
        _isCorrectArrowEnd = false;
        if (_sriptGameScene2)
        {
            _sriptGameScene2.setCanSwing(false);
        }
    }

    private void delayResetRotateTimes()
    {
        _fCurrentRotateTimes = 0;
    }

    /// <summary>
    /// Counts rotate triggers in a one-second window that starts with the first trigger; the second
    /// trigger within it unlocks the arrow.
    /// </summary>
    public void onRotateCallBack(PlayBandAngleWay way)
    {
        SceneManager.Log("calmefen: onRotateCallBack way=" + way);
        _fCurrentRotateTimes++;
        if(!IsInvoking("delayResetRotateTimes"))
            Invoke("delayResetRotateTimes", 1);
        if (_fCurrentRotateTimes >= 2)
        {
            _fCurrentRotateTimes = 0;
            delayCorrectBegin();
        }
    }

    private void OnGUI()
    {
    }
}
