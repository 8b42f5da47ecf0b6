// Stands in for the game store's billing and sign-in service (a remote service the store SDK talks
// to). This one keeps accounts, SMS codes (it "sends" a code by writing it to the log), tokens, a
// catalogue of games read from stubs/games.txt and purchases in memory, and answers each request
// on a later frame. It answers unpaid: every wallet holds 0 coins and no recharge completes (an
// order hands the payment to SyneRioAliPay, which never pays). Only tests may put coins in a wallet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

public class SyneRioService
{
	public static SyneRioService Instance = new SyneRioService();

	public string AppAuthKey = "";
	public string VendorID = "";
	public string SecurityKey = "";
	public string Token = "";

	Dictionary<string, string> _passwords = new Dictionary<string, string>();
	Dictionary<string, string> _smsCodes = new Dictionary<string, string>();
	Dictionary<string, string> _tokens = new Dictionary<string, string>();
	List<SyneRioGameInfo> _games = new List<SyneRioGameInfo>();
	List<SyneRioPurchaseHistoryInfo> _purchases = new List<SyneRioPurchaseHistoryInfo>();
	List<string> _reported = new List<string>();
	System.Random _random = new System.Random();
	SyneRioServiceAnswers _answers;

	// Wallet store: account → coins. Main code never adds to it.
	internal Dictionary<string, double> wallets = new Dictionary<string, double>();
	// Log events received, for a test to see what reached the service.
	internal List<SyneRioLogEventType> logEvents = new List<SyneRioLogEventType>();

	public SyneRioService()
	{
		string path = Path.Combine(AppContext.BaseDirectory, "stubs", "games.txt");
		if (!File.Exists(path))
			return;
		foreach (string line in File.ReadAllLines(path))
		{
			string[] f = line.Split('|');
			if (line.StartsWith("#") || f.Length < 6)
				continue;
			SyneRioGameInfo game = new SyneRioGameInfo();
			game.id = f[0]; game.name = f[1]; game.vendorID = f[2]; game.vendorName = f[3];
			game.price = double.Parse(f[4], System.Globalization.CultureInfo.InvariantCulture);
			game.type = f[5];
			_games.Add(game);
		}
	}

	// ---- Auth ----
	public void SignInByPhone(string phone, string password, Action<SyneRioSignInResponse> callback) { Post(delegate { SignIn(phone, password, callback); }); }
	public void SignInByEmail(string email, string password, Action<SyneRioSignInResponse> callback) { Post(delegate { SignIn(email, password, callback); }); }

	public void SignUpByPhone(string phone, string password, string code, Action<SyneRioSignUpResponse> callback)
	{
		Post(delegate {
			SyneRioSignUpResponse response = new SyneRioSignUpResponse();
			string sent;
			if (!_smsCodes.TryGetValue(phone, out sent) || sent != code)
				Fail(response, SyneRioStatusCode.BAD_REQUEST, SyneRioErrCode.INVALID_SMS_CODE);
			else
			{
				SignUp(phone, password, response);
				if (response.OKRequest()) _smsCodes.Remove(phone);
			}
			Reply(callback, response);
		});
	}

	public void SignUpByEmail(string email, string password, Action<SyneRioSignUpResponse> callback)
	{
		Post(delegate {
			SyneRioSignUpResponse response = new SyneRioSignUpResponse();
			SignUp(email, password, response);
			Reply(callback, response);
		});
	}

	public void RequestSMSCode(string phone, Action<SyneRioRequestSMSCodeResponse> callback)
	{
		Post(delegate {
			string code = _random.Next(100000, 1000000).ToString();
			_smsCodes[phone] = code;
			Debug.Log("SyneRioService SMS to " + phone + ": code " + code);
			SyneRioRequestSMSCodeResponse response = new SyneRioRequestSMSCodeResponse();
			Succeed(response);
			Reply(callback, response);
		});
	}

