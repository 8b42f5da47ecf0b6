// Stand-in for the Alipay Java plugin (Java class com.lusifar.alipay.alipayclientpluginandroid.AlipayPlugin,
// its object in the static field mContext) that SyneRioAliPay calls through the Java bridge.
// No payment is ever made here: an order stays unpaid.
using System;
using UnityEngine;

namespace com.lusifar.alipay.alipayclientpluginandroid
{
	public class AlipayPlugin
	{
		public static AlipayPlugin mContext = new AlipayPlugin();

		public void payOrder(string orderInfo, string signInfo)
		{
			Debug.Log("AlipayPlugin payOrder: no payment made, the order stays unpaid");
		}

		public string getDeviceModel()
		{
			return Environment.MachineName;
		}
	}
}
