// One test a job of the store SDK, run from SyneRio's calls and the panels' buttons.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from StoreKit.Reset and follows the visible panel through StoreKit.Shown, where
/// an empty string means none. Checks on a request's outcome come after StoreKit.Settle, and
/// StoreKit.Dismissed counts how often the whole UI was closed.
/// </summary>
public class StoreJobTests
{
	/// <summary>
	/// Two accounts, one by phone and one by email, so the tests cover both kinds of account name.
	/// </summary>
	public const string PhoneA = "13800000001", MailB = "b@mail.com";

	/// <summary>
	/// The signed-in user name that the SDK keeps in PlayerPrefs.
	/// </summary>
	static string User() { return PlayerPrefs.GetString("SyneRio_SignIn_UserName"); }

	[Fact]
	public void SignIn_ByPhoneAfterAWrongPassword_CachedToken_ThenByEmail()
	{
		StoreKit.Reset();
		StoreKit.Account(PhoneA, "pa");
		StoreKit.Account(MailB, "pb");
		List<string> signedIn = new List<string>();
		// Only responses that pass OKRequest are recorded, so the wrong-password attempt adds
		// nothing to signedIn.
		SyneRio.OnSignInResponse += r => { if (r.OKRequest()) signedIn.Add(r.userName); };

		SyneRio.SignIn();
		Assert.Equal("SignIn", StoreKit.Shown());
		SyneRioUIPanelSignIn.Instance.inputAccount.text = PhoneA;
		SyneRioUIPanelSignIn.Instance.inputPassword.text = "bad";
		// The wrong password is expected to bring up the password-failed panel. Its input button
		// returns to sign-in with the account still filled, so only the password is typed again.
		SyneRioUIPanelSignIn.Instance.ButtonSignInClick();
		StoreKit.Settle();
		SyneRioUIPanelSignInPasswordFailed.Instance.ButtonInputClick();
		SyneRioUIPanelSignIn.Instance.inputPassword.text = "pa";
		SyneRioUIPanelSignIn.Instance.ButtonSignInClick();
		StoreKit.Settle();
		// On success every panel closes, one dismissal is counted, the user and the service's
		// token are stored, and USER_ONLINE is logged exactly once.
		Assert.Equal("", StoreKit.Shown());
		Assert.Equal(1, StoreKit.Dismissed);
		Assert.Equal(PhoneA, User());
		Assert.Equal(SyneRioService.Instance.Token, PlayerPrefs.GetString("SyneRio_SignIn_Token"));
		Assert.Single(SyneRioService.Instance.logEvents, SyneRioLogEventType.USER_ONLINE);

		// A live cached token signs in at once, without the panel.
		SyneRio.SignIn();
		Assert.Equal(new[] { PhoneA, PhoneA }, signedIn);
		Assert.Equal("", StoreKit.Shown());

		// DeleteAll drops the cached token, so this sign-in goes through the panel. Its response
		// adds MailB as the third entry.
		PlayerPrefs.DeleteAll();
		StoreKit.SignIn(MailB, "pb");
		Assert.Equal(MailB, signedIn[2]);
		Assert.Equal(MailB, User());
	}