	public void ResetPhonePassword(string phone, string password, string code, Action<SyneRioResetPasswordResponse> callback)
	{
		Post(delegate {
			SyneRioResetPasswordResponse response = new SyneRioResetPasswordResponse();
			string sent;
			if (!_passwords.ContainsKey(phone))
				Fail(response, SyneRioStatusCode.NOT_FOUND, SyneRioErrCode.ACCOUNT_NOT_EXIST);
			else if (!_smsCodes.TryGetValue(phone, out sent) || sent != code)
				Fail(response, SyneRioStatusCode.BAD_REQUEST, SyneRioErrCode.INVALID_SMS_CODE);
			else
			{
				_passwords[phone] = password;
				_smsCodes.Remove(phone);
				Succeed(response);
			}
			Reply(callback, response);
		});
	}

	public void SignOut(Action<SyneRioSignOutResponse> callback)
	{
		Post(delegate {
			SyneRioSignOutResponse response = new SyneRioSignOutResponse();
			if (User(response, callback) == null)
				return;
			_tokens.Remove(Token);
			Token = "";
			Succeed(response);
			Reply(callback, response);
		});
	}

	public void ExtendToken()
	{
		Post(delegate { User<SyneRioResponse>(new SyneRioResponse(), null); });
	}

	// ---- Log ----
	public void SendLogEvent(SyneRioLogEventType type, Action<SyneRioResponse> callback)
	{
		Post(delegate {
			SyneRioResponse response = new SyneRioResponse();
			if ((type == SyneRioLogEventType.USER_ONLINE || type == SyneRioLogEventType.USER_OFFLINE) && User(response, callback) == null)
				return;
			logEvents.Add(type);
			Debug.Log("SyneRioService log event " + type);
			Succeed(response);
			Reply(callback, response);
		});
	}

	// ---- Wallet; each returns false when there is no token to send ----
	public bool GetUserProfile(Action<SyneRioUserProfileResponse> callback)
	{
		return PostSigned(delegate {
			SyneRioUserProfileResponse response = new SyneRioUserProfileResponse();
			string user = User(response, callback);
			if (user == null)
				return;
			response.coins = Coins(user);
			response.nickName = user;
			if (!user.Contains("@")) response.phone = user;
			Succeed(response);
			Reply(callback, response);
		});
	}

	public bool QueryUserWallet(Action<SyneRioUserWalletResponse> callback)
	{
		return PostSigned(delegate {
			SyneRioUserWalletResponse response = new SyneRioUserWalletResponse();
			string user = User(response, callback);
			if (user == null)
				return;
			response.coins = Coins(user);
			Succeed(response);
			Reply(callback, response);
		});
	}

	public bool GetGameList(Action<SyneRioGameListResponse> callback)
	{
		return PostSigned(delegate {
			SyneRioGameListResponse response = new SyneRioGameListResponse();
			if (User(response, callback) == null)
				return;
			response.items.AddRange(_games);
			response.games = response.items;
			Succeed(response);
			Reply(callback, response);
		});
	}

	// ---- Game ----
	public void CheckPurchaseGame(string gameID, Action<SyneRioCheckPurchaseGameResponse> callback)
	{
		Post(delegate {
			SyneRioCheckPurchaseGameResponse response = new SyneRioCheckPurchaseGameResponse();
			string user = User(response, callback);
			SyneRioGameInfo game = user == null ? null : Game(user, gameID, response);
			if (game != null)
			{
				double coins = Coins(user);
				response.gameID = game.id; response.gameName = game.name; response.gameType = game.type; response.gamePrice = game.price;
				response.userCoins = coins;
				response.isEnough = coins >= game.price;
				response.requireCoins = Math.Max(0.0, game.price - coins);
				response.totalFee = response.requireCoins;
				Succeed(response);
			}
			if (user != null) Reply(callback, response);
		});
	}

