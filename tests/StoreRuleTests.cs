// The errors the store panels check, and the rules the store jobs rest on.
using UnityEngine;
using Xunit;
using static StoreJobTests;

/// <summary>
/// Each test starts from StoreKit.Reset, makes accounts straight on the service, then drives panels
/// by calling their click handlers and checks StoreKit.Shown; Settle after a handler lets the
/// service answer reach the panel before anything is read.
/// </summary>
public class StoreRuleTests
{
	/// <summary>
	/// A phone besides PhoneA: in the reset tests it holds a second account, and in
	/// ResetPassword_Errors_ShowInThePanel it has no account, so the service answers NOT_FOUND.
	/// </summary>
	const string PhoneC = "13900000003";

	/// <summary>
	/// Each row is account, password and the expected message; the seven-digit number and the mail
	/// with no dot after the @ get the same format message.
	/// </summary>
	[Theory]
	[InlineData("", "pw", "请填写帐号")]
	[InlineData(PhoneA, "", "请输入密码")]
	[InlineData("1380000", "pw", "手机号/邮箱格式不正确，请重新填写")]
	[InlineData("b@mail", "pw", "手机号/邮箱格式不正确，请重新填写")]
	public void SignIn_InputErrors_ShowInputFailed_OkReturns(string account, string password, string message)
	{
		StoreKit.Reset();
		StoreKit.SignIn(account, password);
		Assert.Equal("SignInInputFailed", StoreKit.Shown());
		Assert.Equal(message, SyneRioUIPanelSignInInputFailed.Instance.textContent.text);
		// OK on the input error returns to the sign-in panel alone.
		SyneRioUIPanelSignInInputFailed.Instance.ButtonOKClick();
		Assert.Equal("SignIn", StoreKit.Shown());
	}

	[Fact]
	public void SignIn_WrongPassword_And_UnknownAccount_PanelsAndButtons()
	{
		StoreKit.Reset();
		// Only PhoneA exists here, so MailB below is an unknown account.
		StoreKit.Account(PhoneA, "pa");
		StoreKit.SignIn(PhoneA, "bad");
		Assert.Equal("SignInPasswordFailed", StoreKit.Shown());
		// Going back from a wrong password keeps the typed account in the sign-in field.
		SyneRioUIPanelSignInPasswordFailed.Instance.ButtonInputClick();
		Assert.Equal("SignIn", StoreKit.Shown());
		Assert.Equal(PhoneA, SyneRioUIPanelSignIn.Instance.inputAccount.text);

		StoreKit.SignIn(MailB, "pb");
		Assert.Equal("SignInAccountFailed", StoreKit.Shown());
		// The unknown-account message starts with the account as typed.
		Assert.Equal(MailB + "尚未注册过云途帐号，现在帮您注册一个", SyneRioUIPanelSignInAccountFailed.Instance.textContent.text);
		SyneRioUIPanelSignInAccountFailed.Instance.ButtonCancelClick();
		Assert.Equal("SignIn", StoreKit.Shown());
		Assert.Equal(MailB, SyneRioUIPanelSignIn.Instance.inputAccount.text);
		SyneRioUIPanelSignIn.Instance.inputPassword.text = "pb";
		// Signing in again reaches the unknown-account panel once more, so its sign-up button can
		// be tried.
		SyneRioUIPanelSignIn.Instance.ButtonSignInClick();
		StoreKit.Settle();
		SyneRioUIPanelSignInAccountFailed.Instance.ButtonSignUpClick();
		Assert.Equal("SignUpPhone", StoreKit.Shown());
		// None of the failed tries saved a sign-in token.
		Assert.False(PlayerPrefs.HasKey("SyneRio_SignIn_Token"));

		// Failed tries, the panels dismissed, then a sign-in: it goes online once.
		SyneRioUIManager.Instance.HideAllPanels(true);
		StoreKit.SignIn(PhoneA, "pa");
		Assert.True(PlayerPrefs.HasKey("SyneRio_SignIn_Token"));
		// The failed tries logged no USER_ONLINE, so exactly one comes from this success.
		Assert.Single(SyneRioService.Instance.logEvents, SyneRioLogEventType.USER_ONLINE);
	}

