/*
 * The band side's start, kept for the whole game. Awake makes Device1 and gives it this object as
 * the backend of its commands; Start connects. Every frame a sample is read from the band's Java
 * plugin and handed to Device1. Commands go to the plugin through PlayBandAndroidHelper, and the
 * plugin answers by messages sent to this GameObject, which are passed on to Device1's events.
 */
global using CavyPlayBand;
using System.Globalization;
using UnityEngine;

namespace CavyPlayBand
{
	public class PlayBand : AbstractPlayBand
	{
		public static PlayBandDevice Device1;

		string _strJavaClass = "com.playband.unityplugin.PlayBandPlugin";

		void Awake()
		{
			DontDestroyOnLoad(this.gameObject);
			Device1 = new PlayBandDevice();
			Device1.setPlayBandInstance(this);
			if (FindObjectOfType<PlayBandAndroidHelper>() == null)
			{
				PlayBandAndroidHelper.SetInstance(this.gameObject.AddComponent<PlayBandAndroidJavaHelper>());
			}
		}

		void Start()
		{
			Device1.Connect();
		}

		void Update()
		{
			GetSensorData();
		}

		// Commands to the band's Java plugin
		void CallBand(string funcName, params object[] paramaters)
		{
			PlayBandAndroidHelper.GetInstance().JavaClass = _strJavaClass;
			PlayBandAndroidHelper.GetInstance().CallFunction(funcName, paramaters);
		}

		R CallBand<R>(string funcName, params object[] paramaters)
		{
			PlayBandAndroidHelper.GetInstance().JavaClass = _strJavaClass;
			return PlayBandAndroidHelper.GetInstance().CallFunction<R>(funcName, paramaters);
		}

		public override int Connect(int deviceNo, PlayBandPowerMode mode, string deviceName, PlayBandSensorRate sensorRate)
		{
			return CallBand<int>("connect", this.gameObject.name, deviceNo, (int)mode, deviceName, (int)sensorRate);
		}

		public override int Reconnect()
		{
			return CallBand<int>("reconnect");
		}

		public override int SetPowerMode(PlayBandPowerMode mode, PlayBandSensorRate sensorRate)
		{
			return CallBand<int>("setPowerMode", (int)mode, (int)sensorRate);
		}

		public override int SetMagenticMode(PlayBandMagenticMode mode, int deviceNo)
		{
			return CallBand<int>("setMagenticMode", (int)mode, deviceNo);
		}

		/// <summary>
		/// Lets the band go; with result true Device1 is marked disconnected as well.
		/// </summary>
		protected override int Disconnect(bool result)
		{
			if (result)
			{
				Device1.Disconnect();
			}
			return CallBand<int>("disconnect");
		}

		// The engine calls this when the game quits.
		void OnApplicationQuit()
		{
			Disconnect(true);
		}

		/// <summary>
		/// A sample is the text "qw,qx,qy,qz,ax,ay,az"; no text means the band has no new sample.
		/// </summary>
		public override void GetSensorData()
		{
			string sample = CallBand<string>("getSensorData");
			if (string.IsNullOrEmpty(sample))
			{
				Device1.Update(Time.deltaTime, false, null);
				return;
			}
			string[] values = sample.Split(',');
			float[] v = new float[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				v[i] = float.Parse(values[i], CultureInfo.InvariantCulture);
			}
			PlayBandData data = new PlayBandData();
			data.Rotation = new Quaternion(v[1], v[2], v[3], v[0]);
			data.EulerAngles = PlayBandDevice.QuaternionToEulerAngle(data.Rotation);
			data.Acceleration = new Vector3(v[4], v[5], v[6]);
			Device1.Update(Time.deltaTime, true, data);
		}

		public override string GetCountry()
		{
			return CallBand<string>("getCountry");
		}

		public override int InquireBatteryStatus(int deviceNo)
		{
			return CallBand<int>("inquireBatteryStatus", deviceNo);
		}

		public override int LEDOff(PlayBandLEDColor ledColor, int deviceNo)
		{
			return LEDOff((int)ledColor, deviceNo);
		}

		public override int LEDOff(int ledColor, int deviceNo)
		{
			return CallBand<int>("ledOff", ledColor, deviceNo);
		}

		public override int LEDOn(PlayBandLEDColor ledColor, int brightness, int deviceNo)
		{
			return LEDOn((int)ledColor, brightness, deviceNo);
		}

		public override int LEDOn(int ledColor, int brightness, int deviceNo)
		{
			return CallBand<int>("ledOn", ledColor, brightness, deviceNo);
		}

		public override int LEDFlash(PlayBandLEDColor ledColor, int brightness, int onPeriod, int offPeriod, int deviceNo)
		{
			return LEDFlash((int)ledColor, brightness, onPeriod, offPeriod, deviceNo);
		}

		public override int LEDFlash(int ledColor, int brightness, int onPeriod, int offPeriod, int deviceNo)
		{
			return CallBand<int>("ledFlash", ledColor, brightness, onPeriod, offPeriod, deviceNo);
		}

		public override int VibrateOnce(int power, int period, int deviceNo)
		{
			return CallBand<int>("vibrateOnce", power, period, deviceNo);
		}

		public override int VibrateTwice(int power, int onPeriod, int offPeriod, int deviceNo)
		{
			return CallBand<int>("vibrateTwice", power, onPeriod, offPeriod, deviceNo);
		}

		public override void FixedNorth(float fixedAngleX, int deviceNo)
		{
			CallBand("fixedNorth", fixedAngleX, deviceNo);
		}

		// Messages from the band's Java plugin
		void OnConnectResult(string data)
		{
			Device1.CallOnConnectResultEvent(new PlayBandConnectData(data));
		}

		void OnBatteryStatus(string data)
		{
			Device1.CallOnBatteryStatusEvent(new PlayBandBatteryData(data));
		}

		void OnWarningData(string data)
		{
			Device1.CallOnWarningDataEvent(new PlayBandWarningData(data));
		}

		void OnButtonClicked(string data)
		{
			Device1.CallOnButtonClickedEvent();
		}
	}
}