	[Fact]
	public void SignUp_ByPhoneWithSmsCode_AndByEmail()
	{
		StoreKit.Reset();
		SyneRio.SignIn();
		SyneRioUIPanelSignIn.Instance.ButtonSignUpClick();
		Assert.Equal("SignUpPhone", StoreKit.Shown());
		SyneRioUIPanelSignUpPhone phone = SyneRioUIPanelSignUpPhone.Instance;
		phone.inputAccount.text = PhoneA;
		// Asking for a code starts a 60 s countdown in the SMS text. After Settle, StoreKit.Code
		// returns the code that was sent to that phone.
		phone.ButtonCodeClick();
		Assert.Equal("60s", phone.textSMS.text);
		StoreKit.Settle();
		phone.inputCode.text = StoreKit.Code(PhoneA);
		phone.inputPassword.text = "pa";
		phone.ButtonSignUpClick();
		// The sign-up button is disabled while the request is pending and enabled again once it
		// settles.
		Assert.False(phone.buttonSignUp.interactable);
		StoreKit.Settle();
		Assert.True(phone.buttonSignUp.interactable);
		Assert.Equal("", StoreKit.Shown());
		Assert.Equal(PhoneA, User());

		PlayerPrefs.DeleteAll();
		SyneRio.SignIn();
		SyneRioUIPanelSignIn.Instance.ButtonSignUpClick();
		// The phone sign-up panel's email button switches to email sign-up, which asks for no
		// code.
		phone.ButtonEmailClick();
		Assert.Equal("SignUpEmail", StoreKit.Shown());
		SyneRioUIPanelSignUpEmail mail = SyneRioUIPanelSignUpEmail.Instance;
		mail.inputAccount.text = MailB;
		mail.inputPassword.text = "pb";
		mail.ButtonSignUpClick();
		Assert.False(mail.buttonSignUp.interactable);
		StoreKit.Settle();
		Assert.Equal("", StoreKit.Shown());
		Assert.Equal(MailB, User());
	}

	[Fact]
	public void ResetPassword_ByPhoneWithSmsCode()
	{
		StoreKit.Reset();
		StoreKit.Account(PhoneA, "old");
		SyneRio.SignIn();
		SyneRioUIPanelSignIn.Instance.inputAccount.text = PhoneA;
		// The account typed on sign-in carries over to the find-password panel, and the code
		// request uses it.
		SyneRioUIPanelSignIn.Instance.ButtonPasswordClick();
		Assert.Equal("FindPasswordPhone", StoreKit.Shown());
		SyneRioUIPanelFindPasswordPhone find = SyneRioUIPanelFindPasswordPhone.Instance;
		find.ButtonCodeClick();
		StoreKit.Settle();
		find.inputCode.text = StoreKit.Code(PhoneA);
		find.inputPassword.text = "new";
		find.ButtonDoneClick();
		Assert.False(find.buttonDone.interactable);
		StoreKit.Settle();
		// After the reset, sign-in shows again with the account filled in, and only the new
		// password signs in.
		Assert.Equal("SignIn", StoreKit.Shown());
		Assert.Equal(PhoneA, SyneRioUIPanelSignIn.Instance.inputAccount.text);

		StoreKit.SignIn(PhoneA, "new");
		Assert.Equal("", StoreKit.Shown());
		Assert.Equal(PhoneA, User());
	}

	[Fact]
	public void SignOut_SendsOffline_SignsOut_ShowsSignIn_ForTwoAccounts()
	{
		StoreKit.Reset();
		StoreKit.Account(PhoneA, "pa");
		StoreKit.Account(MailB, "pb");
		StoreKit.SignIn(PhoneA, "pa");

		// Sign-out logs USER_OFFLINE, deletes the cached token and shows sign-in. The second
		// account's sign-out logs a second USER_OFFLINE.
		SyneRio.SignOut();
		StoreKit.Settle();
		Assert.Contains(SyneRioLogEventType.USER_OFFLINE, SyneRioService.Instance.logEvents);
		Assert.False(PlayerPrefs.HasKey("SyneRio_SignIn_Token"));
		Assert.Equal("SignIn", StoreKit.Shown());

		StoreKit.SignIn(MailB, "pb");
		Assert.Equal(MailB, User());
		SyneRio.SignOut();
		StoreKit.Settle();
		Assert.Equal("SignIn", StoreKit.Shown());
		Assert.Equal(2, SyneRioService.Instance.logEvents.FindAll(e => e == SyneRioLogEventType.USER_OFFLINE).Count);
	}