	public void PurchaseGame(string gameID, Action<SyneRioPurchaseGameResponse> callback)
	{
		Post(delegate {
			SyneRioPurchaseGameResponse response = new SyneRioPurchaseGameResponse();
			string user = User(response, callback);
			SyneRioGameInfo game = user == null ? null : Game(user, gameID, response);
			if (game != null)
			{
				response.userName = user; response.gameID = game.id; response.gameName = game.name; response.gameType = game.type; response.gamePrice = game.price;
				response.beforeCoins = response.afterCoins = Coins(user);
				if (response.beforeCoins < game.price)
					Fail(response, SyneRioStatusCode.BAD_REQUEST, SyneRioErrCode.NOT_ENOUGH_COINS);
				else
				{
					response.afterCoins = Pay(user, game.price, Record(user, game.vendorName, "GAME", game.id, game.name, game.type, "", "", "", game.price));
					Succeed(response);
				}
			}
			if (user != null) Reply(callback, response);
		});
	}

	public void OrderGame(string gameID, Action<SyneRioOrderGameResponse> callback)
	{
		Post(delegate {
			SyneRioOrderGameResponse response = new SyneRioOrderGameResponse();
			string user = User(response, callback);
			SyneRioGameInfo game = user == null ? null : Game(user, gameID, response);
			if (game != null)
			{
				response.userName = user; response.gameID = game.id; response.gameName = game.name; response.gameType = game.type; response.gamePrice = game.price;
				response.beforeCoins = response.afterCoins = Coins(user);
				response.requireCoins = Math.Max(0.0, game.price - response.beforeCoins);
				response.totalFee = response.requireCoins * 100;
				SyneRioPurchaseHistoryInfo order = Record(user, game.vendorName, "GAME", game.id, game.name, game.type, "", "", "", game.price);
				Order(user, order, response);
			}
			if (user != null) Reply(callback, response);
		});
	}

	// ---- Item ----
	public void CheckPurchaseItem(string subject, string body, double price, Action<SyneRioCheckPurchaseItemResponse> callback)
	{
		Post(delegate {
			SyneRioCheckPurchaseItemResponse response = new SyneRioCheckPurchaseItemResponse();
			string user = User(response, callback);
			if (user == null)
				return;
			if (Owned(user, "ITEM", subject))
				Fail(response, SyneRioStatusCode.BAD_REQUEST, SyneRioErrCode.GAME_ALREADY_HAS);
			else
			{
				double coins = Coins(user);
				response.itemSubject = subject; response.itemBody = body; response.price = price;
				response.userCoins = coins;
				response.isEnough = coins >= price;
				response.requireCoins = Math.Max(0.0, price - coins);
				response.totalFee = response.requireCoins;
				Succeed(response);
			}
			Reply(callback, response);
		});
	}

	public void PurchaseItem(string itemID, string subject, string body, double price, Action<SyneRioPurchaseItemResponse> callback)
	{
		Post(delegate {
			SyneRioPurchaseItemResponse response = new SyneRioPurchaseItemResponse();
			string user = User(response, callback);
			if (user == null)
				return;
			response.userName = user; response.itemID = itemID; response.itemSubject = subject; response.itemBody = body; response.price = price;
			response.beforeCoins = response.afterCoins = Coins(user);
			if (Owned(user, "ITEM", subject))
				Fail(response, SyneRioStatusCode.BAD_REQUEST, SyneRioErrCode.GAME_ALREADY_HAS);
			else if (response.beforeCoins < price)
				Fail(response, SyneRioStatusCode.BAD_REQUEST, SyneRioErrCode.NOT_ENOUGH_COINS);
			else
			{
				response.afterCoins = Pay(user, price, Record(user, "", "ITEM", "", "", "", itemID, subject, body, price));
				Succeed(response);
			}
			Reply(callback, response);
		});
	}

	public void OrderItem(string itemID, string subject, string body, double price, Action<SyneRioOrderItemResponse> callback)
	{
		Post(delegate {
			SyneRioOrderItemResponse response = new SyneRioOrderItemResponse();
			string user = User(response, callback);
			if (user == null)
				return;
			response.userName = user; response.itemID = itemID; response.itemSubject = subject; response.itemBody = body; response.price = price;
			response.beforeCoins = response.afterCoins = Coins(user);
			response.requireCoins = Math.Max(0.0, price - response.beforeCoins);
			response.totalFee = response.requireCoins * 100;
			if (Owned(user, "ITEM", subject))
				Fail(response, SyneRioStatusCode.BAD_REQUEST, SyneRioErrCode.GAME_ALREADY_HAS);
			else
				Order(user, Record(user, "", "ITEM", "", "", "", itemID, subject, body, price), response);
			Reply(callback, response);
		});
	}