	[Fact]
	public void ResetPassword_FromWrongPasswordPanel_LeavesOtherAccount()
	{
		StoreKit.Reset();
		StoreKit.Account(PhoneA, "pa");
		StoreKit.Account(PhoneC, "old");
		StoreKit.SignIn(PhoneC, "bad");
		// The find-password panel takes the account from the failed sign-in, as the next assert
		// checks.
		SyneRioUIPanelSignInPasswordFailed.Instance.ButtonFindClick();
		SyneRioUIPanelFindPasswordPhone find = SyneRioUIPanelFindPasswordPhone.Instance;
		Assert.Equal(PhoneC, find.account);
		find.ButtonCodeClick();
		StoreKit.Settle();
		// The code is in the log only after Settle lets the code request finish.
		find.inputCode.text = StoreKit.Code(PhoneC);
		find.inputPassword.text = "new";
		find.ButtonDoneClick();
		StoreKit.Settle();
		// The reset password replaced "old" for PhoneC.
		StoreKit.SignIn(PhoneC, "old");
		Assert.Equal("SignInPasswordFailed", StoreKit.Shown());
		SyneRioUIPanelSignInPasswordFailed.Instance.ButtonInputClick();
		StoreKit.SignIn(PhoneA, "pa");
		// PhoneA still signs in with "pa" and no panel stays open, so the reset touched only
		// PhoneC.
		Assert.Equal("", StoreKit.Shown());
	}

	[Fact]
	public void ResetPassword_Errors_ShowInThePanel()
	{
		StoreKit.Reset();
		StoreKit.Account(PhoneA, "pa");
		SyneRioUIPanelFindPasswordPhone find = SyneRioUIPanelFindPasswordPhone.Instance;
		// The panel is opened by hand with init and Show instead of through a failed sign-in, and
		// the account is set directly.
		find.init();
		find.account = PhoneA;
		find.Show();
		// An empty code is reported first, then an empty password, both before any request, so no
		// Settle is needed.
		find.ButtonDoneClick();
		Assert.Equal("请输入验证码", find.textResult.text);
		find.inputCode.text = "123456";
		find.ButtonDoneClick();
		Assert.Equal("请输入新密码", find.textResult.text);
		find.ButtonCodeClick();
		StoreKit.Settle();
		// The service now holds a code for PhoneA; the test relies on "000000" not being it.
		find.inputCode.text = "000000";
		find.inputPassword.text = "new";
		find.ButtonDoneClick();
		StoreKit.Settle();
		Assert.Equal("验证码不正确，请重新填写", find.textResult.text);
		// After a refused reset the done button can be pressed again.
		Assert.True(find.buttonDone.interactable);

		// PhoneC has no account in this test; the error shows in the same panel, which stays open.
		find.account = PhoneC;
		find.ButtonDoneClick();
		StoreKit.Settle();
		Assert.Equal("错误代码：NOT_FOUND", find.textResult.text);
		Assert.Equal("FindPasswordPhone", StoreKit.Shown());
	}

	/// <summary>
	/// Rows cover an empty phone, a ten-digit phone, an empty code, an empty password and a wrong
	/// code.
	/// </summary>
	[Theory]
	[InlineData("", "123456", "pw", "请输入手机号码")]
	[InlineData("1380000000", "123456", "pw", "手机号格式不正确，请重新输入")]
	[InlineData(PhoneA, "", "pw", "请输入验证码")]
	[InlineData(PhoneA, "123456", "", "请输入密码")]
	[InlineData(PhoneA, "000000", "pw", "验证码不正确，请重新输入")]
	public void SignUpPhone_InputErrors_And_WrongCode(string phone, string code, string password, string message)
	{
		StoreKit.Reset();
		SyneRioUIPanelSignUpPhone panel = SyneRioUIPanelSignUpPhone.Instance;
		panel.init();
		panel.Show();
		panel.inputAccount.text = phone;
		// The code is requested even in the rows with a bad phone, and the expected message is
		// still the phone error.
		panel.ButtonCodeClick();
		StoreKit.Settle();
		panel.inputCode.text = code;
		panel.inputPassword.text = password;
		panel.ButtonSignUpClick();
		StoreKit.Settle();
		Assert.Equal("SignUpPhoneFailed", StoreKit.Shown());
		Assert.Equal(message, SyneRioUIPanelSignUpPhoneFailed.Instance.textContent.text);
		SyneRioUIPanelSignUpPhoneFailed.Instance.ButtonOKClick();
		Assert.Equal("SignUpPhone", StoreKit.Shown());
		// OK on any of these errors returns to the phone sign-up panel with the phone field
		// cleared.
		Assert.Equal("", panel.inputAccount.text);
	}