	[Fact]
	public void UserProfile_Wallet_GameList()
	{
		StoreKit.Reset();
		StoreKit.Account(PhoneA, "pa");
		StoreKit.Account(MailB, "pb");
		SyneRioUserProfileResponse profile = null;
		SyneRioUserWalletResponse wallet = null;
		SyneRioGameListResponse list = null;
		SyneRio.OnUserProfileResponse = r => profile = r;
		SyneRio.OnUserWalletResponse = r => wallet = r;
		SyneRio.OnGameListResponse = r => list = r;
		// Without a signed-in user the profile request returns false at once. Once signed in, each
		// query returns true and its handler gets the answer after Settle.
		Assert.False(SyneRio.GetUserProfile());

		StoreKit.SignIn(PhoneA, "pa");
		Assert.True(SyneRio.GetUserProfile());
		Assert.True(SyneRio.QueryUserWallet());
		Assert.True(SyneRio.GetGameList());
		StoreKit.Settle();
		// A new account's profile uses the account name as its nickname and has zero coins. The
		// game list holds three games, with the first priced at 6.
		Assert.Equal(PhoneA, profile.nickName);
		Assert.Equal(0, profile.coins);
		Assert.Equal(0, wallet.coins);
		Assert.Equal(new[] { "Swing Golf", "Putt Master", "Table Tennis" }, list.items.ConvertAll(g => g.name));
		Assert.Equal(6, list.items[0].price);

		PlayerPrefs.DeleteAll();
		StoreKit.SignIn(MailB, "pb");
		SyneRio.GetUserProfile();
		StoreKit.Settle();
		Assert.Equal(MailB, profile.nickName);
	}

	[Fact]
	public void BuyGame_OrderEndsUnpaid_FeedbackFromHistory_PaidWalletBuys()
	{
		StoreKit.Reset(RuntimePlatform.Android);
		StoreKit.Account(PhoneA, "pa");
		StoreKit.Account(MailB, "pb");
		StoreKit.SignIn(PhoneA, "pa");
		SyneRioGameInfo game = StoreKit.Game("G1001");

		// With an empty wallet the order panel opens rather than the purchase panel, and its
		// warning and button texts are checked against the 6-coin price.
		SyneRio.PurchaseGame(game);
		StoreKit.Settle();
		Assert.Equal("OrderGame", StoreKit.Shown());
		SyneRioUIPanelOrderGame order = SyneRioUIPanelOrderGame.Instance;
		Assert.Equal("Swing Golf", order.textTitle.text);
		Assert.Equal("还需充值6豚鼠币", order.textWarnning.text);
		Assert.Equal("使用支付宝充值6元", order.textPurchaseButton.text);
		// The top-up call goes through the payment plugin, which StoreKit.Log records. The order
		// still fails, so the status panel shows the NOT_ENOUGH_COINS code.
		order.ButtonPurchaseClick();
		StoreKit.Settle();
		Assert.Contains(StoreKit.Log, l => l.StartsWith("AlipayPlugin payOrder"));
		Assert.Equal("PurchaseStatus", StoreKit.Shown());
		Assert.Equal("商品购买失败", SyneRioUIPanelPurchaseStatus.Instance.textTitle.text);
		Assert.Equal("错误代码：NOT_ENOUGH_COINS", SyneRioUIPanelPurchaseStatus.Instance.textContent.text);
		SyneRioUIPanelPurchaseStatus.Instance.ButtonOKClick();

		SyneRio.PurchaseGame(game);
		StoreKit.Settle();
		// Feedback lists past orders, and the first is the unpaid Swing Golf order. Reporting it
		// disables the button until it settles, and the wallet stays at 0.
		order.ButtonFeedbackClick();
		StoreKit.Settle();
		Assert.Equal("Feedback", StoreKit.Shown());
		SyneRioUIPanelFeedback feedback = SyneRioUIPanelFeedback.Instance;
		Assert.Equal("Swing Golf 6豚鼠币 UNPAID", feedback.dropdownItems.options[0].text);
		feedback.ButtonReportClick();
		Assert.False(feedback.buttonReport.interactable);
		StoreKit.Settle();
		Assert.Equal("反馈成功", SyneRioUIPanelPurchaseStatus.Instance.textTitle.text);
		Assert.Equal(0, SyneRioService.Instance.wallets[PhoneA]);

		// Only a test funds a wallet: then the purchase panel, and the game is bought.
		StoreKit.GiveCoins(MailB, 10);
		PlayerPrefs.DeleteAll();
		StoreKit.SignIn(MailB, "pb");
		SyneRio.PurchaseGame(game);
		StoreKit.Settle();
		Assert.Equal("PurchaseGame", StoreKit.Shown());
		// MailB holds 10 coins, so the 6-coin game leaves 4, which both the panel text and the
		// wallet show.
		Assert.Equal("使用6豚鼠币，剩余4豚鼠币", SyneRioUIPanelPurchaseGame.Instance.textWarnning.text);
		SyneRioUIPanelPurchaseGame.Instance.ButtonPurchaseClick();
		StoreKit.Settle();
		Assert.Equal("商品购买成功", SyneRioUIPanelPurchaseStatus.Instance.textTitle.text);
		Assert.Equal(4, SyneRioService.Instance.wallets[MailB]);
	}