	// ---- Purchases ----
	public void GetPurchaseHistory(int offset, int limit, Action<SyneRioPurchaseHistoryResponse> callback)
	{
		Post(delegate {
			SyneRioPurchaseHistoryResponse response = new SyneRioPurchaseHistoryResponse();
			string user = User(response, callback);
			if (user == null)
				return;
			List<SyneRioPurchaseHistoryInfo> mine = _purchases.FindAll(p => p.userName == user);
			for (int i = offset; i < mine.Count && i < offset + limit; i++)
				response.items.Add(mine[i]);
			Succeed(response);
			Reply(callback, response);
		});
	}

	public void ReportDealIssue(string purchaseID, Action<SyneRioReportDealIssueResponse> callback)
	{
		Post(delegate {
			SyneRioReportDealIssueResponse response = new SyneRioReportDealIssueResponse();
			string user = User(response, callback);
			if (user == null)
				return;
			if (_purchases.Find(p => p.id == purchaseID && p.userName == user) == null)
				Fail(response, SyneRioStatusCode.NOT_FOUND, SyneRioErrCode.PURCHASE_NOT_FOUND);
			else if (_reported.Contains(purchaseID))
				Fail(response, SyneRioStatusCode.BAD_REQUEST, SyneRioErrCode.PURCHASE_IS_REPORTED);
			else
			{
				_reported.Add(purchaseID);
				Succeed(response);
			}
			Reply(callback, response);
		});
	}

	// ---- rules ----
	void SignIn(string account, string password, Action<SyneRioSignInResponse> callback)
	{
		SyneRioSignInResponse response = new SyneRioSignInResponse();
		string known;
		if (!_passwords.TryGetValue(account, out known))
			Fail(response, SyneRioStatusCode.NOT_FOUND, SyneRioErrCode.ACCOUNT_NOT_EXIST);
		else if (known != password)
			Fail(response, SyneRioStatusCode.UNAUTHENTICATED, SyneRioErrCode.LOGIN_FAILED);
		else
		{
			Token = Guid.NewGuid().ToString("N");
			_tokens[Token] = account;
			response.userName = account;
			response.token = Token;
			Succeed(response);
		}
		Reply(callback, response);
	}

	void SignUp(string account, string password, SyneRioSignUpResponse response)
	{
		if (_passwords.ContainsKey(account))
		{
			Fail(response, SyneRioStatusCode.BAD_REQUEST, SyneRioErrCode.USER_ALREADY_EXIST);
			return;
		}
		_passwords[account] = password;
		wallets[account] = 0;
		response.userName = account;
		Succeed(response);
	}

	// The account the held token belongs to; otherwise answers INVALID_TOKEN (to the caller and to
	// SyneRio.OnErrorResponse) and gives null.
	string User<T>(T response, Action<T> callback) where T : SyneRioResponse
	{
		string user;
		if (Token != null && _tokens.TryGetValue(Token, out user))
			return user;
		Fail(response, SyneRioStatusCode.UNAUTHENTICATED, SyneRioErrCode.INVALID_TOKEN);
		Reply(callback, response);
		if (SyneRio.OnErrorResponse != null)
			SyneRio.OnErrorResponse(response);
		return null;
	}

	SyneRioGameInfo Game(string user, string gameID, SyneRioResponse response)
	{
		SyneRioGameInfo game = _games.Find(g => g.id == gameID);
		if (game == null)
			Fail(response, SyneRioStatusCode.NOT_FOUND, SyneRioErrCode.GAME_NOT_FOUND);
		else if (Owned(user, "GAME", gameID))
			Fail(response, SyneRioStatusCode.BAD_REQUEST, SyneRioErrCode.GAME_ALREADY_HAS);
		else
			return game;
		return null;
	}

