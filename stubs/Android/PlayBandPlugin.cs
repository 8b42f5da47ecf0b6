// Stand-in for the wristband's Java plugin (Java class com.playband.unityplugin.PlayBandPlugin, its
// object in the static field mContext), which the band's Unity side calls through the Java bridge.
// The band's motion is read from a text file (SampleFile), one sample a line: qw,qx,qy,qz,ax,ay,az.
// Answers that the real band sends later come by UnitySendMessage on a later frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace com.playband.unityplugin
{
	public class PlayBandPlugin
	{
		public static PlayBandPlugin mContext = new PlayBandPlugin();
		// The sample file; by default the one named by the environment variable PLAYBAND_SAMPLES.
		public static string SampleFile = Environment.GetEnvironmentVariable("PLAYBAND_SAMPLES");
		public static string Address = "02:00:00:00:00:01";

		string m_ObjectName;
		bool m_Connected;
		string[] m_Samples = new string[0];
		int m_Next;
		// Answers waiting for a later frame: the frame they were made in, and the sending.
		List<KeyValuePair<int, Action>> m_Pending = new List<KeyValuePair<int, Action>>();

		internal static void EngineReset()
		{
			mContext = new PlayBandPlugin();
			SampleFile = Environment.GetEnvironmentVariable("PLAYBAND_SAMPLES");
		}

		void Answer(string method, string message, Action before = null)
		{
			string objectName = m_ObjectName;
			m_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, () => {
				if (before != null) before();
				AndroidJavaPlugin.UnitySendMessage(objectName, method, message);
			}));
		}

		void SendAnswers()
		{
			while (m_Pending.Count > 0 && m_Pending[0].Key < Time.frameCount)
			{
				Action send = m_Pending[0].Value;
				m_Pending.RemoveAt(0);
				send();
			}
		}

		// Without a sample file there is no band to find.
		public int connect(string objectName, int deviceNo, int powerMode, string deviceName, int sensorRate)
		{
			m_ObjectName = objectName;
			m_Connected = false;
			if (string.IsNullOrEmpty(SampleFile) || !File.Exists(SampleFile))
			{
				Answer("OnConnectResult", "5,no band found");
				return 1;
			}
			m_Samples = File.ReadAllLines(SampleFile);
			m_Next = 0;
			Answer("OnConnectResult", "0," + Address, () => m_Connected = true);
			return 1;
		}

		public int reconnect()
		{
			if (m_ObjectName == null)
			{
				return 0;
			}
			m_Connected = false;
			Answer("OnConnectResult", "0," + Address, () => m_Connected = true);
			return 1;
		}

		public int disconnect()
		{
			int ret = m_Connected ? 1 : 0;
			m_Connected = false;
			return ret;
		}

		// The next sample, or null when the band is not connected or the samples are used up.
		public string getSensorData()
		{
			SendAnswers();
			if (!m_Connected || m_Next >= m_Samples.Length)
			{
				return null;
			}
			return m_Samples[m_Next++];
		}

		public string getCountry()
		{
			return RegionInfo.CurrentRegion.TwoLetterISORegionName;
		}

		// Battery levels: 1 low, 2 normal, 3 good; this band is full.
		public int inquireBatteryStatus(int deviceNo)
		{
			if (!m_Connected)
			{
				return 0;
			}
			Answer("OnBatteryStatus", "3");
			return 1;
		}

		// Commands return 1 when the band took them, 0 when no band is connected.
		public int ledOff(int ledColor, int deviceNo) { return m_Connected ? 1 : 0; }
		public int ledOn(int ledColor, int brightness, int deviceNo) { return m_Connected ? 1 : 0; }
		public int ledFlash(int ledColor, int brightness, int onPeriod, int offPeriod, int deviceNo) { return m_Connected ? 1 : 0; }
		public int vibrateOnce(int power, int period, int deviceNo) { return m_Connected ? 1 : 0; }
		public int vibrateTwice(int power, int onPeriod, int offPeriod, int deviceNo) { return m_Connected ? 1 : 0; }
		public int setPowerMode(int powerMode, int sensorRate) { return m_Connected ? 1 : 0; }
		public int setMagenticMode(int magenticMode, int deviceNo) { return m_Connected ? 1 : 0; }

		// The samples come from a band already facing north, so there is nothing to turn.
		public void fixedNorth(float fixedAngleX, int deviceNo) { }
	}
}
