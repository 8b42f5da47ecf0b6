/*
 * A Unity panel that displays a sign-in input error and goes back to the sign-in panel on OK. The
 * static Instance is set in Awake, and callers are expected to call init, set textContent, then
 * call Show. OK here does not call init on the sign-in panel before showing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SyneRioUIPanelSignInInputFailed : MonoBehaviour
{
	//界面实例
	public static SyneRioUIPanelSignInInputFailed Instance;

	//提示信息
	public Text textContent;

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
		textContent.text = "";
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
		// Background clicks close everything only when running in the macOS editor and do nothing
		// elsewhere.
		if (Application.platform == RuntimePlatform.OSXEditor){
			SyneRioUIManager.Instance.ClearHistory ();
			SyneRioUIManager.Instance.HideAllPanels (true);
		}
	}

	/// <summary>
	/// 按钮单击：确定
	/// </summary>
	public void ButtonOKClick()
	{
		//显示账户输入界面
		SyneRioUIPanelSignIn.Instance.Show ();
	}
}