	bool Owned(string user, string type, string key)
	{
		return _purchases.Exists(p => p.userName == user && p.purchaseType == type && p.purchaseStatus == "PAID" &&
			(type == "GAME" ? p.gameID : p.itemSubject) == key);
	}

	double Coins(string user)
	{
		double coins;
		wallets.TryGetValue(user, out coins);
		return coins;
	}

	SyneRioPurchaseHistoryInfo Record(string user, string vendorName, string type, string gameID, string gameName, string gameType,
		string itemID, string itemSubject, string itemBody, double price)
	{
		SyneRioPurchaseHistoryInfo p = new SyneRioPurchaseHistoryInfo();
		p.id = "P" + (_purchases.Count + 1); p.userName = user; p.vendorName = vendorName; p.purchaseStatus = "UNPAID"; p.purchaseType = type;
		p.gameID = gameID; p.gameName = gameName; p.gameType = gameType; p.itemID = itemID; p.itemSubject = itemSubject; p.itemBody = itemBody;
		p.purchaseAt = Now(); p.price = price;
		_purchases.Add(p);
		return p;
	}

	double Pay(string user, double price, SyneRioPurchaseHistoryInfo purchase)
	{
		purchase.purchaseStatus = "PAID";
		wallets[user] = Coins(user) - price;
		return wallets[user];
	}

	// A recharge order: the payment goes to Alipay, which never pays here, so unless the wallet
	// already covers the price the order ends with NOT_ENOUGH_COINS.
	void Order(string user, SyneRioPurchaseHistoryInfo order, SyneRioResponse response)
	{
		if (Coins(user) >= order.price)
		{
			Pay(user, order.price, order);
			Succeed(response);
			return;
		}
		string orderInfo = "out_trade_no=\"" + order.id + "\"&subject=\"" + order.gameName + order.itemSubject + "\"&total_fee=\"" + (order.price - Coins(user)) + "\"";
		if (SyneRioAliPay.Instance != null)
			SyneRioAliPay.Instance.PayOrder(orderInfo, "sign=\"" + (orderInfo + SecurityKey).GetHashCode().ToString("x8") + "\"");
		Fail(response, SyneRioStatusCode.BAD_REQUEST, SyneRioErrCode.NOT_ENOUGH_COINS);
	}

	static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

	static void Succeed(SyneRioResponse response)
	{
		response.requestStatus = SyneRioRequestStatus.SUCCESSFUL;
		response.code = SyneRioStatusCode.SUCCESS;
	}

	static void Fail(SyneRioResponse response, SyneRioStatusCode code, SyneRioErrCode errCode)
	{
		response.requestStatus = SyneRioRequestStatus.FAILED;
		response.code = code;
		response.errCode = errCode;
	}

	static void Reply<T>(Action<T> callback, T response) where T : SyneRioResponse
	{
		response.time = Now();
		if (callback != null)
			callback(response);
	}

	// ---- answers on a later frame ----
	bool PostSigned(Action request)
	{
		if (string.IsNullOrEmpty(Token))
			return false;
		Post(request);
		return true;
	}

	void Post(Action request)
	{
		if (_answers == null)
		{
			GameObject go = new GameObject("SyneRioService");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_answers = go.AddComponent<SyneRioServiceAnswers>();
		}
		_answers.Post(request);
	}
}

// Runs the service's requests on a frame after the one they were made in.
public class SyneRioServiceAnswers : MonoBehaviour
{
	List<KeyValuePair<int, Action>> _requests = new List<KeyValuePair<int, Action>>();

	public void Post(Action request)
	{
		_requests.Add(new KeyValuePair<int, Action>(Time.frameCount, request));
	}

	void Update()
	{
		List<KeyValuePair<int, Action>> due = _requests.FindAll(r => r.Key < Time.frameCount);
		_requests.RemoveAll(r => r.Key < Time.frameCount);
		foreach (KeyValuePair<int, Action> r in due)
			r.Value();
	}
}
