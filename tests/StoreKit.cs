// Builds what a scene holding the store SDK has: the "SyneRio" object (SyneRio, SyneRioAliPay,
// SyneRioUtility, SyneRioUIManager) with every panel as a child, each panel's Text, InputField,
// Button, Image and Dropdown fields wired to child widgets as its prefab wires them; and the Java
// bridge helper the band's object sets up, which SyneRioAliPay pays through on a phone.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

static class StoreKit
{
	public static readonly Type[] Panels = {
		typeof(SyneRioUIPanelSignIn), typeof(SyneRioUIPanelSignInInputFailed), typeof(SyneRioUIPanelSignInPasswordFailed),
		typeof(SyneRioUIPanelSignInAccountFailed), typeof(SyneRioUIPanelSignUpPhone), typeof(SyneRioUIPanelSignUpPhoneFailed),
		typeof(SyneRioUIPanelSignUpEmail), typeof(SyneRioUIPanelSignUpEmailFailed), typeof(SyneRioUIPanelSignUpAccountFailed),
		typeof(SyneRioUIPanelFindPasswordPhone), typeof(SyneRioUIPanelErrorReport), typeof(SyneRioUIPanelPurchaseGame),
		typeof(SyneRioUIPanelPurchaseItem), typeof(SyneRioUIPanelOrderGame), typeof(SyneRioUIPanelOrderItem),
		typeof(SyneRioUIPanelPurchaseStatus), typeof(SyneRioUIPanelPurchaseFailed), typeof(SyneRioUIPanelFeedback) };

	public static GameObject Root;
	public static List<string> Log = new List<string>();
	public static int Dismissed;

	public static SyneRioService Service { get { return SyneRioService.Instance; } }

	public static void Reset(RuntimePlatform platform = RuntimePlatform.WindowsEditor)
	{
		EngineHost.Reset();
		Application.platform = platform;
		SyneRioService.Instance = new SyneRioService();
		foreach (Type t in new[] { typeof(SyneRio), typeof(SyneRioUIManager) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
		Field(typeof(SyneRio), "_isWaitLBS").SetValue(null, false);
		((List<SyneRioLogEventType>)Field(typeof(SyneRio), "_logType").GetValue(null)).Clear();
		Log.Clear();
		Application.logMessageReceived += (text, stack, type) => {
			Log.Add(text);
			Assert.False(type == LogType.Exception, text);
		};
		Dismissed = 0;
		SyneRio.OnDismissUI += () => Dismissed++;

		Root = new GameObject("SyneRio");
		Root.AddComponent<SyneRio>();
		Root.AddComponent<SyneRioAliPay>();
		Root.AddComponent<SyneRioUtility>();
		PlayBandAndroidHelper.SetInstance(Root.AddComponent<PlayBandAndroidJavaHelper>());
		SyneRioUIManager manager = Root.AddComponent<SyneRioUIManager>();
		foreach (Type t in Panels)
		{
			GameObject panel = new GameObject(t.Name);
			panel.transform.SetParent(Root.transform, false);
			Component c = panel.AddComponent(t);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (typeof(Component).IsAssignableFrom(f.FieldType))
				{
					GameObject widget = new GameObject(f.Name);
					widget.transform.SetParent(panel.transform, false);
					f.SetValue(c, widget.AddComponent(f.FieldType));
				}
		}
		manager.panelSignIn = SyneRioUIPanelSignIn.Instance.gameObject;
		EngineHost.Frame();
	}

	static FieldInfo Field(Type t, string name)
	{
		return t.GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
	}

	// Frames enough for a request, the answer and what the answer asks in turn.
	public static void Settle() { EngineHost.Frames(4); }

	// The names of the panels now shown.
	public static string Shown()
	{
		List<string> names = new List<string>();
		for (int i = 0; i < Root.transform.childCount; i++)
			if (Root.transform.GetChild(i).gameObject.activeSelf) names.Add(Root.transform.GetChild(i).name.Replace("SyneRioUIPanel", ""));
		return string.Join(",", names);
	}

	// The code the service "sent" to a phone, read from the log.
	public static string Code(string phone)
	{
		string code = null;
		foreach (string line in Log)
		{
			Match m = Regex.Match(line, "SMS to " + phone + ": code ([0-9]+)");
			if (m.Success) code = m.Groups[1].Value;
		}
		return code;
	}

	// An account on the service, made as the sign-up panels make it.
	public static void Account(string name, string password)
	{
		if (name.Contains("@"))
			Service.SignUpByEmail(name, password, null);
		else
		{
			Service.RequestSMSCode(name, null);
			Settle();
			Service.SignUpByPhone(name, password, Code(name), null);
		}
		Settle();
	}

	// Signs in through SyneRio.SignIn and the sign-in panel.
	public static void SignIn(string account, string password)
	{
		SyneRio.SignIn();
		SyneRioUIPanelSignIn.Instance.inputAccount.text = account;
		SyneRioUIPanelSignIn.Instance.inputPassword.text = password;
		SyneRioUIPanelSignIn.Instance.ButtonSignInClick();
		Settle();
	}

	// Only a test puts coins in a wallet.
	public static void GiveCoins(string account, double coins)
	{
		Service.wallets[account] = coins;
	}

	public static SyneRioGameInfo Game(string id)
	{
		SyneRioGameInfo game = null;
		SyneRioService.Instance.GetGameList(r => game = r.items.Find(g => g.id == id));
		Settle();
		return game;
	}
}