	[Fact]
	public void BuyItem_OrderEndsUnpaid_PaidWalletBuys()
	{
		StoreKit.Reset();
		StoreKit.Account(PhoneA, "pa");
		StoreKit.Account(MailB, "pb");
		StoreKit.SignIn(PhoneA, "pa");
		// The caller sets an item's price here, at 2 coins.
		SyneRioItemInfo item = new SyneRioItemInfo { id = "I1", subject = "Gold Club", body = "longer drives", price = 2 };

		SyneRio.PurchaseItem(item);
		StoreKit.Settle();
		Assert.Equal("OrderItem", StoreKit.Shown());
		Assert.Equal("Gold Club", SyneRioUIPanelOrderItem.Instance.textTitle.text);
		Assert.Equal("还需充值2豚鼠币", SyneRioUIPanelOrderItem.Instance.textWarnning.text);
		SyneRioUIPanelOrderItem.Instance.ButtonPurchaseClick();
		StoreKit.Settle();
		Assert.Equal("PurchaseStatus", StoreKit.Shown());
		Assert.Equal("错误代码：NOT_ENOUGH_COINS", SyneRioUIPanelPurchaseStatus.Instance.textContent.text);

		// MailB gets 5 coins, so buying the 2-coin item leaves 3. Clearing PlayerPrefs forces a
		// fresh sign-in as MailB.
		StoreKit.GiveCoins(MailB, 5);
		PlayerPrefs.DeleteAll();
		SyneRioUIPanelPurchaseStatus.Instance.ButtonOKClick();
		StoreKit.SignIn(MailB, "pb");
		SyneRio.PurchaseItem(item);
		StoreKit.Settle();
		Assert.Equal("PurchaseItem", StoreKit.Shown());
		SyneRioUIPanelPurchaseItem.Instance.ButtonPurchaseClick();
		StoreKit.Settle();
		Assert.Equal("商品购买成功", SyneRioUIPanelPurchaseStatus.Instance.textTitle.text);
		Assert.Equal(3, SyneRioService.Instance.wallets[MailB]);
	}

	[Fact]
	public void LogEvents_HeldUntilLocationKnown()
	{
		StoreKit.Reset();
		// With location stopped, both events stay held through 40 frames. Once location starts,
		// they are sent in the order they were logged.
		Input.location.Stop();
		SyneRio.SendLogEvent(SyneRioLogEventType.GAME_OPEN);
		SyneRio.SendLogEvent(SyneRioLogEventType.ePageEndCalibrate);
		EngineHost.Frames(40);
		Assert.Empty(SyneRioService.Instance.logEvents);

		Input.location.Start();
		StoreKit.Settle();
		Assert.Equal(new[] { SyneRioLogEventType.GAME_OPEN, SyneRioLogEventType.ePageEndCalibrate }, SyneRioService.Instance.logEvents);
	}

