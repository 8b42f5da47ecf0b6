/*
 * Offers two ways on after a rejected password, both using the account the sign-in panel stored
 * after calling init: back to the sign-in form with that account filled in, or on to the
 * find-password panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SyneRioUIPanelSignInPasswordFailed : MonoBehaviour
{
	//界面实例
	public static SyneRioUIPanelSignInPasswordFailed Instance;

	//当前帐户
	public string account = "";

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.WindowsPlayer &&
		    Input.GetKeyDown (KeyCode.Escape)) {
			SyneRioUIManager.Instance.ClearHistory ();
			SyneRioUIManager.Instance.HideAllPanels (true);
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	public void init()
	{
		account = "";
	}
	
	/// <summary>
	/// 显示
	/// </summary>
	public void Show()
	{
		SyneRioUIManager.Instance.ShowPanel (gameObject);
	}

	/// <summary>
	/// 按钮单击：背景
	/// </summary>
	public void ButtonBGClick ()
	{
		// Background taps close the panel stack only in the macOS editor.
		if (Application.platform == RuntimePlatform.OSXEditor){
			SyneRioUIManager.Instance.ClearHistory ();
			SyneRioUIManager.Instance.HideAllPanels (true);
		}
	}

	/// <summary>
	/// 按钮单击：重新输入
	/// </summary>
	public void ButtonInputClick()
	{
		//显示输入账户密码界面
		SyneRioUIPanelSignIn.Instance.init ();
		// Assigned after init, which empties inputAccount, so the pre-filled account survives.
		SyneRioUIPanelSignIn.Instance.inputAccount.text = account;
		SyneRioUIPanelSignIn.Instance.Show ();
	}

	/// <summary>
	/// 按钮单击：找回密码
	/// </summary>
	public void ButtonFindClick()
	{
		//显示找回密码界面
		SyneRioUIPanelFindPasswordPhone.Instance.init ();
		SyneRioUIPanelFindPasswordPhone.Instance.account = account;
		SyneRioUIPanelFindPasswordPhone.Instance.Show ();
	}
}