	[Theory]
	[InlineData("", "pw", "请输入邮箱")]
	[InlineData("b@mail", "pw", "邮箱格式不正确，请重新填写")]
	[InlineData(MailB, "", "请输入密码")]
	public void SignUpEmail_InputErrors(string mail, string password, string message)
	{
		StoreKit.Reset();
		SyneRioUIPanelSignUpEmail panel = SyneRioUIPanelSignUpEmail.Instance;
		panel.init();
		panel.Show();
		panel.inputAccount.text = mail;
		panel.inputPassword.text = password;
		panel.ButtonSignUpClick();
		// No Settle is needed: the email checks show their panel at once.
		Assert.Equal("SignUpEmailFailed", StoreKit.Shown());
		Assert.Equal(message, SyneRioUIPanelSignUpEmailFailed.Instance.textContent.text);
		SyneRioUIPanelSignUpEmailFailed.Instance.ButtonOKClick();
		Assert.Equal("SignUpEmail", StoreKit.Shown());
	}

	[Fact]
	public void SignUp_TakenPhoneAndEmail_ShowAlreadyRegistered()
	{
		StoreKit.Reset();
		StoreKit.Account(PhoneA, "pa");
		StoreKit.Account(MailB, "pb");
		SyneRioUIPanelSignUpPhone phone = SyneRioUIPanelSignUpPhone.Instance;
		phone.init();
		phone.Show();
		phone.inputAccount.text = PhoneA;
		phone.ButtonCodeClick();
		StoreKit.Settle();
		phone.inputCode.text = StoreKit.Code(PhoneA);
		phone.inputPassword.text = "other";
		// A correct code for a taken phone still reaches the already-registered panel.
		phone.ButtonSignUpClick();
		StoreKit.Settle();
		Assert.Equal("SignUpAccountFailed", StoreKit.Shown());
		Assert.Equal(PhoneA + "已注册过云途帐号，请用该帐号直接登录", SyneRioUIPanelSignUpAccountFailed.Instance.textContent.text);
		SyneRioUIPanelSignUpAccountFailed.Instance.ButtonSignInClick();
		// Choosing sign-in from that panel carries the phone into the sign-in field.
		Assert.Equal(PhoneA, SyneRioUIPanelSignIn.Instance.inputAccount.text);

		SyneRioUIPanelSignUpEmail mail = SyneRioUIPanelSignUpEmail.Instance;
		mail.init();
		mail.Show();
		mail.inputAccount.text = MailB;
		mail.inputPassword.text = "other";
		mail.ButtonSignUpClick();
		StoreKit.Settle();
		Assert.Equal("SignUpAccountFailed", StoreKit.Shown());
		// The sign-up button can be pressed again after the refusal.
		Assert.True(mail.buttonSignUp.interactable);
		SyneRioUIPanelSignUpAccountFailed.Instance.ButtonCancelClick();
		Assert.Equal("SignUpEmail", StoreKit.Shown());
		StoreKit.SignIn(MailB, "other");
		// The refused sign-up kept the old password "pb", so "other" fails.
		Assert.Equal("SignInPasswordFailed", StoreKit.Shown());
	}

	[Fact]
	public void InvalidToken_OnPurchaseAndProfile_ReportsAndAnswersUnauthenticated()
	{
		StoreKit.Reset();
		// With no one signed in, a purchase shows the error report, and OK leads to sign-in.
		SyneRio.PurchaseGame(new SyneRioGameInfo { id = "G1001" });
		StoreKit.Settle();
		Assert.Equal("ErrorReport", StoreKit.Shown());
		SyneRioUIPanelErrorReport.Instance.ButtonOKClick();
		Assert.Equal("SignIn", StoreKit.Shown());

		SyneRioUserProfileResponse profile = null;
		SyneRio.OnUserProfileResponse = r => profile = r;
		SyneRioService.Instance.Token = "stale";
		// GetUserProfile returns true for a sent request; a stale token is answered with
		// UNAUTHENTICATED and INVALID_TOKEN and also shows the error report.
		Assert.True(SyneRio.GetUserProfile());
		StoreKit.Settle();
		Assert.Equal(SyneRioStatusCode.UNAUTHENTICATED, profile.code);
		Assert.Equal(SyneRioErrCode.INVALID_TOKEN, profile.errCode);
		Assert.Equal("ErrorReport", StoreKit.Shown());
	}