	[Fact]
	public void InvalidToken_ShowsErrorReport_ThenSignIn()
	{
		StoreKit.Reset();
		StoreKit.Account(PhoneA, "pa");
		// A stored token, user name and current time look like a live cached sign-in, so SignIn
		// uses the token. The service rejects it, so the error panel shows and the token is
		// deleted.
		PlayerPrefs.SetString("SyneRio_SignIn_Token", "stale");
		PlayerPrefs.SetString("SyneRio_SignIn_UserName", PhoneA);
		PlayerPrefs.SetString("SyneRio_SignIn_SysTime", System.DateTime.Now.Ticks.ToString());

		SyneRio.SignIn();
		StoreKit.Settle();
		Assert.Equal("ErrorReport", StoreKit.Shown());
		Assert.Equal("用户登入权限失效，请重新登入", SyneRioUIPanelErrorReport.Instance.textContent.text);
		Assert.False(PlayerPrefs.HasKey("SyneRio_SignIn_Token"));
		// OK on the error panel leads to sign-in. A fresh sign-in then stores the service's token
		// and logs USER_ONLINE once.
		SyneRioUIPanelErrorReport.Instance.ButtonOKClick();
		Assert.Equal("SignIn", StoreKit.Shown());

		StoreKit.SignIn(PhoneA, "pa");
		Assert.Equal("", StoreKit.Shown());
		Assert.Equal(SyneRioService.Instance.Token, PlayerPrefs.GetString("SyneRio_SignIn_Token"));
		Assert.Single(SyneRioService.Instance.logEvents, SyneRioLogEventType.USER_ONLINE);
	}

	[Fact]
	public void Navigation_Show_Back_Keys_BackgroundTaps_Dismiss()
	{
		// Panels form a back stack: email sign-up goes back to phone sign-up, then to sign-in.
		// Calling SignIn while sign-in already shows leaves it as it is.
		StoreKit.Reset(RuntimePlatform.WindowsPlayer);
		SyneRio.SignIn();
		SyneRioUIPanelSignIn.Instance.ButtonSignUpClick();
		SyneRioUIPanelSignUpPhone.Instance.ButtonEmailClick();
		Assert.Equal("SignUpEmail", StoreKit.Shown());
		SyneRioUIManager.Instance.BackPanel();
		Assert.Equal("SignUpPhone", StoreKit.Shown());
		SyneRioUIManager.Instance.BackPanel();
		Assert.Equal("SignIn", StoreKit.Shown());
		SyneRio.SignIn();
		Assert.Equal("SignIn", StoreKit.Shown());

		// On Windows, Escape closes the whole UI and counts one dismissal. On the macOS editor, a
		// background tap does the same and counts the second.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.Equal("", StoreKit.Shown());
		Assert.False(SyneRioUIManager.Instance.IsShow());
		Assert.Equal(1, StoreKit.Dismissed);

		Application.platform = RuntimePlatform.OSXEditor;
		SyneRio.SignIn();
		SyneRioUIPanelSignIn.Instance.ButtonBGClick();
		Assert.Equal("", StoreKit.Shown());
		Assert.Equal(2, StoreKit.Dismissed);

		// The phone's back key on a purchase panel asks before leaving; "again" goes back.
		Application.platform = RuntimePlatform.Android;
		// On Android, Escape on a purchase panel opens the purchase-failed panel instead of
		// closing, and Again returns to the order. On iPhone, a background tap followed by Cancel
		// on the failed panel closes everything, the third dismissal.
		SyneRioUIPanelOrderGame.Instance.init();
		SyneRioUIPanelOrderGame.Instance.Show();
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.Equal("PurchaseFailed", StoreKit.Shown());
		SyneRioUIPanelPurchaseFailed.Instance.ButtonAgainClick();
		Assert.Equal("OrderGame", StoreKit.Shown());
		Application.platform = RuntimePlatform.IPhonePlayer;
		SyneRioUIPanelOrderGame.Instance.ButtonBGClick();
		SyneRioUIPanelPurchaseFailed.Instance.ButtonCancelClick();
		Assert.Equal("", StoreKit.Shown());
		Assert.Equal(3, StoreKit.Dismissed);
	}
}
