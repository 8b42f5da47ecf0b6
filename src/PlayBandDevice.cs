/*
 * Keeps one band's motion state and turns its sensor samples into game events. Update passes each
 * sample to UpdateSensorData. That method adjusts the Euler angles and raises the raw data event.
 * It then checks raw acceleration for finger taps and small shakes, integrates a damped velocity,
 * and runs the swing, peak, gesture and rotate detectors, but only those that have listeners;
 * velocity momentum is computed at most once per sample. Each detector has its own lock timer,
 * which adds deltaTime on every sample and is set to zero when the detector fires, so the timers
 * space out triggers. Recorded gestures are stored by name as lists of screened directions, can be
 * saved to and loaded from a line-based text file, and are matched against velocity samples
 * captured while the band moves. Band commands go to the AbstractPlayBand given to
 * setPlayBandInstance and return 0 when none is set.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Inherits address, deviceNo and SetID from PlayBandID; deviceNo is passed with every band command
/// and decides whether samples are also published through the shared static slot.
/// </summary>
public class PlayBandDevice : PlayBandID {
	public static float MAX_CURSOR_ANGLE = 180.0f;
	/// <summary>
	/// Angle tolerance in degrees that the constructor copies into _fGestureFixedAngle. With 50,
	/// two XY directions count as the same stroke when Vector3.Angle between them is at most 50.
	/// </summary>
	public static float DEFAULT_GESTURE_FIXED_OFFSET = 50.0f; 

	//--------------------------------------
	// PUBLIC: Variable
	//--------------------------------------
	public PlayBandTriggerMode mTriggerFingerMode
	{

		// The getter reports the stored mode, which is tEasy after an unknown mode has been
		// assigned, because setTriggerFingerMode falls back to it.
		get{return mTriggerFingerTmpMode;}

		// Writes go through setTriggerFingerMode so that the four finger thresholds and the finger
		// lock time are reloaded; assigning the current mode changes nothing.
		set{

			this.setTriggerFingerMode(value);

		}
	}
	/// <summary>
	/// Momentum (velocity magnitude) that a swing must exceed before it counts as a shake
	/// candidate; it is checked inside DecideWayTriggerV, so it needs a way or shake listener.
	/// </summary>
	public float mTriggerShakePower;
	/// <summary>
	/// Minimum seconds between two shake events, measured by _dTriggerShakeLockTime.
	/// </summary>
	public float mTriggerShakeLockTime; 
	/// <summary>
	/// Seconds within which an opposite swing must follow the previous candidate; DecideShakeV
	/// multiplies by 1000, so the default 0.5 means a reversal within 500 ms of wall-clock time.
	/// </summary>
	public float mTriggerShakeIntervalTime; 
	/// <summary>
	/// Compared with the magnitude of raw acceleration, not velocity, e.g. acceleration (0.3, 0.4,
	/// 0) has magnitude 0.5.
	/// </summary>
	public float mTriggerSmallShakePower;
	public float mTriggerSmallShakeLockTime; 


	/// <summary>
	/// Swing threshold on momentum. DecideWayTriggerV adjusts it after every swing it reports,
	/// keeping it within ±mTriggerWayStudyPowerRate of the value it had at the first swing.
	/// </summary>
	public float mTriggerWayPowerV;
	[Obsolete("please use mTriggerWayPowerV instead of")]
	public float hitZone
	{
		// Both names share one field, so code using the old name also sees the adjusted threshold.
		get{ return mTriggerWayPowerV;}
		set{mTriggerWayPowerV = value;}
	}

	/// <summary>
	/// Seconds after a reported swing before the next one can arm; DecideWayTriggerAutoFastLockTime
	/// can end this wait early.
	/// </summary>
	public float mTriggerWayLockTime;
	[Obsolete("please use mTriggerWayLockTime instead of")]
	public float triggerLockTime
	{
		get{ return mTriggerWayLockTime;}
		set{mTriggerWayLockTime = value;}
	}
	/// <summary>
	/// Consecutive samples each rise or fall phase of the early unlock needs; 0 or less turns the
	/// early unlock off.
	/// </summary>
	public int mTriggerWayAutoFastLockTimePowerCount = 1; 
	/// <summary>
	/// Learning rate: the arming window is the threshold ±20% (0.075 gives 0.06 to 0.09), and each
	/// adjustment is scaled by the same rate.
	/// </summary>
	public float mTriggerWayStudyPowerRate = 0.2f;


	/// <summary>
	/// Fraction from 0 to 1 of a recorded gesture's directions that must be matched before
	/// OnGestureTriggerEvent fires; it stays 0 until set.
	/// </summary>
	public float mTriggerGestureAccurateRate;
	/// <summary>
	/// Seconds between two velocity samples captured while the band is moving.
	/// </summary>
	public float mTriggerGestureInputLockTime;
	/// <summary>
	/// Seconds of unbroken stillness after which the captured samples are compared with the
	/// recorded gestures.
	/// </summary>
	public float mTriggerGestureCompareLockTime;
	/// <summary>
	/// The band counts as moving for gesture capture when the absolute velocity on any one axis
	/// reaches this value.
	/// </summary>
	public float mTriggerGesturePower;



	/// <summary>
	/// Momentum range [min, max] inside which the peak detector works; samples above the maximum
	/// are ignored, so very hard swings produce no peak event.
	/// </summary>
	public float mTriggerMinPeakZoneV; 
	public float mTriggerMaxPeakZoneV; 
	/// <summary>
	/// Seconds between two stored samples of a rising peak.
	/// </summary>
	public float mTriggerPeakZoneLockTime; 
	/// <summary>
	/// Minimum seconds from one peak event, or discarded peak, to the next.
	/// </summary>
	public float mTriggerPeakLockTime; 
	/// <summary>
	/// Seconds without an in-zone sample after which the collected peak samples are thrown away.
	/// </summary>
	public float mTriggerPeakRetainTime;

	/// <summary>
	/// Compared with the change in the z Euler angle between two consecutive checks, not with a
	/// total turn, so with 30 the band must turn more than 30 degrees from one check to the next.
	/// </summary>
	public float					mTriggerRotateAngle;		// 旋转角度
	public float					mTriggerRotateIntervalTime;	// 连续角度变换时限,两次动作的间隔最短时限
	public float					mTriggerRotateLockTime;		// 旋转检测时间间隔

	/// <summary>
	/// Factor applied to velocity on every sample; 0.9 makes velocity lose 10% per sample when
	/// there is no acceleration.
	/// </summary>
	public float mVelocityDamping;
	/// <summary>
	/// Velocity axes whose magnitude is below this value are reported as 0. It is also the minimum
	/// momentum at which swing averaging starts.
	/// </summary>
	public float mVelocityZero;
	/// <summary>
	/// Update returns at once while this is false; the connect result and Disconnect both set it.
	/// </summary>
	public bool  mEnabled;
    public int mOrderNo;

	/// <summary>
	/// When true, swings and peaks are reported only if CorrectAngleDecide finds that the y Euler
	/// angle moved the same way as the cached direction.
	/// </summary>
	public bool 							mExactAngleMode; //精确角度检测
	public bool connected ; //是否已连接
    /// <summary>
    /// Added each sample to the remapped x angle, or to the raw y angle when useOriginalAngle(true)
    /// is set.
    /// </summary>
    public float mFixedNorthAngleX;

	//--------------------------------------
	// PRIVATE: Variable
	//--------------------------------------
	private float mTriggerFingerMinPower;
	/// <summary>
	/// The finger thresholds below are written only by setTriggerFingerMode, per difficulty mode.
	/// </summary>
	private float mTriggerFingerMaxPower;
	private int mTriggerFingerMaxDataCount;
	private int mTriggerBeginFingerCount;
	private float mTriggerFingerLockTime;
	/// <summary>
	/// Starts at tNone so that the first assignment of any real mode is different and loads its
	/// thresholds.
	/// </summary>
	private PlayBandTriggerMode mTriggerFingerTmpMode = PlayBandTriggerMode.tNone;

	/// <summary>
	/// Backend that band commands go to; also hosts the delayed callback of the early unlock.
	/// </summary>
	private AbstractPlayBand _instancePlayBand;
	/// <summary>
	/// Passed into the finger detector; only CalculateForceXY writes it.
	/// </summary>
	private Vector2 _forceDirection;
	private PlayBandData _pBandData;

	/// <summary>
	/// True while an early unlock callback is pending, so that no second one is scheduled.
	/// </summary>
	private bool _dTriggerWayWaitNextAutoLockTime;
	/// <summary>
	/// Set when momentum passes the arming threshold outside the lock; the swing is reported on the
	/// next sample whose momentum falls.
	/// </summary>
	private bool _dTriggerWayCanNotify;
	/// <summary>
	/// Early unlock phase: 0 waits for a fall, 1 for a rise, 2 for a second fall, and 3 schedules
	/// the unlock.
	/// </summary>
	private int _dTriggerWayPowerStep;
	/// <summary>
	/// Number of momentum vectors summed into _dTriggerWayAverageVelocity since the last reset.
	/// </summary>
	private int _dTriggerWayAverageCount;
	/// <summary>
	/// Consecutive samples that have matched the current early unlock phase.
	/// </summary>
	private int _dTriggerWayZeroPowerCount;
	/// <summary>
	/// Seconds since the last reported swing; compared with mTriggerWayLockTime.
	/// </summary>
	private float _dTriggerWayLockTime;
	/// <summary>
	/// Previous power seen by the early unlock. It starts at 1 so that a typical small first power
	/// counts as falling.
	/// </summary>
	private float _dTriggerWayPrevPower1 = 1f;
	/// <summary>
	/// Momentum of the previous sample; a lower current momentum releases an armed swing.
	/// </summary>
	private float _dTriggerWayPrevPower2;
	/// <summary>
	/// Threshold recorded at the first reported swing; later adjustments stay within this value
	/// ±rate.
	/// </summary>
	private float _dTriggerWayOldPower;
	/// <summary>
	/// Running bias from -1 to 1. Adjustments in the direction the threshold has already moved are
	/// damped by (1 - bias), those in the other direction are amplified by (1 + bias).
	/// </summary>
	private float _dTriggerWayReduceStudyRate;
	private Vector3 _dTriggerWayAverageVelocity;
	/// <summary>
	/// Largest momentum vector since the last reset; getFixedDirection takes the signs for Up/Down
	/// and Left/Right from it.
	/// </summary>
	private Vector3 _dTriggerWayCurMaxPower;

	/// <summary>
	/// Each _dTrigger...LockTime timer adds deltaTime per sample and is set to zero when its
	/// detector fires or resets.
	/// </summary>
	private float _dTriggerShakeLockTime;
	private float _dTriggerPeakLockTime;
	private float _dTriggerPeakZoneLockTime;
	private float _dTriggerPeakRetainTime;
	private float _dTriggerGestureLockTime;
	private float _dTriggerGestureCompareLockTime;
	private float _dTriggetRotateLockTime;
	private float _dTriggerRotateIntervalLockTime;
	private float _dTriggerSmallShakeLockTime;
	private float _dTriggerFingerLockTime;

	/// <summary>
	/// Momentum magnitude from the last CalculateMomentum. Update also reads it, one sample late,
	/// for the early unlock.
	/// </summary>
	private float _currentForce;
	private float _forceAngel;
	/// <summary>
	/// Time and directions of the previous shake candidate, which the next candidate is compared
	/// against.
	/// </summary>
	private ShakeData _lastShakeDataV;
	/// <summary>
	/// Cleared on every sample so that CalculateMomentum runs at most once even when both way and
	/// peak listeners exist.
	/// </summary>
	private bool _alreadyCalculateMomentum;
	/// <summary>
	/// Momentum of the last stored peak sample; a lower in-zone momentum marks the peak.
	/// </summary>
	private float _lastMomentum;

	/// <summary>
	/// Velocity as reported, with small axes set to zero; it is also the momentum vector.
	/// </summary>
	private Vector3 _velocity;
	/// <summary>
	/// Damped velocity integration without the zero cut; it feeds the history below, so integration
	/// continues while the reported velocity shows 0.
	/// </summary>
	private Vector3 _fixedVelocity;
	/// <summary>
	/// Per-axis turning-point state as PlayBandVelocityCursor values cast to float.
	/// </summary>
	private Vector3 _state;
	private Vector3 _lastAcceleration;
	/// <summary>
	/// Velocity history: _lastVelocity is the previous sample, _lastVelocity2 the one before,
	/// _lastVelocity3 the one before that.
	/// </summary>
	private Vector3 _lastVelocity;
	private Vector3 _lastVelocity2;
	private Vector3 _lastVelocity3;
	/// <summary>
	/// Per-axis factor on acceleration: 1 normally, 0.5 after that axis reaches a velocity turning
	/// point, and back to 1 when that axis drops below mVelocityZero.
	/// </summary>
	private Vector3 _accDamping;
	private Vector3 _momentumDirection;
	/// <summary>
	/// Z angle reference of the rotate detector; Vector3.zero means no reference has been taken
	/// yet.
	/// </summary>
	private Vector3 _vec3CurrentRotateAngle;
	private PlayBandAngleWay _rotateCurrentWay;
	private bool _isRotateTriggerReady;
	/// <summary>
	/// Unsigned angle from +Y in the XY plane, 0 to 180.
	/// </summary>
	private float _momentumAngle;

	/// <summary>
	/// Applied to gestures added afterwards and stored with each gesture; the default is true.
	/// </summary>
	private bool _isIgnoreNagetiveDirectionGesture;
	private bool _isUseOrignialAngle;
	private float _fGestureFixedAngle;
	/// <summary>
	/// Set once a stillness window has closed; it gates the gesture event and the clearing of
	/// captured samples.
	/// </summary>
	private bool _isReadGestureCompare;

	/// <summary>
	/// Finger-tap wave state: previous magnitude, crest candidate, whether a wave has started, and
	/// the count of non-zero samples in the wave.
	/// </summary>
	private float lastFingerForce;
	private float lastCrest;
	private bool isWaveStartA;
	private int dataCountOfFinger;

	/// <summary>
	/// Three-slot sample cache: [0] is the newest and [2] the oldest, shifted by PushDataCache.
	/// </summary>
	private PlayBandDataCache[] _pDataCacheStream = new PlayBandDataCache[3];
	/// <summary>
	/// Samples collected on a rising peak. The same list instance is handed to peak listeners and
	/// cleared right after, so a listener must copy it to keep it.
	/// </summary>
	private List<PlayBandData> _dataStreamV = new List<PlayBandData>();
	/// <summary>
	/// Recorded gestures by name; duplicate names are refused on add.
	/// </summary>
	private Dictionary<string, GestureInputData> _mapGesturesInputData = new Dictionary<string, GestureInputData>();
	/// <summary>
	/// Live velocity samples captured during one movement, cleared after each comparison.
	/// </summary>
	private List<Vector3> _vec3GestureCompareData = new List<Vector3>();
	/// <summary>
	/// Euler angles collected between beginRecordMedia and endRecordMedian.
	/// </summary>
	private List<Vector3> _vecEulerAngleMedian = new List<Vector3>();
	/// <summary>
	/// Run of consecutive zero-magnitude samples; any non-zero sample clears it.
	/// </summary>
	private List<float> _listEmptyForce = new List<float>();

	//--------------------------------------
	// PUBLIC: Constructor
	//--------------------------------------
	public PlayBandDevice() : base("", 0)
	{
		// The gesture tolerance is set before anything else so that screening never uses 0.
		_fGestureFixedAngle = DEFAULT_GESTURE_FIXED_OFFSET;
		_isReadGestureCompare = false;
		_dTriggerGestureLockTime = 0f;
		_dTriggerGestureCompareLockTime = 0f;
		_dTriggetRotateLockTime = 0f;
		_dTriggerRotateIntervalLockTime = 0f;
		mTriggerFingerLockTime = 0f;
		// InitializePublicMember runs inside the constructor, before SetProperty can give this
		// band its address or number.
		InitializePublicMember();
		InitializePrivateMember();
		// A fresh object means getPlayBandData never returns null before the first sample.
		_pBandData = new PlayBandData();
	}

	~PlayBandDevice()
	{
	}

	//--------------------------------------
	// PUBLIC: Method
	//--------------------------------------
    public bool init()
    {
        return true;
    }
    /**
     * 表带加速度数据接收事件
     */
    public Action<PlayBandData> OnIncomingDataEvent;
    /// <summary>
    /// Shared handler: the next device constructed while deviceNo is 0 takes it as its
    /// OnIncomingDataEvent and the static is cleared, so it attaches once.
    /// </summary>
    public static Action<PlayBandData> DefaultOnIncomingDataEvent;
    public Action OnButtonClickedEvent;
    /**
     * 表带电池事件
     */
    public Action<PlayBandBatteryData> OnBatteryStatusEvent;
    /**
     * 表带警告事件
     */
    public Action<PlayBandWarningData> OnWarningDataEvent;
    /**
     * 表带连接返回结果事件
     */
    public Action<PlayBandConnectData> OnConnectResultEvent;
    /// <summary>
    /// Raised by DecideFingerTriggerAcceleration after a short, low wave followed by enough zero
    /// samples.
    /// </summary>
    public Action<PlayBandData> OnFingerTriggerEvent;



	//----------------------------------------4方向

	[Obsolete("please use On4WayTriggerEventV instead of")]
	public Action<PlayBandDirection, PlayBandData> On4WayTriggerEvent
	{
		get{return On4WayTriggerEventV;}
		set{On4WayTriggerEventV = value;}
	}
	/// <summary>
	/// Raised when an armed swing is released; the direction comes from Decide4WayV.
	/// </summary>
	public Action<PlayBandDirection, PlayBandData> On4WayTriggerEventV;

	//----------------------------------------8方向

	[Obsolete("please use On8WayTriggerEventV instead of")]
	public Action<PlayBandDirection, PlayBandData> On8WayTriggerEvent
	{
		get{return On8WayTriggerEventV;}
		set{On8WayTriggerEventV = value;}
	}
	/// <summary>
	/// Same release as the 4-way event, with Decide8WayV's 22.5-degree sectors.
	/// </summary>
	public Action<PlayBandDirection, PlayBandData> On8WayTriggerEventV;

	//----------------------------------------Y方向


	[Obsolete("please use OnYWayTriggerEventV instead of")]
	public Action<PlayBandDirection, PlayBandData> OnYWayTriggerEvent
	{
		get{return OnYWayTriggerEventV;}
		set{OnYWayTriggerEventV = value;}
	}
	/// <summary>
	/// Raised only when the y component of momentum is above 67% of the adjusted threshold.
	/// </summary>
	public Action<PlayBandDirection, PlayBandData> OnYWayTriggerEventV;

	//----------------------------------------X方向

	[Obsolete("please use OnXWayTriggerEventV instead of")]
	public Action<PlayBandDirection, PlayBandData> OnXWayTriggerEvent
	{
		get{return OnXWayTriggerEventV;}
		set{OnXWayTriggerEventV = value;}
	}
	/// <summary>
	/// Raised only when the x component is above 67% of the adjusted threshold; a diagonal swing
	/// can raise both X and Y events, or neither.
	/// </summary>
	public Action<PlayBandDirection, PlayBandData> OnXWayTriggerEventV;

	//----------------------------------------Z方向

	[Obsolete("please use OnZWayTriggerEventV instead of")]
	public Action<PlayBandDirection, PlayBandData> OnZWayTriggerEvent
	{
		get{return OnZWayTriggerEventV;}
		set{OnZWayTriggerEventV = value;}
	}
	/// <summary>
	/// Raised only when the z component is above 67% of the threshold; the direction is the z sign
	/// of the current momentum.
	/// </summary>
	public Action<PlayBandDirection, PlayBandData> OnZWayTriggerEventV;

	//----------------------------------------XY角度

	[Obsolete("please use OnXYAngleTriggerEventV instead of")]
	public Action<float, Vector3, PlayBandData> OnXYAngleTriggerEvent
	{
		get{return OnXYAngleTriggerEventV;}
		set{OnXYAngleTriggerEventV = value;}
	}
	/// <summary>
	/// Receives the unsigned XY angle, the raw momentum vector and the sample.
	/// </summary>
	public Action<float, Vector3, PlayBandData> OnXYAngleTriggerEventV;

	//----------------------------------------摇晃方向

	[Obsolete("please use OnShakeTriggerEventV instead of")]
	public Action<PlayBandData> OnShakeTriggerEvent
	{
		get{return OnShakeTriggerEventV;}
		set{OnShakeTriggerEventV = value;}
	}
	/// <summary>
	/// Raised by DecideShakeV's reversal check inside the swing detector; attaching it alone also
	/// turns on the swing pipeline.
	/// </summary>
	public Action<PlayBandData> OnShakeTriggerEventV;

	//----------------------------------------微摇晃方向

	[Obsolete("please use OnSmallShakeTriggerEventV instead of")]
	public Action<PlayBandData> OnSmallShakeTriggerEvent
	{
		get{return OnSmallShakeTriggerEventV;}
		set{OnSmallShakeTriggerEventV = value;}
	}
	/// <summary>
	/// Checked on raw acceleration before velocity is updated, against the small-shake lock.
	/// </summary>
	public Action<PlayBandData> OnSmallShakeTriggerEventV;




	//----------------------------------------4方向

	[Obsolete("please use On4WayPeakEventV instead of")]
	public Action<PlayBandDirection, List<PlayBandData>> On4WayPeakEvent
	{
		get{return On4WayPeakEventV;}
		set{On4WayPeakEventV = value;}
	}
	/// <summary>
	/// The list argument is _dataStreamV itself, which is cleared right after the call.
	/// </summary>
	public Action<PlayBandDirection, List<PlayBandData>> On4WayPeakEventV;

	//----------------------------------------8方向

	[Obsolete("please use On8WayPeakEventV instead of")]
	public Action<PlayBandDirection, List<PlayBandData>> On8WayPeakEvent
	{
		get{return On8WayPeakEventV;}
		set{On8WayPeakEventV = value;}
	}
	public Action<PlayBandDirection, List<PlayBandData>> On8WayPeakEventV;

	//----------------------------------------Y方向

	[Obsolete("please use OnYWayPeakEventV instead of")]
	public Action<PlayBandDirection, List<PlayBandData>> OnYWayPeakEvent
	{
		get{return OnYWayPeakEventV;}
		set{OnYWayPeakEventV = value;}
	}
	public Action<PlayBandDirection, List<PlayBandData>> OnYWayPeakEventV;

	//----------------------------------------X方向

	[Obsolete("please use OnXWayPeakEventV instead of")]
	public Action<PlayBandDirection, List<PlayBandData>> OnXWayPeakEvent
	{
		get{return OnXWayPeakEventV;}
		set{OnXWayPeakEventV = value;}
	}
	public Action<PlayBandDirection, List<PlayBandData>> OnXWayPeakEventV;

	//----------------------------------------Z方向

	[Obsolete("please use OnZWayPeakEventV instead of")]
	public Action<PlayBandDirection, List<PlayBandData>> OnZWayPeakEvent
	{
		get{return OnZWayPeakEventV;}
		set{OnZWayPeakEventV = value;}
	}
	public Action<PlayBandDirection, List<PlayBandData>> OnZWayPeakEventV;

	//----------------------------------------XY角度

	[Obsolete("please use OnXYAnglePeakEventV instead of")]
	public Action<float, Vector3, List<PlayBandData>> OnXYAnglePeakEvent
	{
		get{return OnXYAnglePeakEventV;}
		set{OnXYAnglePeakEventV = value;}
	}
	/// <summary>
	/// Receives the unsigned angle, the momentum vector and the shared peak sample list.
	/// </summary>
	public Action<float, Vector3, List<PlayBandData>> OnXYAnglePeakEventV;

	//----------------------------------------手势识别

	public Action<PlayBandGestureData> OnGestureTriggerEvent;

	//----------------------------------------旋转识别

	public Action<PlayBandAngleWay> OnRotateTriggerEvent;


	/// <summary>
	/// Must be called before any band command, otherwise the commands return 0.
	/// </summary>
	public void setPlayBandInstance(AbstractPlayBand instance)
	{
		_instancePlayBand = instance;
	}

	/// <summary>
	/// Copies only identity and the connected and enabled flags, not handlers, thresholds or
	/// gestures.
	/// </summary>
	public void SetProperty( PlayBandDevice targetObj )
	{
		this.SetID( targetObj.address, targetObj.deviceNo );
		this.mEnabled   = targetObj.mEnabled;
		this.connected = targetObj.connected;
	}

	public void SetProperty( string deviceMac, int deviceNo, bool connected, bool enabled )
	{
		this.SetID( deviceMac, deviceNo );
		this.mEnabled   = enabled;
		this.connected = connected;
	}

	/// <summary>
	/// The early unlock is evaluated first, using the momentum of the previous sample; with
	/// updateSensorData false, only that step runs.
	/// </summary>
	public void Update( float deltaTime, bool updateSensorData, PlayBandData data )
	{
		if( !mEnabled )
			return;
		DecideWayTriggerAutoFastLockTime(this._currentForce);
		if(updateSensorData)
		{
			UpdateSensorData(deltaTime,data);
		}
	}
	/// <summary>
	/// Disabling also makes Update ignore samples until a successful connect result sets mEnabled
	/// again.
	/// </summary>
	public void Disconnect()
	{
		connected = false;
		this.mEnabled = connected;
		address = "";
	}


	//--------------------------------------
	// PUBLIC: Callback Method
	//--------------------------------------
	public void CallOnButtonClickedEvent()
	{
		if( OnButtonClickedEvent != null)
			OnButtonClickedEvent();
	}
	//#電池残量データを受信.
	public void CallOnBatteryStatusEvent( PlayBandBatteryData data )
	{
		if( OnBatteryStatusEvent != null)
			OnBatteryStatusEvent(data);
	}
	//#表带警告事件
	public void CallOnWarningDataEvent( PlayBandWarningData data )
	{
		if( OnWarningDataEvent != null)
			OnWarningDataEvent(data);
	}
	//#表带连接返回结果事件
	public void CallOnConnectResultEvent( PlayBandConnectData data )
	{
		// The state is updated before the listener runs, so the handler sees the new address and
		// connected flag.
		address = data.address;
		connected = data.success;
		mEnabled = connected;
		if( OnConnectResultEvent != null)
			OnConnectResultEvent(data);
	}

	/// <summary>
	/// Gets the current force power.
	/// </summary>
	/// <returns>The current force power.</returns>
	public float getCurrentForcePower()
	{
		// Refreshed only on samples where a way or peak listener is attached.
		return _currentForce;
	}

	//--------------------------------------
	// PUBLIC: Gesture Method
	//--------------------------------------

	/// <summary>
	/// Adds the gesture input data.
	/// </summary>
	/// <param name="name">gesture action's name.</param>
	/// <param name="vecGesture">Gesture acceleration array.</param>
	public void addGestureInputData(string name,List<Vector3> vecGesture)
	{
		// An empty list is refused here; a list of only zero vectors is screened to nothing and is
		// not stored either.
		if(vecGesture.Count == 0)
		{
			pblog("gesture data size = 0, can't add getsture data");
			return;
		}
		GestureInputData inputData;
		// If the name exists, the first recording is kept and the new one is dropped.
		if(_mapGesturesInputData.TryGetValue(name,out inputData))
		{
			pblog(string.Format("had gesture name={0} before",name));
			return;
		}
		GestureInputData outData;
		// Screens the whole recording with the current ignore flag, which is saved with the
		// gesture and reused when it is matched.
		screeninngGestureData(vecGesture, 0, vecGesture.Count - 1, out outData, _isIgnoreNagetiveDirectionGesture);

		foreach(var item in outData.vecDirection)
		{
			pblog(string.Format("addGestureInputData name={0} x={1} y={2} z={3}"
			    , name, item.direction.x, item.direction.y, item.direction.z));
		}
		if(outData.vecDirection.Count > 0)
		{
			_mapGesturesInputData.Add(name,outData);
		}
			
	}

	/// <summary>
	/// Removes the gesture input data.
	/// </summary>
	/// <param name="name">gesture action's name.</param>
	public void removeGestureInputData(string name)
	{
		// Removing an unknown name only logs and returns.
		GestureInputData inputData;
		if(!_mapGesturesInputData.TryGetValue(name,out inputData))
		{
			pblog(string.Format("not find remove gesture by name={0}",name));
			return;
		}
		_mapGesturesInputData.Remove(name);
	}


	/// <summary>
	/// Removes the gesture input datas.
	/// </summary>
	public void removeGestureInputDatas()
	{
		_mapGesturesInputData.Clear();
	}

	/// <summary>
	/// Gets the play band data.
	/// </summary>
	/// <returns>The play band data.</returns>
	public PlayBandData getPlayBandData()
	{
		// Returns the object last passed to Update, with its angles already adjusted in place.
		return _pBandData;
	}

	/// <summary>
	/// Gets the play band data1.
	/// </summary>
	/// <returns>The play band data1.</returns>
	public static PlayBandData getPlayBandData1()
	{
		// Shared by all instances; holds the latest sample of the device whose number is 0.
		return _pBandDataDevice1;
	}

	/// <summary>
	/// Saves the gesture data file.
	/// </summary>
	/// <returns><c>true</c>, if gesture data file was saved, <c>false</c> otherwise.</returns>
	/// <param name="filepath">Filepath.</param>
	public bool saveGestureDataFile(string filepath)
	{
		// Writes, per gesture, a "name=" line, an "ignoreNagetive=" line with 1 or 0, and one "x=
		// y= z=" line per direction, all ending in CRLF, which is what loadGestureDataFile reads.
		string strData = "";
		string strCoord = "";
		foreach (KeyValuePair<string, GestureInputData> pair in _mapGesturesInputData) 
		{
			strData += "name=";
			strData += pair.Key;
			strData += "\r\n";

			strData += "ignoreNagetive=";
			strData +=((pair.Value.isIgnorNagetive)?("1"):("0"));
			strData += "\r\n";

			// The file is written only at the end, so a bracket in any name returns false and
			// leaves the file untouched.
			if(pair.Key.IndexOf("[") != -1 ||pair.Key.IndexOf("]") != -1)
			{
				pblog("gesutre data can't contain flags [ and ],stop write!");
				return false;
			}
			foreach(var item in pair.Value.vecDirection)
			{
				// Numbers are formatted with the current culture, the same one float.Parse uses
				// when loading.
				strCoord = string.Format("x={0} y={1} z={2}",item.direction.x, item.direction.y, item.direction.z);
				strData += strCoord;
				strData += "\r\n";
			}
		}
		// Replaces the whole file; an empty dictionary writes an empty file.
		File.WriteAllText(filepath,strData);
		return true;
	}

	/// <summary>
	/// Loads the gesture data file.
	/// </summary>
	/// <returns><c>true</c>, if gesture data file was loaded, <c>false</c> otherwise.</returns>
	/// <param name="filepath">Filepath.</param>
	public bool loadGestureDataFile(string filepath)
	{
		// A missing file returns false without touching the stored gestures.
		if(!File.Exists(filepath))
		{
			pblog(string.Format("can't load gesture file={0} error",filepath));
			return false;
		}
		string strData = File.ReadAllText(filepath);
		string strSpAll = "\r\n";
		string strSpSingle = " ";
		string strBegin = "name";
		string strName = "name=";
		int nBegin = strBegin.Length;
		int nName = strName.Length;
		int nIgnore = "ignoreNagetive=".Length;
		int nMaxParse = 10000;
		for(int i = 0;i<strData.Length;)
		{
			string strCurName = "";
			GestureInputData inputData = new GestureInputData();
			// Reads the name line up to CRLF and moves i past it; the next line drops the
			// five-character "name=" prefix.
			string strTmp = parseUtilsFlag(strData,ref i,strSpAll,strData.Length,true);
			strCurName = strTmp.Substring(nName,strTmp.Length - nName);
			strTmp = parseUtilsFlag(strData,ref i,strSpAll,strData.Length,true);
			string strIgnore = strTmp.Substring(nIgnore,strTmp.Length - nIgnore);
			// Any value other than "1" loads as false.
			inputData.isIgnorNagetive = (strIgnore == "1")?(true):(false);
			int nMaxParseCount = 0;
			// Each pass reads one coordinate line: x up to a space, y up to a space, z up to CRLF.
			do 
			{
				GestureInputData.DData data = new GestureInputData.DData();
				// Guards against endless lines. Returning here leaves the gestures added before it
				// in place.
				if(nMaxParseCount++ > nMaxParse)
				{
					return false;
				}
				if(!getDataFromFile(strData,ref i,out data.direction.x,"x",strSpSingle))
				{
					break;
				}
				if(!getDataFromFile(strData,ref i,out data.direction.y,"y",strSpSingle))
				{
					break;
				}
				if(!getDataFromFile(strData,ref i,out data.direction.z,"z",strSpAll))
				{
					break;
				}
				inputData.vecDirection.Add(data);
				// Peeks up to four characters without moving i. If they start "name", or the text
				// has ended, an empty string ends the loop. Otherwise, e.g. "x=4 ", another
				// coordinate line follows.
				strTmp = parseUtilsFlag(strData, ref i, strBegin, nBegin + i, false);
			} while (strTmp.Length != 0);

			List<Vector3> vec = new List<Vector3>();
			foreach(var item in inputData.vecDirection)
			{
				vec.Add(item.direction);
			}
			// Sets the device-wide ignore flag for this gesture, so after loading the flag holds
			// the last gesture's value.
			setIgnorNageiveDirectionGesture(inputData.isIgnorNagetive);
			// The directions are screened again on add, and names already present are skipped.
			addGestureInputData(strCurName,vec);
			vec.Clear();
		}
		return true;
	}

	/// <summary>
	/// Sets the ignor nageive direction gesture.
	/// </summary>
	/// <param name="value">If set to <c>true</c> set ignor nageive direction gesture then added gesture data.</param>
	public void setIgnorNageiveDirectionGesture(bool value)
	{
		// Affects only gestures added afterwards; each stored gesture keeps the flag it was added
		// with.
		_isIgnoreNagetiveDirectionGesture = value;
	}

	/// <summary>
	/// Determines whether this instance is ignor nageive direction gesture. Note:Default is true.
	/// </summary>
	/// <returns><c>true</c> if this instance is ignor nageive direction gesture; otherwise, <c>false</c>.</returns>
	public bool isIgnorNageiveDirectionGesture()
	{
		return _isIgnoreNagetiveDirectionGesture;
	}

	//--------------------------------------
	// PUBLIC: Other Method
	//--------------------------------------
		
		/// <summary>
		/// Quaternions to euler angle.
		/// </summary>
		/// <returns>The euler angle.</returns>
		/// <param name="qua">Qua.</param>
		/// <param name="isPositive">If set to <c>true</c> is positive.</param>
		public static Vector3 QuaternionToEulerAngle(Quaternion qua,bool isPositive = false)
		{
				// Maps quaternion components linearly to degrees rather than through trigonometry,
				// with axes swapped: x comes from qua.y, y from -qua.x and z from -qua.z. With w >
				// 0, qua.y = 0.5 gives x = 90.
				Vector3 v3ret;
				float x = qua.y;
				float y = qua.x;
				float z = qua.z;
				float angleRange = 180.0f;
	
				if(qua.w > 0)
				{
						v3ret.x = x * angleRange;
						v3ret.y = -y * angleRange;
						v3ret.z = -z * angleRange;
				}
				else
				{
						// With w not positive the values continue beyond ±180: qua.y = 0.5 gives
						// (1-0.5)*180+180 = 270, and qua.y = -0.5 gives -(0.5)*180-180 = -270.
						if(x > 0)
						{		 
								v3ret.x = (1.0f-x)*angleRange+angleRange;
						}
						else
						{
								v3ret.x = -(x+1.0f)*angleRange-angleRange;
						}
		
						if(y <0.0f)
						{			
								v3ret.y = (1.0f+y)*angleRange+angleRange;
						}
						else
						{
								v3ret.y = (y-1.0f)*angleRange-angleRange;
						}
						if(z <0.0f)
						{			
								v3ret.z = (1.0f+z)*angleRange+angleRange;
						}
						else
						{
								v3ret.z = (z-1.0f)*angleRange-angleRange;
						}
				}
				// Wraps negatives into 0 to 360, e.g. -90 becomes 270.
				if(isPositive)
				{
						if(v3ret.x < 0.0f)
						{
								v3ret.x = 360.0f + v3ret.x;
						}
						if(v3ret.y < 0.0f)
						{
								v3ret.y = 360.0f + v3ret.y;
						}
						if(v3ret.z < 0.0f)
						{
								v3ret.z = 360.0f + v3ret.z;
						}
				}
				return v3ret;
		}

		public static Vector3 QuaternionToEulerAngleRange(Quaternion qua,float angleRange,bool isPositive = false)
		{
				Vector3 v3ret;
				float fAngleRange = 360.0f;

				// When w < 0, each axis is shifted by 360 back toward zero, so 270 becomes -90 and
				// -270 becomes 90; every axis is then clamped to ±angleRange, e.g. 120 with range
				// 90 gives 90.
				v3ret = QuaternionToEulerAngle(qua,isPositive);
				if(qua.w < 0.0f)
				{
						v3ret.x = (v3ret.x < 0.0f) ? fAngleRange + v3ret.x : -(fAngleRange - v3ret.x);
						v3ret.y = (v3ret.y < 0.0f) ? fAngleRange + v3ret.y : -(fAngleRange - v3ret.y);
						v3ret.z = (v3ret.z < 0.0f) ? fAngleRange + v3ret.z : -(fAngleRange - v3ret.z);
				}		
				if(v3ret.x > 0)
				{
						v3ret.x = (v3ret.x <= angleRange) ? v3ret.x : angleRange;
				}
				else
				{
						v3ret.x = (v3ret.x >= -angleRange) ? v3ret.x : -angleRange;
				}
				if(v3ret.y > 0)
				{
						v3ret.y = (v3ret.y <= angleRange) ? v3ret.y : angleRange;
				}
				else
				{
						v3ret.y = (v3ret.y >= -angleRange) ? v3ret.y : -angleRange;
				}
				if(v3ret.z > 0)
				{
						v3ret.z = (v3ret.z <= angleRange) ? v3ret.z : angleRange;
				}
				else
				{
						v3ret.z = (v3ret.z >= -angleRange) ? v3ret.z : -angleRange;
				}
		
				return v3ret;
		}

		/// <summary>
		/// Screens to unity euler angle.
		/// </summary>
		/// <returns>The to unity euler angle.</returns>
		/// <param name="screenAngle">Screen angle.</param>
		public static Vector3 ScreenToUnityEulerAngle(Vector3 screenAngle)
		{			
				// Maps (x, y, z) to (-y, x, -z), e.g. (10, 20, 30) becomes (-20, 10, -30);
				// UnityToScreenEulerAngle uses the same mapping.
				return new Vector3(-screenAngle.y, screenAngle.x, -screenAngle.z);
		}
		
		/// <summary>
		/// Unities to screen euler angle.
		/// </summary>
		/// <returns>The to screen euler angle.</returns>
		/// <param name="unityAngle">Unity angle.</param>
		public static Vector3 UnityToScreenEulerAngle(Vector3 unityAngle)
		{			
				return new Vector3(-unityAngle.y, unityAngle.x, -unityAngle.z);				
		}


	//--------------------------------------
	// PUBLIC BAND COMMAND METHOD
	//--------------------------------------

	/// <summary>
	/// 连接表带.
	/// </summary>
	/// <returns>返回结果.1为成功执行命令,0为失败(比如你没有初始化,表带没有连接上Unity等等),异步等待OnConnectResultEvent回调.</returns>
	public int Connect()
	{
		if(_instancePlayBand == null)
		{
			return 0;
		}
		// Always asks for the CheckBluetooth power mode and the 40 Hz rate; the result comes back
		// later through CallOnConnectResultEvent.
		return _instancePlayBand.Connect(this.deviceNo, PlayBandPowerMode.CheckBluetooth, "", PlayBandSensorRate.Height_40HZ);
	}
					

	/// <summary>
	///设置北极方向，固定为0度，并通过PlayBandData.angleRateX（该值为负数）偏转角度补正
	/// </summary>

	public void FixedNorth()
	{
		if(_instancePlayBand == null)
		{
			return ;
		}
		// Passes 0 as the north angle for this band; the backend's return value is discarded.
		_instancePlayBand.FixedNorth(0.0f,this.deviceNo);
	}
						
	/// <summary>
	/// 取得电池状态.
	/// </summary>
	/// <returns>返回结果.1为成功执行命令,0为失败(比如你没有初始化,表带没有连接上Unity等等),获取结果异步返回OnBatteryStatusEvent.</returns>		
	public int InquireBatteryStatus()
	{
		if(_instancePlayBand == null)
		{
			return 0;
		}
		return _instancePlayBand.InquireBatteryStatus(this.deviceNo);
	}



	/// <summary>
	/// 关闭彩光.
	/// </summary>
	/// <param name="ledColor">光颜色.发光蓝色无颜色.</param>
	/// <returns>返回结果.1为成功执行命令,0为失败(比如你没有初始化,表带没有连接上Unity等等).</returns>
	public int LEDOff( PlayBandLEDColor ledColor )
	{
		// These wrappers pass deviceNo so the backend addresses this band, and forward colour,
		// brightness and timing values unchanged, with no range checks here.
		if(_instancePlayBand == null)
		{
			return 0;
		}
		return _instancePlayBand.LEDOff(ledColor, this.deviceNo);
	}


	/// <summary>
	/// 点亮彩.
	/// </summary>
	/// <param name="ledColor">需要点亮的.</param>
	/// <param name="brightness">亮度.</param>
	/// <returns>返回结果.1为成功执行命令,0为失败(比如你没有初始化,表带没有连接上Unity等等).</returns>
	public int LEDOn( PlayBandLEDColor ledColor, int brightness )
	{
		if(_instancePlayBand == null)
		{
			return 0;
		}
		return _instancePlayBand.LEDOn(ledColor, brightness,this.deviceNo);
	}


	/// <summary>
	/// 闪烁.
	/// </summary>
	/// <param name="ledColor">光颜色.发光蓝色无颜色.</param>
	/// <returns>返回结果.1为成功执行命令,0为失败(比如你没有初始化,表带没有连接上Unity等等).</returns>
	public int LEDFlash( PlayBandLEDColor ledColor, int brightness, int onPeriod, int offPeriod )
	{
		if(_instancePlayBand == null)
		{
			return 0;
		}
		return _instancePlayBand.LEDFlash(ledColor, brightness, onPeriod, offPeriod,this.deviceNo);
	}

	/// <summary>
	/// 振一次.
	/// </summary>
	/// <param name="power">强度(1到100).</param>
	/// <param name="period">时间长短(10到300).</param>
	/// <returns>返回结果.1为成功执行命令,0为失败(比如你没有初始化,表带没有连接上Unity等等).</returns>
	public int VibrateOnce( int power, int period )
	{
		if(_instancePlayBand == null)
		{
			return 0;
		}
		return _instancePlayBand.VibrateOnce(power, period,this.deviceNo);
	}

	/// <summary>
	/// 振两次.
	/// </summary>
	/// <param name="power">强度(1到100).</param>
	/// <param name="onPeriod">振的时间(10到300).</param>
	/// <param name="offPeriod">两次间隔时间(10到300).</param>
	/// <returns>返回结果.1为成功执行命令,0为失败(比如你没有初始化,表带没有连接上Unity等等).</returns>
	public int VibrateTwice( int power, int onPeriod, int offPeriod )
	{
		if(_instancePlayBand == null)
		{
			return 0;
		}
		return _instancePlayBand.VibrateTwice(power, onPeriod, offPeriod, this.deviceNo);
	}

	//--------------------------------------
	// PRIVATE: Method
	//--------------------------------------
	private void UpdateSensorData( float deltaTime, PlayBandData data)
	{
		// Device 0's samples are also published through the static slot that getPlayBandData1
		// reads.
		if(deviceNo == 0)
		{
			_pBandDataDevice1 = data;
		}
		// Keeps the caller's object, so the angle edits below change it in place and the caller
		// sees adjusted angles.
		_pBandData = data;
		if(!_isUseOrignialAngle)
		{
			// Remaps to the body frame and folds values above 180, then adds the north offset to
			// x.
			_pBandData.EulerAngles = getFixedAngle(_pBandData.EulerAngles,180);
			_pBandData.EulerAngles.x += mFixedNorthAngleX;
		}
		else
		{
			// Raw angles keep the sensor layout, where y is the axis that getFixedAngle would turn
			// into x, so the offset goes on y.
			_pBandData.EulerAngles.y += mFixedNorthAngleX;
		}
		
		// Listeners see adjusted angles but not yet this sample's velocity, which
		// CalculateVelocity writes into data further down.
		if( OnIncomingDataEvent != null)
			OnIncomingDataEvent( _pBandData );


		// Finger and small-shake checks run only when one of their listeners exists.
		if(haveOtherTrigger())
		{
			float fCurrentForce = System.Math.Abs(Vector3.Distance(Vector3.zero, _pBandData.Acceleration));
			DecideFingerTriggerAcceleration(data, fCurrentForce, this._forceDirection, this._forceAngel);

			// The timers are incremented only below, so this check uses the lock time gathered up
			// to the previous sample.
			if(fCurrentForce >= this.mTriggerSmallShakePower
			   && this._dTriggerSmallShakeLockTime >= this.mTriggerSmallShakeLockTime
			   && OnSmallShakeTriggerEventV != null)
			{
				OnSmallShakeTriggerEventV(data);
				_dTriggerSmallShakeLockTime = 0;
			}
		}


		// Velocity is updated before the timers and detectors, so every detector uses this
		// sample's velocity.
		CalculateVelocity(deltaTime,_pBandData);

		// 重置相关变量
		_alreadyCalculateMomentum = false;			// 重置动量已经被计算过的标识
		_dTriggerWayLockTime += deltaTime;
		_dTriggerShakeLockTime += deltaTime;		// 累加摇动触发时限
		_dTriggerPeakLockTime += deltaTime;			// 累加峰值触发时限
		_dTriggerPeakZoneLockTime += deltaTime;		// 累加峰值采集时限
		_dTriggerPeakRetainTime += deltaTime;		// 累加峰值保持时限
		this._dTriggetRotateLockTime += deltaTime;	// 累加旋转检测时限
		this._dTriggerRotateIntervalLockTime += deltaTime;
		this._dTriggerSmallShakeLockTime += deltaTime;
		this._dTriggerFingerLockTime += deltaTime;
		
		// Both the swing and peak blocks use the momentum computed here; the flag prevents a
		// second calculation in the same sample.
		if(haveWayTriggerV())
		{
			// 该部分只计算一次
			if(!_alreadyCalculateMomentum)
			{
				// 计算动量
				CalculateMomentum();
				PushDataCache(_pBandData, _currentForce, _momentumDirection, _momentumAngle);

				// 设置为该帧动量已经被计算过
				_alreadyCalculateMomentum = true;   
			}

			// 四简单方方向检测
			DecideWayTriggerV(_pBandData, _currentForce, _momentumDirection, _momentumAngle);
			
		}
		if(havePeakTriggerV())
		{	
			if(!_alreadyCalculateMomentum)
			{
				// 计算动量
				CalculateMomentum();
				PushDataCache(_pBandData, _currentForce, _momentumDirection, _momentumAngle);
				
				// 设置为该帧动量已经被计算过
				_alreadyCalculateMomentum = true;   
			}
			// 峰值采集检测
			DecidePeakTriggerV(_pBandData, _currentForce, _momentumDirection, _momentumAngle);
		}

		// 暂时只支持XY平面的手势
		if(this._mapGesturesInputData.Count > 0 && OnGestureTriggerEvent != null)
		{
			// This timer runs only while gestures and a gesture listener exist.
			_dTriggerGestureLockTime += deltaTime;
			bool isMoving = System.Math.Abs(this._velocity.x) >= this.mTriggerGesturePower 
			|| System.Math.Abs(this._velocity.y) >= this.mTriggerGesturePower
			|| System.Math.Abs(this._velocity.z) >= this.mTriggerGesturePower;
			if(isMoving)
			{
				// Any movement restarts the stillness timer, so a comparison waits for unbroken
				// stillness.
				_dTriggerGestureCompareLockTime = 0;
				// Limits the capture rate: with a 0.05 s input lock and 0.025 s samples, every
				// second moving sample is captured.
				if(this._dTriggerGestureLockTime >= this.mTriggerGestureInputLockTime)
				{
					this._dTriggerGestureLockTime = 0;
					Vector3 vecTmp = new Vector3(this._velocity.x,this._velocity.y,this._velocity.z);
					this._vec3GestureCompareData.Add(vecTmp);
					// New input means the window is still open, so no event fires until the next
					// stillness timeout.
					this._isReadGestureCompare = false;
				}

				//有规律的输入，以一定频率输入数据
			}
			else
			{
				//判定时限到了，可以进去比对手势了
				this._dTriggerGestureCompareLockTime += deltaTime;
				// With a 0.3 s compare lock and 0.025 s samples, twelve still samples in a row
				// start the comparison.
				if(this._dTriggerGestureCompareLockTime >= this.mTriggerGestureCompareLockTime)
				{
					this._dTriggerGestureCompareLockTime = 0;
					this._isReadGestureCompare = true;
					CalculateGesture();

				}

			}

		}

		// Allows at most one rotate event per mTriggerRotateLockTime.
		if(this._dTriggetRotateLockTime >= mTriggerRotateLockTime)
		{
			this._dTriggetRotateLockTime = 0;
			this._isRotateTriggerReady = true;
		}
		// Rotate checks start only after mTriggerRotateIntervalTime has passed.
		if(this._dTriggerRotateIntervalLockTime >= mTriggerRotateIntervalTime)
		{
			DecideRotateTrigger(deltaTime);
		}

	}

	/// <summary>
	/// Decides the rotate trigger.
	/// </summary>
	/// <param name="dt">delta time.</param>
	private void DecideRotateTrigger(float dt)
	{
		// Without a rotate listener nothing runs, and the reference angle is not updated.
		if(this.OnRotateTriggerEvent == null || _pBandData == null)
		{
			return;
		}
		// The first call only stores a reference; an orientation of exactly zero is treated as no
		// reference.
		if(this._vec3CurrentRotateAngle == Vector3.zero )
		{
			this._vec3CurrentRotateAngle = this._pBandData.EulerAngles;
			return;
		}

		// With an angle of 30, z going from 10 to -25 (change -35) gives ZWay_Right, and a rise of
		// 30 or more gives ZWay_Left.
		if(_pBandData.EulerAngles.z - this._vec3CurrentRotateAngle.z <= -mTriggerRotateAngle)
		{
			this._rotateCurrentWay = PlayBandAngleWay.ZWay_Right;
		}
		else if(_pBandData.EulerAngles.z - this._vec3CurrentRotateAngle.z >= mTriggerRotateAngle)
		{
			this._rotateCurrentWay = PlayBandAngleWay.ZWay_Left;
		}
        // A turn found while not ready is discarded, not queued.
        if (_rotateCurrentWay != PlayBandAngleWay.ZWay_None && this._isRotateTriggerReady)
        {
            OnRotateTriggerEvent(this._rotateCurrentWay);
            _isRotateTriggerReady = false;
            _rotateCurrentWay = PlayBandAngleWay.ZWay_None;
        }
		else
		{
			_rotateCurrentWay = PlayBandAngleWay.ZWay_None;
		}
		// The reference moves on every check, so a slow turn whose change per check stays under
		// the angle never triggers.
		this._vec3CurrentRotateAngle = _pBandData.EulerAngles;
	}


	/// <summary>
	/// Pushs the data cache.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="currentForce">Current force.</param>
	/// <param name="forceDirection">Force direction.</param>
	/// <param name="forceAngel">Force angel.</param>
	private void PushDataCache(PlayBandData data,float currentForce,Vector2 forceDirection,float forceAngel)
	{
		// 临时判断
		this._pDataCacheStream[2].Update(this._pDataCacheStream[1]);
		// Shifting runs from the oldest slot to the newest; the other order would overwrite [1]
		// before it is copied into [2].
		this._pDataCacheStream[1].Update(this._pDataCacheStream[0]);
		this._pDataCacheStream[0].Update(data, currentForce, forceDirection, forceAngel);

	}
	/// <summary>
	/// Corrects the angle decide.
	/// </summary>
	/// <returns><c>true</c>, if angle decide was corrected, <c>false</c> otherwise.</returns>
	/// <param name="currentCache">Current cache.</param>
	/// <param name="prevCache">Previous cache.</param>
	private bool CorrectAngleDecide(PlayBandDataCache currentCache,PlayBandDataCache prevCache)
	{
		// When the cached direction x is positive, the y Euler angle must not have dropped since
		// prevCache; otherwise it must not have risen. Equal angles pass.
		if(currentCache.direction.x > 0)
		{
			if(currentCache.data.EulerAngles.y < prevCache.data.EulerAngles.y)
			{
				return false;
			}
		}
		else
		{
			if(currentCache.data.EulerAngles.y > prevCache.data.EulerAngles.y)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Only the finger and small-shake listeners need the acceleration-magnitude step.
	/// </summary>
	private bool haveOtherTrigger()
	{
		if(this.OnFingerTriggerEvent != null)
		{
			return true;
		}
		if(this.OnSmallShakeTriggerEventV != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sets the fingers the trigger mode.
	/// </summary>
	/// <param name="mode">Mode.</param>
	private void setTriggerFingerMode(PlayBandTriggerMode mode)
	{
		// Assigning the current mode returns early, so the finger lock time is not reset either.
		if(mode == this.mTriggerFingerTmpMode)
		{
			return;
		}
		this.mTriggerFingerTmpMode = mode;
		// Per mode: minimum and maximum crest, maximum non-zero samples per wave, and the zero
		// samples needed before a wave is judged. tAtWill accepts any wave, while tHard needs a
		// crest between 0.1 and 0.5 in at most five samples followed by seven zeros.
		switch(this.mTriggerFingerTmpMode)
		{
		case PlayBandTriggerMode.tAtWill:
			this.mTriggerFingerMinPower = 0;
			this.mTriggerFingerMaxPower = 100;//x,y,z速度加起来不会大于100
			this.mTriggerFingerMaxDataCount = 9999;
			this.mTriggerBeginFingerCount = 0;
			break;
		case PlayBandTriggerMode.tEasy:
			this.mTriggerFingerMinPower = 0;
			this.mTriggerFingerMaxPower = 1;
			this.mTriggerFingerMaxDataCount = 8;
			this.mTriggerBeginFingerCount = 3;
			break;
		case PlayBandTriggerMode.tNormal:
			this.mTriggerFingerMinPower = 0.05f;
			this.mTriggerFingerMaxPower = 0.75f;
			this.mTriggerFingerMaxDataCount = 6;
			this.mTriggerBeginFingerCount = 4;
			break;
		case PlayBandTriggerMode.tHard:
			this.mTriggerFingerMinPower = 0.1f;
			this.mTriggerFingerMaxPower = 0.5f;
			this.mTriggerFingerMaxDataCount = 5;
			this.mTriggerBeginFingerCount = 7;
			break;
		// Unknown modes, including tNone, switch to tEasy through a recursive call, which stores
		// tEasy as the mode.
		default:
			setTriggerFingerMode(PlayBandTriggerMode.tEasy);
			break;
		}

		// Every mode uses a 0.5 s lock between reported taps.
		this.mTriggerFingerLockTime = 0.5f;
	}

	/// <summary>
	/// Decides the acceleration finger trigger.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="currentForce">Current force.</param>
	/// <param name="momentumDirection">Momentum direction.</param>
	/// <param name="momentumAngle">Momentum angle.</param>
	private void DecideFingerTriggerAcceleration(PlayBandData data,float currentForce,Vector3 momentumDirection, float momentumAngle)
	{
		// During the lock the wave state is frozen, and samples are neither counted nor stored.
		if(this._dTriggerFingerLockTime < this.mTriggerFingerLockTime)
		{
			return;
		}
		// A wave starts at the first sample whose acceleration magnitude is not exactly zero.
		if(currentForce != 0 && !this.isWaveStartA) 
		{	
			this.isWaveStartA=true;
		}
		
		if(!this.isWaveStartA) 
		{	
			return;
		}
		
		// The wave is judged before the current sample is recorded. With tEasy (3 zeros), the
		// fourth zero after the wave sees three stored zeros and fires.
		if(this._listEmptyForce.Count >= this.mTriggerBeginFingerCount && this.lastFingerForce == 0 && currentForce == 0) 
		{
			this._listEmptyForce.Clear();
			// Worked example for tEasy: magnitudes 0.4, 0.6, 0.3 give three non-zero samples (at
			// most 8) and crest 0.6, which lies in [0, 1], so the tap fires.
			if(this.lastCrest != 0 
			   && dataCountOfFinger <= this.mTriggerFingerMaxDataCount 
			   && this.lastCrest <= this.mTriggerFingerMaxPower 
			   && this.lastCrest >= this.mTriggerFingerMinPower 
			   && this.OnFingerTriggerEvent != null)
			{
				this._dTriggerFingerLockTime = 0;
				this.OnFingerTriggerEvent(data);
			}
			// The wave is reset whether or not the tap fired.
			this.OnFingerTirrggerEndAcceleration();
		}
		
		// The crest is updated only when the magnitude does not fall, so it is the latest value
		// reached on a rise: 0.4, 0.6, 0.3, 0.5 ends with crest 0.5, not 0.6.
		if(currentForce >= lastFingerForce)
		{
			if(dataCountOfFinger > 0)
			{
				if(currentForce != 0) 
				{
					lastCrest = currentForce;
				}
			}
			else
			{
				// The first sample of a wave sets the crest even when it is zero.
				lastCrest = currentForce;
			}
		}	
		
		lastFingerForce = currentForce;
		// Zero samples extend the quiet run and any non-zero sample clears it, so only unbroken
		// zeros end a wave.
		if(lastFingerForce == 0) 
		{
			this._listEmptyForce.Add(lastFingerForce);
		}
		else
		{
			this._listEmptyForce.Clear();
		}
		
		if(currentForce != 0) 
			this.dataCountOfFinger++;
	}
	/// <summary>
	/// Clears crest, wave start, sample count and previous magnitude; the caller has already
	/// cleared the quiet run.
	/// </summary>
	private void OnFingerTirrggerEndAcceleration() 
	{
		Debug.Log ("Reset");
		lastCrest = 0f;
		isWaveStartA=false;
		
		dataCountOfFinger=0;
		lastFingerForce = 0f;
	}

	/// <summary>
	/// Calculates the velocity.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	/// <param name="data">精度内数据变化没有速度,不触发.</param>
	private void CalculateVelocity(float deltaTime,PlayBandData data)
	{
		// A second, smaller floor than mVelocityZero; it only matters when mVelocityZero is set
		// below it.
		float fixedValue = 0.0005f;

		
		// 修正速度
		Vector3 avgAccAfterDamping = (_lastAcceleration + data.Acceleration) * 0.5f;
		avgAccAfterDamping.x *= _accDamping.x;
		avgAccAfterDamping.y *= _accDamping.y;
		avgAccAfterDamping.z *= _accDamping.z;		
		// Averages the last and current acceleration and adds it to the previous velocity before
		// damping. For example, accelerations 0.2 and 0.4, dt 0.025, previous velocity 0.1 and
		// damping 0.9 give (0.1 + 0.3*0.025)*0.9 = 0.09675.
		_fixedVelocity.x = (_lastVelocity.x + avgAccAfterDamping.x * deltaTime) * mVelocityDamping;
		_fixedVelocity.y = (_lastVelocity.y + avgAccAfterDamping.y * deltaTime) * mVelocityDamping;
		_fixedVelocity.z = (_lastVelocity.z + avgAccAfterDamping.z * deltaTime) * mVelocityDamping;
		
		// 判断速度光标是否已经达到最小或者最大值
		if( _lastVelocity2.x > _lastVelocity3.x && _lastVelocity.x > _lastVelocity2.x && _fixedVelocity.x < _lastVelocity.x )
		{
			_state.x = (int)PlayBandVelocityCursor.dVCursorMax;   
			_accDamping.x = 0.5f;   // 达到上限后，这里加上阻尼
		}
		else if( _lastVelocity2.x < _lastVelocity3.x && _lastVelocity.x < _lastVelocity2.x && _fixedVelocity.x > _lastVelocity.x )
		{
			_state.x = (int)PlayBandVelocityCursor.dVCursorMin;
			_accDamping.x = 0.5f;   // 达到下限后，这里加上阻尼
		}
		else
		{
			_state.x = (int)PlayBandVelocityCursor.dVCursorNone;
		}
		if( _lastVelocity2.y > _lastVelocity3.y && _lastVelocity.y > _lastVelocity2.y && _fixedVelocity.y < _lastVelocity.y )
		{
			_state.y = (int)PlayBandVelocityCursor.dVCursorMax;   
			_accDamping.y = 0.5f;   // 达到上限后，这里加上阻尼
		}
		else if( _lastVelocity2.y < _lastVelocity3.y && _lastVelocity.y < _lastVelocity2.y && _fixedVelocity.y > _lastVelocity.y )
		{
			_state.y = (int)PlayBandVelocityCursor.dVCursorMin;
			_accDamping.y = 0.5f;   // 达到下限后，这里加上阻尼
		}
		else
		{
			_state.y = (int)PlayBandVelocityCursor.dVCursorNone;
		}
		if( _lastVelocity2.z > _lastVelocity3.z && _lastVelocity.z > _lastVelocity2.z && _fixedVelocity.z < _lastVelocity.z )
		{
			_state.z = (int)PlayBandVelocityCursor.dVCursorMax;   
			_accDamping.z = 0.5f;   // 达到上限后，这里加上阻尼
		}
		else if( _lastVelocity2.z < _lastVelocity3.z && _lastVelocity.z < _lastVelocity2.z &&  _fixedVelocity.z > _lastVelocity.z )
		{
			_state.z = (int)PlayBandVelocityCursor.dVCursorMin;
			_accDamping.z = 0.5f;   // 达到下限后，这里加上阻尼
		}
		else
		{
			_state.z = (int)PlayBandVelocityCursor.dVCursorNone;
		}
		
		// 当速度低于mVelocityZero时将其设为0
		_velocity.Set (_fixedVelocity.x, _fixedVelocity.y, _fixedVelocity.z);
		// Axes below the zero threshold are reported as 0, and their acceleration factor goes back
		// to 1.
		if (System.Math.Abs (_velocity.x) < mVelocityZero)
		{
			_velocity.x = 0; 
			_accDamping.x = 1.0f;
		}
		if (System.Math.Abs (_velocity.y) < mVelocityZero)
		{
			_velocity.y = 0;
			_accDamping.y = 1.0f;
		}
		if (System.Math.Abs (_velocity.z) < mVelocityZero)
		{
			_velocity.z = 0;
			_accDamping.z = 1.0f;
		}
		_velocity.x = (System.Math.Abs(_velocity.x) < fixedValue) ? (0) : (_velocity.x);
		_velocity.y = (System.Math.Abs(_velocity.y) < fixedValue) ? (0) : (_velocity.y);
		_velocity.z = (System.Math.Abs(_velocity.z) < fixedValue) ? (0) : (_velocity.z);
		
		// The history shifts from oldest to newest and stores the unclipped velocity, so a
		// reported 0 does not reset integration.
		_lastAcceleration.Set (data.Acceleration.x, data.Acceleration.y, data.Acceleration.z);
		_lastVelocity3.Set (_lastVelocity2.x,_lastVelocity2.y,_lastVelocity2.z);
		_lastVelocity2.Set (_lastVelocity.x,_lastVelocity.y,_lastVelocity.z);
		_lastVelocity.Set (_fixedVelocity.x,_fixedVelocity.y,_fixedVelocity.z);
		// Writes the reported velocity into the caller's sample, where later detectors and
		// listeners read it.
		data.Velocity.Set (_velocity.x, _velocity.y, _velocity.z);
	}

	/// <summary>
	/// Calculates the momentum.
	/// </summary>
	private void CalculateMomentum()
	{
		// 计算总的动量大小
		_momentumDirection[0] = _velocity.x;
		// Momentum is the reported velocity, so any axis cut to zero adds nothing to its
		// magnitude.
		_momentumDirection[1] = _velocity.y;
		_momentumDirection[2] = _velocity.z;
		_currentForce = Mathf.Abs(Vector3.Distance(Vector3.zero,_momentumDirection));
		// Vector2.Angle is unsigned, 0 to 180 from +Y, so left and right swings at the same tilt
		// get the same angle, and the decide methods take the side from x. For example, (0.05,
		// 0.05) gives 45.
		_momentumAngle = Vector2.Angle(Vector2.up, (Vector2)_momentumDirection)%360.0f;
		if (_momentumAngle > 180.0f)
		{
			_momentumAngle = 360.0f - _momentumAngle;
		}
	}


	/// <summary>
	/// Haves the way trigger v.
	/// </summary>
	/// <returns><c>true</c>, if way trigger v was haved, <c>false</c> otherwise.</returns>
	private bool haveWayTriggerV()
	{
		// The shake listener counts too, because shake detection runs inside DecideWayTriggerV.
		if(On4WayTriggerEventV != null)
		{
			return true;
		}
		if(On8WayTriggerEventV != null)
		{
			return true;
		}
		if(OnYWayTriggerEventV != null)
		{
			return true;
		}
		if(OnXWayTriggerEventV != null)
		{
			return true;
		}
		if(OnZWayTriggerEventV != null)
		{
			return true;
		}
		if(OnXYAngleTriggerEventV != null)
		{
			return true;
		}
		if(OnShakeTriggerEventV != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Haves the peak trigger v.
	/// </summary>
	/// <returns><c>true</c>, if peak trigger v was haved, <c>false</c> otherwise.</returns>
	private bool havePeakTriggerV()
	{
		if(On4WayPeakEventV != null)
		{
			return true;
		}
		if(On8WayPeakEventV != null)
		{
			return true;
		}
		if(OnYWayPeakEventV != null)
		{
			return true;
		}
		if(OnXWayPeakEventV != null)
		{
			return true;
		}
		if(OnZWayPeakEventV != null)
		{
			return true;
		}
		if(OnXYAnglePeakEventV != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Decides the x way v start.
	/// </summary>
	/// <returns>The x way v start.</returns>
	/// <param name="momentumDirection">Momentum direction.</param>
	private PlayBandDirection DecideXWayV(Vector3 momentumDirection)
	{
		// The first choice comes from the current momentum; getFixedDirection then replaces it
		// with the x sign of the largest vector since reset, and a zero vector there gives Right.
		PlayBandDirection ret = (momentumDirection.x >= 0.0f) ? PlayBandDirection.Right : PlayBandDirection.Left;
		return getFixedDirection(ret,this._dTriggerWayCurMaxPower);
	}

	/// <summary>
	/// Decides the Y way v.
	/// </summary>
	/// <returns>The Y way v.</returns>
	/// <param name="momentumDirection">Momentum direction.</param>
	private PlayBandDirection DecideYWayV(Vector3 momentumDirection)
	{
		PlayBandDirection ret = (momentumDirection.y >= 0.0f) ? PlayBandDirection.Up : PlayBandDirection.Down;
		return getFixedDirection(ret,this._dTriggerWayCurMaxPower);
	}

	/// <summary>
	/// Decides the Z way v.
	/// </summary>
	/// <returns>The Z way v.</returns>
	/// <param name="momentumDirection">Momentum direction.</param>
	private PlayBandDirection DecideZWayV(Vector3 momentumDirection)
	{
		// getFixedDirection leaves Forward and Back unchanged, so z uses only the current momentum
		// sign.
		PlayBandDirection ret = (momentumDirection.z >= 0.0f) ? PlayBandDirection.Forward : PlayBandDirection.Back;
		return getFixedDirection(ret,this._dTriggerWayCurMaxPower);
	}

	/// <summary>
	/// Decide4s the way v start.
	/// </summary>
	/// <returns>The way v start.</returns>
	/// <param name="momentumAngle">Momentum angle.</param>
	/// <param name="momentumDirection">Momentum direction.</param>
	private PlayBandDirection Decide4WayV(float momentumAngle, Vector3 momentumDirection)
	{
		// Sectors: 45 or less is Up, more than 45 up to 135 is a side, more than 135 is Down. At
		// 60 degrees with negative x the result is Left, before the max-vector sign correction.
		PlayBandDirection ret = PlayBandDirection.Up;
		if(momentumAngle <= 45.0f)
		{
			ret = PlayBandDirection.Up;
		}
		else if(momentumAngle > 45.0f && momentumAngle <= (180f - 45.0f))
		{
			ret = (momentumDirection.x >= 0.0f) ? PlayBandDirection.Right : PlayBandDirection.Left;
		}
		else if(momentumAngle > (180f - 45.0f))
		{
			ret = PlayBandDirection.Down;
		}
		return getFixedDirection(ret,this._dTriggerWayCurMaxPower);
	}

	/// <summary>
	/// Decide8s the way v.
	/// </summary>
	/// <returns>The way v.</returns>
	/// <param name="momentumAngle">Momentum angle.</param>
	/// <param name="momentumDirection">Momentum direction.</param>
	private PlayBandDirection Decide8WayV(float momentumAngle, Vector3 momentumDirection)
	{
		// 22.5-degree sectors, e.g. 100 degrees with positive x gives Right; getFixedDirection
		// does not change the diagonal results.
		PlayBandDirection ret = PlayBandDirection.Up;
		if(momentumAngle <= 22.5f)
		{
			ret = PlayBandDirection.Up;
		}
		else if(momentumAngle > 22.5f && momentumAngle <= 67.5f)
		{
			ret = (momentumDirection.x >= 0.0f) ? PlayBandDirection.RightUp : PlayBandDirection.LeftUp;
		}
		else if(momentumAngle > 67.5f && momentumAngle <= 112.5f)
		{
			ret = (momentumDirection.x >= 0.0f) ? PlayBandDirection.Right : PlayBandDirection.Left;
		}
		else if(momentumAngle > 112.5f && momentumAngle <= 157.5f)
		{
			ret = (momentumDirection.x >= 0.0f) ? PlayBandDirection.RightDown : PlayBandDirection.LeftDown;
		}
		else if(momentumAngle > 157.5f)
		{
			ret = PlayBandDirection.Down;
		}
		return getFixedDirection(ret,this._dTriggerWayCurMaxPower);
	}

	/// <summary>
	/// Calculates the force x y.
	/// </summary>
	private void CalculateForceXY()
	{
		// 计算总的动量大小
		_forceDirection.x = _pBandData.Acceleration.x;
		// Writes the XY acceleration magnitude into _currentForce and its unsigned angle from +Y
		// into _forceAngel.
		_forceDirection.y = _pBandData.Acceleration.y;
		_currentForce = Mathf.Abs(Vector2.Distance(Vector2.zero, _forceDirection));
		_forceAngel = Vector2.Angle(Vector2.up, _forceDirection) % 360.0f;
		if (_forceAngel > 180.0f)
		{
			_forceAngel = 360.0f - _forceAngel;
		}
	}

	/// <summary>
	/// Gets the fixed direction.
	/// </summary>
	/// <returns>The fixed direction.</returns>
	/// <param name="dir">Dir.</param>
	/// <param name="momentumTotal">Momentum total.</param>
	private PlayBandDirection getFixedDirection(PlayBandDirection dir,Vector3 momentumTotal)
	{
		// Up/Down and Left/Right are replaced by the signs of momentumTotal, and a zero vector
		// gives Up or Right; all other directions pass through.
		switch(dir)
		{
		case PlayBandDirection.Up:
		case PlayBandDirection.Down:
			if(momentumTotal.y < 0)
				dir = PlayBandDirection.Down;
			else
				dir = PlayBandDirection.Up;
			break;
		case PlayBandDirection.Left:
		case PlayBandDirection.Right:
			if(momentumTotal.x < 0)
				dir = PlayBandDirection.Left;
			else
				dir = PlayBandDirection.Right;
			break;
		}
		return dir;
	}

	/// <summary>
	/// Decides the v.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="currentMomentum">Current momentum.</param>
	/// <param name="momentumDirection">Momentum direction.</param>
	/// <param name="momentumAngle">Momentum angle.</param>
	private void DecideWayTriggerV(PlayBandData data, float currentMomentum, Vector3 momentumDirection, float momentumAngle)
	{
		// Compares the newest cache slot with the oldest; a failed check skips both the swing and
		// the shake handling for this sample.
		if(this.mExactAngleMode )
		{
			if(!CorrectAngleDecide(this._pDataCacheStream[0],this._pDataCacheStream[2]))
				return;
		}

		// Default window: 0.075 ± 20% gives start 0.06 and end 0.09.
		float start = mTriggerWayPowerV - mTriggerWayPowerV*mTriggerWayStudyPowerRate;
		float end = mTriggerWayPowerV + mTriggerWayPowerV*mTriggerWayStudyPowerRate;

		// Arming uses the lower bound start, not the threshold itself.
		bool canTrigger = (currentMomentum > start);

		// Averaging and the largest vector are gathered only outside the lock and above the zero
		// threshold.
		if((currentMomentum > mVelocityZero) && (_dTriggerWayLockTime >= mTriggerWayLockTime))
		{
			_dTriggerWayAverageVelocity += momentumDirection;
			_dTriggerWayAverageCount++;
			//修改可触发数据达到最近状态的力量峰值的流程
			if(Vector3.Distance(_dTriggerWayCurMaxPower,Vector3.zero) < Vector3.Distance(momentumDirection,Vector3.zero))
			{
				// Keeps the largest momentum vector since reset; the direction sign corrections
				// read it.
				_dTriggerWayCurMaxPower = momentumDirection;
			}

		}

		if(canTrigger)
		{
			// A strong sample during the lock does not arm the trigger.
			if(_dTriggerWayLockTime >= mTriggerWayLockTime)
			{
				this._dTriggerWayCanNotify = true;
			}
		}
		else if(currentMomentum <= mVelocityZero && !this._dTriggerWayCanNotify)
		{
			// Momentum back at rest discards the collected average and largest vector, unless an
			// armed swing still has to be released with them.
			_dTriggerWayAverageVelocity = Vector3.zero;
			_dTriggerWayCurMaxPower = Vector3.zero;
			_dTriggerWayAverageCount = 0;
		}

		// Release happens on the first sample whose momentum is below the previous one, so swings
		// are reported one sample after their peak.
		if((this._dTriggerWayCanNotify) && (currentMomentum < _dTriggerWayPrevPower2))
		{
			// The first release records the base threshold, which bounds all later adjustments.
			if(_dTriggerWayOldPower == 0)
			{
				_dTriggerWayOldPower = mTriggerWayPowerV;
			}

			// The mean momentum magnitude over the collected samples, clamped to [start, end].
			float curMax = Vector3.Distance(_dTriggerWayAverageVelocity/_dTriggerWayAverageCount,Vector3.zero);
			curMax = (curMax < start) ? (start) : (curMax);
			curMax = (curMax > end) ? (end) : (curMax);
			float offsetValue = 0;
			// Worked example: threshold 0.075, rate 0.2, bias 0, mean 0.1. The mean clamps to
			// 0.09, the offset is 0.015*0.2 = 0.003, and the new threshold is 0.078.
			if(curMax - mTriggerWayPowerV > 0)
			{
				offsetValue = (curMax - mTriggerWayPowerV)*mTriggerWayStudyPowerRate*(1-_dTriggerWayReduceStudyRate);
			}
			else
			{
				offsetValue = (curMax - mTriggerWayPowerV)*mTriggerWayStudyPowerRate*(1+_dTriggerWayReduceStudyRate);
			}

			float valueDiff = _dTriggerWayOldPower*mTriggerWayStudyPowerRate;
			mTriggerWayPowerV += offsetValue;

			// Continuing the example: valueDiff = 0.075*0.2 = 0.015, so the bias rises by
			// 0.003/0.015 = 0.2. Later raises are then scaled by 0.8 and cuts by 1.2.
			_dTriggerWayReduceStudyRate += offsetValue/valueDiff;

			if(_dTriggerWayReduceStudyRate < -1.0f)
			{
				_dTriggerWayReduceStudyRate = -1.0f;
			}
			if(_dTriggerWayReduceStudyRate > 1.0f)
			{
				_dTriggerWayReduceStudyRate = 1.0f;
			}

			// Keeps the threshold within the base ±valueDiff, 0.06 to 0.09 for a base of 0.075.
			if(mTriggerWayPowerV < _dTriggerWayOldPower - valueDiff)
			{
				mTriggerWayPowerV = _dTriggerWayOldPower - valueDiff;
			}
			if(mTriggerWayPowerV > _dTriggerWayOldPower + valueDiff)
			{
				mTriggerWayPowerV = _dTriggerWayOldPower + valueDiff;
			}

			// All swing listeners get the same sample; the axis events compare against the
			// threshold just adjusted (0.078*0.67 ≈ 0.052 in the example).
			if(On4WayTriggerEventV != null)
			{
				On4WayTriggerEventV(Decide4WayV(momentumAngle,momentumDirection),data);
			}
			if(On8WayTriggerEventV != null)
			{
				On8WayTriggerEventV(Decide8WayV(momentumAngle,momentumDirection),data);
			}
			if(OnYWayTriggerEventV != null &&
			   Mathf.Abs(momentumDirection.y) > mTriggerWayPowerV * 0.67f)
			{
				OnYWayTriggerEventV(DecideYWayV(momentumDirection),data);
			}
			if(OnXWayTriggerEventV != null &&
			   Mathf.Abs(momentumDirection.x) > mTriggerWayPowerV * 0.67f)
			{
				OnXWayTriggerEventV(DecideXWayV(momentumDirection),data);
			}
			if(OnZWayTriggerEventV != null &&
			   Mathf.Abs(momentumDirection.z) > mTriggerWayPowerV * 0.67f)
			{
				OnZWayTriggerEventV(DecideZWayV(momentumDirection),data);
			}
			if(OnXYAngleTriggerEventV != null)
			{
				OnXYAngleTriggerEventV(momentumAngle, momentumDirection,data);
			}

			// Resetting the lock timer here starts the lock; the early unlock may shorten it.
			this._dTriggerWayCanNotify = false;
			this._dTriggerWayLockTime = 0;
			this._dTriggerWayAverageCount = 0;
			this._dTriggerWayAverageVelocity = Vector3.zero;
			this._dTriggerWayCurMaxPower = Vector3.zero;
		}

		// Stored on every sample so that the next sample can detect the fall.
		this._dTriggerWayPrevPower2 = currentMomentum;

		// Shake trigger handle:
		if(currentMomentum > mTriggerShakePower && _dTriggerShakeLockTime >= mTriggerShakeLockTime && OnShakeTriggerEventV != null)
		{
			// shake
			if( DecideShakeV( this.Decide4WayV(momentumAngle, momentumDirection), this.Decide8WayV(momentumAngle, momentumDirection), this.DecideZWayV(momentumDirection) ) )
			{		
				// Only a confirmed reversal resets the shake lock. A first swing only records its
				// directions in DecideShakeV for the next one to match.
				_dTriggerShakeLockTime = 0;
				OnShakeTriggerEventV( data );
			}
		}


	}

	/// <summary>
	/// Decides the way trigger auto fast lock time.
	/// </summary>
	/// <param name="currentPower">Current power.</param>
	private void DecideWayTriggerAutoFastLockTime(float currentPower)
	{
		//No limit,skip this step.
		if(this._dTriggerWayLockTime >= this.mTriggerWayLockTime 
		   || this._dTriggerWayWaitNextAutoLockTime 
		   || this.mTriggerWayAutoFastLockTimePowerCount <= 0)//禁用时不进行运算
		{
			// Outside the lock, while an unlock is pending or when disabled, the phase resets, so
			// the pattern must happen within one lock period.
			this._dTriggerWayPowerStep = 0;
			return;
		}

		// Pattern: fall, rise, fall, each held for mTriggerWayAutoFastLockTimePowerCount samples.
		// With count 1 and powers 0.08, 0.06, 0.07, 0.05: 0.08 gives phase 1, 0.06 gives phase 2,
		// 0.07 is ignored and 0.05 schedules the unlock.
		if(this._dTriggerWayPowerStep == 1 )
		{
			//增力量
			if(currentPower >= this._dTriggerWayPrevPower1)
			{
				++this._dTriggerWayZeroPowerCount;
				this._dTriggerWayPrevPower1 = currentPower;
				__DecideWayTriggerAutoFastLockTimeStepEnd();
			}
			else
			{
				__DecideWayTriggerAutoFastLockTimeResetWayPowerStep();
			}
		}
		else
		{
			//减力量
			if (currentPower <= this._dTriggerWayPrevPower1)
			{
				++this._dTriggerWayZeroPowerCount;
				this._dTriggerWayPrevPower1 = currentPower;
				if(__DecideWayTriggerAutoFastLockTimeStepEnd())
				{
					if(this._dTriggerWayPowerStep >= 3)
					{
						this._dTriggerWayPowerStep = 0;
						this._dTriggerWayWaitNextAutoLockTime = true;
						// The unlock lands at least 0.1 s after the swing: with 0.04 s already
						// passed, the wait is 0.06 s.
						float waittingTime = 0.1f - _dTriggerWayLockTime;
						if(waittingTime < 0)
						{
							waittingTime = 0;
						}
						// Without a band instance nothing is scheduled and the pending flag clears
						// at once, so the lock runs its full length.
						if(this._instancePlayBand)
						{
							// The callback sets the lock timer to full and clears the largest
							// vector, so the next swing can arm at once with fresh direction data.
							PlayBandInvoke.Invoke(this._instancePlayBand,()=>{
								_dTriggerWayLockTime = mTriggerWayLockTime;
								_dTriggerWayCurMaxPower = Vector3.zero;
								this._dTriggerWayWaitNextAutoLockTime = false;
							},waittingTime);
						}
						else
						{
							this._dTriggerWayWaitNextAutoLockTime = false;
						}
					}
				}

			}
			else
			{
				if(_dTriggerWayPowerStep == 0)
				{
					__DecideWayTriggerAutoFastLockTimeResetWayPowerStep();
					this._dTriggerWayPowerStep = 0;
				}

			}
		}

	}

	/// <summary>
	/// Advances the phase once enough matching samples have been counted, and returns true only
	/// when it did.
	/// </summary>
	private bool __DecideWayTriggerAutoFastLockTimeStepEnd()
	{
		int nZeroPowerCount = this.mTriggerWayAutoFastLockTimePowerCount;
		if(_dTriggerWayZeroPowerCount >= nZeroPowerCount)
		{
			_dTriggerWayPowerStep++;
			__DecideWayTriggerAutoFastLockTimeResetWayPowerStep();

			_dTriggerWayZeroPowerCount = 0;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Entering the rise phase sets the previous power to 0, so its first sample always counts as
	/// rising; the sample count starts over in every case.
	/// </summary>
	private void __DecideWayTriggerAutoFastLockTimeResetWayPowerStep()
	{
		_dTriggerWayPrevPower1 = (this._dTriggerWayPowerStep == 1)?(0):(this._dTriggerWayPrevPower1);
		this._dTriggerWayZeroPowerCount = 0;
	}

	//--------------------------------------
	// Gesture Method
	//--------------------------------------

	/// <summary>
	/// Compares the gesture.
	/// </summary>
	/// <returns>返回匹配率(0 - 1.0).</returns>
	/// <param name="vec3GestureCompareData">Vec3 gesture compare data.</param>
	/// <param name="inputData">Input data.</param>
	/// <param name="beginIndex">Begin index 数据下标，从0开始.</param>
	/// <param name="endIndex">End index 数据下标，从0开始.</param>
	/// <param name="endCompareIndex">End compare index,为-1时进行扫描整个序列，若大于0祖最多匹配到该下标的数据.</param>
	private float _compareGesture(List<Vector3> vec3GestureCompareData,GestureInputData inputData,int beginIndex,int endIndex,int endCompareIndex)
	{
		// Returns -1 for a bad index range or when screening keeps nothing. Otherwise it returns
		// matched recorded directions divided by all recorded directions, so a begin=end=0 check
		// on a 4-direction gesture gives at most 0.25.
		int nCountCompare = vec3GestureCompareData.Count;
		int nCompareSuccEndIndex = 0;
		if(beginIndex > endIndex)
		{
			return -1;
		}
		if(inputData.vecDirection.Count <= endIndex)
		{
			pblog(string.Format("source gesture data is less than endIndex={0}",endIndex));
			return (-1);
		}
		GestureInputData outData = new GestureInputData();
		// nCountCompare becomes the last valid index of the live samples.
		nCountCompare = System.Math.Min(vec3GestureCompareData.Count - 1,nCountCompare);

		//错误下标检查
		if(beginIndex > nCountCompare)
		{
			pblog("compre gesture index is erorr!");
			return (-1);
		}
		// Live samples are screened with the recorded gesture's own flag, so both sides are
		// reduced the same way.
		screeninngGestureData(vec3GestureCompareData,beginIndex,nCountCompare,out outData,inputData.isIgnorNagetive);
		if(outData.vecDirection.Count == 0)
		{
			pblog("not screeing any gesture data");
			return (-1);
		}
		for(int i = beginIndex;i <= endIndex;++i)
		{
			GestureInputData.DData dataSrc = inputData.vecDirection[i];
			// With the flag set, matching ignores order: each recorded direction consumes any
			// remaining live direction within tolerance. An endCompareIndex of 0 checks only the
			// first live direction.
			if(inputData.isIgnorNagetive)
			{
				int nCountC = outData.vecDirection.Count;
				for(int j = 0;j < nCountC;++j)
				{
					GestureInputData.DData dataC = outData.vecDirection[j];
					if(calculateLineOverlap(dataSrc.direction,dataC.direction,this._fGestureFixedAngle))
					{
						++nCompareSuccEndIndex;
						outData.vecDirection.Remove(dataC);
						++j;
						break;
					}
					if(endCompareIndex >= 0)
					{
						if(j >= endCompareIndex)
						{
							break;
						}
					}

				}
			}
			else
			{
				//严格检查是否为正弦值运动
				if(outData.vecDirection.Count == 0)
				{
					break;
				}
				// Without the flag, live directions must match the recorded ones in order from the
				// front, and the first mismatch ends the scan.
				GestureInputData.DData dataC = outData.vecDirection[0];
				if(calculateLineOverlap(dataSrc.direction,dataC.direction,this._fGestureFixedAngle))
				{
					++nCompareSuccEndIndex;
					outData.vecDirection.Remove(dataC);
				}
				else
				{
					break;
				}
			}
		}
		return (Mathf.Clamp((float)nCompareSuccEndIndex/(float)inputData.vecDirection.Count,0.0f,1.0f));
	}


	/// <summary>
	/// Calculates the gesture.
	/// </summary>
	private void CalculateGesture()
	{
		// Nothing was captured during the movement, so there is nothing to compare.
		if(this._vec3GestureCompareData.Count == 0)
		{
			return ;
		}
		foreach (KeyValuePair<string, GestureInputData> pair in _mapGesturesInputData)
		{
			if(pair.Value.vecDirection.Count < 1)
			{
				pblog(string.Format("compare gesture data count max greater than CompareInAdvanceCount={0}",1));
				break;
			}
			//检测开始下标
			float fBCR = _compareGesture(_vec3GestureCompareData,pair.Value,0,0,0);
			if(fBCR > 0)
			{
				float fACR = _compareGesture(_vec3GestureCompareData,pair.Value,0,pair.Value.vecDirection.Count - 1,-1);
				// The caller sets _isReadGestureCompare before calling, so any gesture whose rate
				// reaches the threshold fires, and one window can fire several gestures.
				if(fACR >= mTriggerGestureAccurateRate && this._isReadGestureCompare)
				{
					PlayBandGestureData gestureData = new PlayBandGestureData();
					gestureData.strName = pair.Key;
					gestureData.accuracyRate = fACR;

					pblog(string.Format("gesture OK！！！！ rate = {0}({1}, {2})", fACR, fBCR, fACR));
					OnGestureTriggerEvent(gestureData);
					this._isReadGestureCompare = true;
				}
			}
			else if(fBCR == 0)
			{
				//首相量不匹配，寻找下一匹配
				this._isReadGestureCompare = true;
			}
		}
		//如果匹配过则清理
		if(this._isReadGestureCompare && this._vec3GestureCompareData.Count > 0)
		{
			// The window is discarded after comparison, so the next movement starts with an empty
			// capture.
			this._vec3GestureCompareData.Clear();
			pblog("_vec3GestureCompareData.clear()--------");
		}

	}
	/// <summary>
	/// In exact angle mode, compares cache slots [1] and [2], one step older than the swing
	/// detector's pair.
	/// </summary>
	private void OnPeakV(Vector3 momentumDirection, float momentumAngle)
	{
		if(this.mExactAngleMode )
		{
			if(!CorrectAngleDecide(this._pDataCacheStream[1],this._pDataCacheStream[2]))
				return;
		}

		if(On4WayPeakEventV != null)
		{
			On4WayPeakEventV(Decide4WayV(momentumAngle,momentumDirection), _dataStreamV);
		}
		if(On8WayPeakEventV != null)
		{
			On8WayPeakEventV(Decide8WayV(momentumAngle,momentumDirection), _dataStreamV);
		}
		if(OnYWayPeakEventV != null)
		{
			OnYWayPeakEventV(DecideYWayV(momentumDirection), _dataStreamV);
		}
		if(OnXWayPeakEventV != null)
		{
			OnXWayPeakEventV(DecideXWayV(momentumDirection), _dataStreamV);
		}
		if(OnZWayPeakEventV != null)
		{
			OnZWayPeakEventV(DecideZWayV(momentumDirection), _dataStreamV);
		}
		if(OnXYAnglePeakEventV != null)
		{
			OnXYAnglePeakEventV(momentumAngle, momentumDirection, _dataStreamV);
		}
	}

	/// <summary>
	/// Raises the peak end v event.
	/// </summary>
	private void OnPeakEndV()
	{
		// 清除峰值集合数据，并重置相关变量
		_dataStreamV.Clear();
		// Resets all three peak timers, so the next peak must wait the full peak lock again.
		_lastMomentum = 0;					
		_dTriggerPeakRetainTime = 0;
		_dTriggerPeakLockTime = 0;			// 重置峰值触发标识
		_dTriggerPeakZoneLockTime = 0;		// 重置峰值采集标识
	}

	/// <summary>
	/// Decides the peak trigger v.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="currentMomentum">Current momentum.</param>
	/// <param name="momentumDirection">Momentum direction.</param>
	/// <param name="momentumAngle">Momentum angle.</param>
	private void DecidePeakTriggerV(PlayBandData data, float currentMomentum, Vector3 momentumDirection, float momentumAngle)
	{
		// 如果超时，则清除已采集的峰值数据
		if(_dTriggerPeakRetainTime >= mTriggerPeakRetainTime && _dataStreamV.Count > 0)
		{
			// Collected samples are discarded when no in-zone sample arrived for
			// mTriggerPeakRetainTime.
			OnPeakEndV();
		}

		// 如果动量值未进入采集区间，则返回
		if(currentMomentum < mTriggerMinPeakZoneV || 
		   currentMomentum > mTriggerMaxPeakZoneV || 
		   _dTriggerPeakLockTime < mTriggerPeakLockTime)
			return;

		// 重置峰值保持标识
		_dTriggerPeakRetainTime = 0;

		// 当动量发生减小时，即意味着达到峰值点，于是触发峰值事件
		if(currentMomentum < _lastMomentum)
		{
			// 触发当前峰值事件
			_dTriggerPeakLockTime = 0;
			// Fires on the first in-zone momentum below the last stored one. With zone 0.075 to
			// 0.1, stored 0.08 and 0.09 followed by 0.085 fires with two samples. Comparison is
			// against the last stored sample, not the last seen.
			OnPeakV(momentumDirection, momentumAngle);

			// 清空属性数据，重置相关变量以期等待下一次峰值
			OnPeakEndV();
		}
		else
		{
			// 当达到数据采集时限后，存储本帧动量数据并记录峰值，以供峰值触发时发送事件参数
			if(_dTriggerPeakZoneLockTime >= mTriggerPeakZoneLockTime)
			{
				// 重置峰值触发采集标识
				_dTriggerPeakZoneLockTime = 0;
				
				// 记录峰值
				_lastMomentum = currentMomentum;
				
				// 存储数据
				PlayBandData tmpData = new PlayBandData(data);
				// Stores a copy made with the PlayBandData copy constructor, because
				// UpdateSensorData edits the incoming object in place.
				_dataStreamV.Add(tmpData);
			}
		}
	}

	/// <summary>
	/// Debuging
	/// </summary>
	/// <param name="msg">Message.</param>
	private void pblog(string msg)
	{
	}
	/// <summary>
	/// 从字符串中截取到指定标记为止的内容。
	/// </summary>
	/// <param name="strDatas">源字符串</param>
	/// <param name="beginIndex">开始位置</param>
	/// <param name="flag">解析するキーワード</param>
	/// <param name="maxParseSize">最大解析サイズ</param>
	/// <param name="autoOffset">是否同时移动开始位置</param>
	/// <returns>flag之前的字符串</returns>
	private string parseUtilsFlag(string strDatas,ref int beginIndex,string flag, int maxParseSize,bool autoOffset)
	{
		// Collects characters from beginIndex until the flag, the end of the string, or the
		// absolute index maxParseSize. With autoOffset, beginIndex moves past the text and the
		// flag: "x=1.5 y=" with flag " " returns "x=1.5" and moves 6. Without it, this is a peek.
		string strRet = "";
		int index = beginIndex;
		for(int i = index;i < maxParseSize;++i)
		{
			bool isCheckFlag = true;
			if(index >= strDatas.Length)
			{
				break;
			}
			for(int j = 0;j < flag.Length;++j)
			{
				if(index + j >= strDatas.Length || strDatas[index + j] != flag[j])
				{
					isCheckFlag = false;
					break;
				}
			}
			
			if(isCheckFlag)
			{
				//匹配头,解析终止
				if(!autoOffset)
				{
					break;
				}
				else
				{
					beginIndex += flag.Length;
					break;
				}
			}
			
			char cDataCur = strDatas[index];
			strRet += cDataCur.ToString();
			
			++index;
			if(autoOffset)
			{
				beginIndex += 1;
			}
		}
		return strRet;
	}
	/// <summary>
	/// Reads up to the flag, skips the flag, and drops the two-character label such as "x=".
	/// Malformed text makes Substring or float.Parse throw, and the loader does not catch it.
	/// </summary>
	private bool getDataFromFile(string strDatas,ref int index,out float xyz,string msg,string flag)
	{
		string strTmpCoord = parseUtilsFlag(strDatas,ref index,flag,strDatas.Length,true);
		strTmpCoord = strTmpCoord.Substring(2,strTmpCoord.Length - 2);
		xyz = float.Parse(strTmpCoord);
		return true;
	}
	/// <summary>
	/// Decides the shake v.
	/// </summary>
	/// <returns><c>true</c>, if shake v was decidesed, <c>false</c> otherwise.</returns>
	/// <param name="_4Way">4 way.</param>
	/// <param name="_8Way">8 way.</param>
	/// <param name="_zWay">Z way.</param>
	private bool DecideShakeV(PlayBandDirection _4Way,PlayBandDirection _8Way,PlayBandDirection _zWay)
	{
		// Uses wall-clock DateTime.Now, not deltaTime. A candidate counts as a shake when the
		// previous one is within the interval and opposite in the 4-way, 8-way diagonal or z
		// direction: Up, then Down 300 ms later with 0.5 s, returns true.
		bool bRet = false;
		DateTime dCur = System.DateTime.Now;
		if(_lastShakeDataV.time.AddMilliseconds(mTriggerShakeIntervalTime * 1000) >= dCur)
		{
			if(_lastShakeDataV.direction4Way == PlayBandDirection.Up && _4Way == PlayBandDirection.Down
			   || _lastShakeDataV.direction4Way == PlayBandDirection.Down && _4Way == PlayBandDirection.Up)
			{
				bRet = true;
			}
			else if(_lastShakeDataV.direction4Way == PlayBandDirection.Left && _4Way == PlayBandDirection.Right
			        || _lastShakeDataV.direction4Way == PlayBandDirection.Right && _4Way == PlayBandDirection.Left)
			{
				bRet = true;
			}
			if(_lastShakeDataV.direction8Way == PlayBandDirection.LeftUp && _8Way == PlayBandDirection.RightDown
			   || _lastShakeDataV.direction8Way == PlayBandDirection.RightDown && _8Way == PlayBandDirection.LeftUp)
			{
				bRet = true;
			}
			else if(_lastShakeDataV.direction8Way == PlayBandDirection.RightUp && _8Way == PlayBandDirection.LeftDown
			        || _lastShakeDataV.direction8Way == PlayBandDirection.LeftDown && _8Way == PlayBandDirection.RightUp)
			{
				bRet = true;
			}

			if(_lastShakeDataV.directionZWay == PlayBandDirection.Forward && _zWay == PlayBandDirection.Back
			   || _lastShakeDataV.directionZWay == PlayBandDirection.Back && _zWay == PlayBandDirection.Forward)
			{
				bRet = true;
			}
		}
		
		// Every candidate is recorded, whether or not it matched, so it can pair with the next
		// one.
		_lastShakeDataV.time = dCur;
		_lastShakeDataV.direction4Way = _4Way;
		_lastShakeDataV.direction8Way = _8Way;
		_lastShakeDataV.directionZWay = _zWay;
		return bRet;
	}
	private bool containRange(float value,float min,float max)
	{
		return ((value >= min) && (value <= max));
	}
	/// <summary>
	/// Drops z and compares the XY parts. Vector3.Angle is 0 to 180, so only the upper bound
	/// matters: (1, 0, 5) against (1, 1, 0) is 45 degrees, which counts as the same direction with
	/// a tolerance of 50.
	/// </summary>
	private bool calculateLineOverlap(Vector3 vec3Old,Vector3 vec3New,float fixedAngle)
	{
		vec3Old.z = 0;
		vec3New.z = 0;
		
		float angle = Vector3.Angle(vec3Old,vec3New);
		//当前的力量向量，与上一向量的角度在fixedAngle 与 – fixedAngle之间则意味着是朝同一方向走的
		return (containRange(angle,-fixedAngle,fixedAngle));
	}
	
	/// <summary>
	/// 检查两个加速度之间是否是负向关系（左边）
	/// </summary>
	/// <returns>The nageive.</returns>
	/// <param name="vec3Old">Vec3 old.</param>
	/// <param name="vec3New">Vec3 new.</param>
	private bool isNagetive(Vector3 vec3Old,Vector3 vec3New)
	{
		// Near-opposite means an angle of 160 degrees or more; z is included here, unlike
		// calculateLineOverlap.
		float fAngleBegin = 180f;
		float fixedAngle = 20.0f;
		
		float angle = Vector3.Angle(vec3Old,vec3New);
		return (containRange(angle,fAngleBegin - fixedAngle,fAngleBegin + fixedAngle));
	}
	/// <summary>
	/// Screens the gesture data.屏蔽大于30度的加速度数据
	/// </summary>
	private void screeninngGestureData(List<Vector3> vecInput,int beginIndex,int endIndex,out GestureInputData vecOut,bool ignoreNagetive)
	{
		// Reversed bounds are swapped; beginIndex must still be a valid index, since it is read
		// before the size check.
		vecOut = new GestureInputData();
		if(beginIndex > endIndex)
		{
			int nTmp = beginIndex;
			beginIndex = endIndex;
			endIndex = nTmp;
		}
		Vector3 vec3First = vecInput[beginIndex];
		// Too few samples returns an empty result with the flag left at false.
		if(vecInput.Count < endIndex + 1)
		{
			pblog(string.Format("gesture cout is less than size={0}",vecInput.Count));
			return;
		}
		vecOut.isIgnorNagetive = ignoreNagetive;
		Vector3 vec3LastScreen = default(Vector3);
		for(int i = beginIndex;i <= endIndex;++i)
		{
			vec3LastScreen = vecInput[i];
			// Zero vectors are skipped, so rest samples never become directions.
			if(vec3LastScreen != Vector3.zero)
			{
				Vector3 vec3Tmp = vec3LastScreen;
				bool isAdd = false;
				if(vecOut.vecDirection.Count == 0 )
				{
					isAdd = true;
				}
				else
				{
					GestureInputData.DData dataPre = vecOut.vecDirection[vecOut.vecDirection.Count-1];
					//对比上一输入
					if(!calculateLineOverlap(vec3Tmp,dataPre.direction,this._fGestureFixedAngle))
					{
						if(!vecOut.isIgnorNagetive)
						{
							if(!isNagetive(vec3Tmp,dataPre.direction))
							{
								isAdd = true;
							}
						}
						else
						{
							isAdd = true;
						}
						
					}

				}

				if(isAdd)
				{
					GestureInputData.DData dataCur = new GestureInputData.DData();
					dataCur.direction =  vec3Tmp;
					vecOut.vecDirection.Add(dataCur);
				}


			}

		}
		if(vecOut.vecDirection.Count == 0)
		{
			pblog("screen error no data");
		}
	}
	/// <summary>
	/// 开始摇动记录中位数
	/// </summary>
	public void beginRecordMedia()
	{
		// Removing before adding keeps repeated calls from subscribing twice.
		this._vecEulerAngleMedian.Clear();
		OnIncomingDataEvent -= this._onInComingDataCallBack;
		OnIncomingDataEvent += this._onInComingDataCallBack;
	}
	/// <summary>
	/// 取得中位数接口
	/// </summary>
	public float endRecordMedian()
	{
		// Unsubscribes, sorts by x, and returns 0 for fewer than 4 samples. Otherwise it drops the
		// smallest and largest values and takes the median: x values 1, 2, 3, 10, 50 give 3.
		float fCurMedian = 0;
		OnIncomingDataEvent -= this._onInComingDataCallBack;
		this._vecEulerAngleMedian.Sort((Vector3 v1,Vector3 v2)=>{
			if(v1.x < v2.x) 
			{
				return -1;
			}
			if(v1.x == v2.x)
			{
				return 0;
			}
			return 1;
		});
		if(this._vecEulerAngleMedian.Count < 4)
		{
			return 0;
		}
		this._vecEulerAngleMedian.RemoveAt(0);
		this._vecEulerAngleMedian.RemoveAt(this._vecEulerAngleMedian.Count-1);
		if(this._vecEulerAngleMedian.Count %2 == 0) 
		{
			float fCurAngle1 = this._vecEulerAngleMedian[this._vecEulerAngleMedian.Count /2 - 1]	.x;
			float fCurAngle2 = this._vecEulerAngleMedian[this._vecEulerAngleMedian.Count /2]	.x;
			
			fCurMedian = (fCurAngle1 + fCurAngle2) /2;
		}
		else
		{
			fCurMedian = this._vecEulerAngleMedian[this._vecEulerAngleMedian.Count /2]	.x;
		}
		this._vecEulerAngleMedian.Clear();
		// Returns the current adjusted x angle minus that median.
		return (_pBandData.EulerAngles.x - fCurMedian);
	}
	/// <summary>
	/// 开启一个未消除X轴等滤参数（保证数据统一）
	/// </summary>
	public void useOriginalAngle(bool isUse)
	{
		// Switches UpdateSensorData between remapped angles with the offset on x and raw angles
		// with the offset on y.
		this._isUseOrignialAngle = isUse;
	}
	/// <summary>
	/// Collects angles after UpdateSensorData has adjusted them, since it runs as an
	/// OnIncomingDataEvent listener.
	/// </summary>
	private void _onInComingDataCallBack(PlayBandData data) 
	{
		this._vecEulerAngleMedian.Add(data.EulerAngles);
	}
	/// <summary>
	/// 取得真实角度，改变一下手表坐标系敢于人体系
	/// </summary>
	private Vector3 getFixedAngle(Vector3 vecAngle,float maxAngle)
	{
		// Sensor x becomes -y, sensor y becomes x and z becomes -z, with values above maxAngle
		// lowered by 360: (200, 30, 10) with 180 gives (30, 160, -10).
		Vector3 vecResult = default(Vector3);
		
		vecResult.y = (vecAngle.x <= maxAngle) ? (vecAngle.x) : (vecAngle.x - 360.0f);
		vecResult.y = -vecResult.y;
		
		vecResult.x = (vecAngle.y <= maxAngle) ? (vecAngle.y) : (vecAngle.y - 360.0f);
		
		
		vecResult.z = vecAngle.z;
		vecResult.z = -vecResult.z;
		
		return vecResult;
	}


	
	//--------------------------------------
	// PRIVATE: Initializer
	//--------------------------------------
	private void InitializePublicMember()
	{
		// Thresholds not set here, such as the lock times, the gesture rate and the rotate angle,
		// stay at 0 until the caller sets them.
		mEnabled = false;

		mVelocityDamping = 0.9f;
		mVelocityZero = 0.01f;
		
		// 简单方向解析相关
		mTriggerWayPowerV = 0.075f;	// hitZone


		// 峰值解析相关
		mTriggerMinPeakZoneV = 0.075f;
		mTriggerMaxPeakZoneV = 0.1f;
		
		// 摇晃检测相关
		mTriggerShakeIntervalTime = 0.5f;

		// 重置相关变量
		_dTriggerPeakZoneLockTime = 0;		// 重置峰值触发采集标识
		_dTriggerPeakLockTime = 0;			// 重置峰值触发标识
		_dTriggerPeakRetainTime = 0;		// 重置峰值保持标识
		
		// Hands over the static default handler at construction, then clears it.
		if(deviceNo==0 && DefaultOnIncomingDataEvent != null)
		{
			OnIncomingDataEvent = DefaultOnIncomingDataEvent;
			DefaultOnIncomingDataEvent = null;
		}
	}
	private void InitializePrivateMember()
	{
		// 初始化数据缓存栈结构
		this._pDataCacheStream[0] = new PlayBandDataCache();
		this._pDataCacheStream[1] = new PlayBandDataCache();
		this._pDataCacheStream[2] = new PlayBandDataCache();
		connected = false;

		_isRotateTriggerReady = true;
		_rotateCurrentWay = PlayBandAngleWay.ZWay_None;
		_currentForce = 0f;
		_forceAngel = 0f;
		//默认对手势的方向进行筛查
		_isIgnoreNagetiveDirectionGesture = true;
		
		_isUseOrignialAngle = false;
		_alreadyCalculateMomentum = false;
		_lastMomentum = 0f;

		_velocity.Set (0, 0, 0);
		_fixedVelocity.Set (0, 0, 0);
		_state.Set (0, 0, 0);
		_lastAcceleration.Set (0, 0, 0);
		_lastVelocity.Set (0, 0, 0);
		_lastVelocity2.Set (0, 0, 0);
		_lastVelocity3.Set (0, 0, 0);
		// A factor of 1 means acceleration is integrated at full strength until a turning point
		// halves it.
		_accDamping.Set (1, 1, 1);
		_momentumDirection.Set (0, 0, 0);
		_momentumAngle = 0f;
	}
	/// <summary>
	/// One recorded gesture: its screened directions and the flag that decides both how it was
	/// screened and how it is matched.
	/// </summary>
	class GestureInputData
	{
		public class DData
		{
			public Vector3 direction;
		}
		public bool isIgnorNagetive;
		public List<DData> vecDirection = new List<DData>();
	}
	/// <summary>
	/// Static, so all devices share it; it starts non-null so getPlayBandData1 never returns null.
	/// </summary>
	private static PlayBandData _pBandDataDevice1 = new PlayBandData();
}