	[Fact]
	public void Purchases_OwnedGameAndItem_PerAccount_AndReportOnce()
	{
		StoreKit.Reset();
		StoreKit.Account(PhoneA, "pa");
		StoreKit.Account(MailB, "pb");
		// 20 coins: after buying the game and the item the wallet holds 15, so 5 were charged, 2
		// for the item and 3 for the game.
		StoreKit.GiveCoins(PhoneA, 20);
		StoreKit.SignIn(PhoneA, "pa");
		SyneRioGameInfo game = StoreKit.Game("G1002");
		SyneRioItemInfo item = new SyneRioItemInfo { id = "I1", subject = "Gold Club", price = 2 };
		SyneRio.PurchaseGame(game);
		StoreKit.Settle();
		SyneRioUIPanelPurchaseGame.Instance.ButtonPurchaseClick();
		SyneRio.PurchaseItem(item);
		StoreKit.Settle();
		SyneRioUIPanelPurchaseItem.Instance.ButtonPurchaseClick();
		StoreKit.Settle();

		// Buying again only shows the owned message; the wallet stays at 15.
		SyneRio.PurchaseGame(game);
		StoreKit.Settle();
		Assert.Equal("您已购买过此游戏", SyneRioUIPanelPurchaseStatus.Instance.textContent.text);
		SyneRio.PurchaseItem(item);
		StoreKit.Settle();
		Assert.Equal("您已购买过此商品", SyneRioUIPanelPurchaseStatus.Instance.textContent.text);
		Assert.Equal(15, SyneRioService.Instance.wallets[PhoneA]);

		SyneRioUIPanelPurchaseGame.Instance.ButtonFeedbackClick();
		StoreKit.Settle();
		SyneRioUIPanelFeedback feedback = SyneRioUIPanelFeedback.Instance;
		// The feedback dropdown offers two entries; entry 1 is chosen each time.
		Assert.Equal(2, feedback.dropdownItems.options.Count);
		feedback.dropdownItems.value = 1;
		feedback.ButtonReportClick();
		StoreKit.Settle();
		SyneRioUIPanelPurchaseGame.Instance.ButtonFeedbackClick();
		StoreKit.Settle();
		feedback.dropdownItems.value = 1;
		feedback.ButtonReportClick();
		StoreKit.Settle();
		// A second report on the same order is refused with this message.
		Assert.Equal("此订单已反馈过", feedback.textResult.text);
		feedback.ButtonBackClick();
		// Going back from feedback shows the purchase status panel again.
		Assert.Equal("PurchaseStatus", StoreKit.Shown());

		// The other account owns nothing and has no coins: the order panel.
		PlayerPrefs.DeleteAll();
		SyneRioUIPanelPurchaseStatus.Instance.ButtonOKClick();
		StoreKit.SignIn(MailB, "pb");
		SyneRio.PurchaseGame(game);
		StoreKit.Settle();
		// Without ownership or coins, the purchase goes to the order panel.
		Assert.Equal("OrderGame", StoreKit.Shown());
	}

	[Fact]
	public void LogEvents_SentAfterWaitWithoutLocation_OnlineNeedsToken()
	{
		StoreKit.Reset();
		// With location stopped, events wait before they are sent.
		Input.location.Stop();
		SyneRio.SendLogEvent(SyneRioLogEventType.USER_ONLINE);
		SyneRio.SendLogEvent(SyneRioLogEventType.GAME_QUIT);
		SyneRio.SendLogEvent(SyneRioLogEventType.TICK);
		StoreKit.Settle();
		// USER_ONLINE is never sent without a token, and GAME_QUIT goes out within Settle's four
		// frames.
		Assert.Equal(new[] { SyneRioLogEventType.GAME_QUIT }, SyneRioService.Instance.logEvents);
		EngineHost.Frames(100);
		// TICK arrives only after the wait, by 100 more frames, and after GAME_QUIT.
		Assert.Equal(new[] { SyneRioLogEventType.GAME_QUIT, SyneRioLogEventType.TICK }, SyneRioService.Instance.logEvents);
	}
}
