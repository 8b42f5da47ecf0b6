/// <summary>
/// Status and error codes for a game store service. The first enum holds HTTP-style status values.
/// The second holds detailed errors, each built as a category base plus an offset. The last two
/// enums hold request outcomes and log event kinds, and their defaults are FAILED and NONE.
/// </summary>
public enum SyneRioStatusCode
{
    SUCCESS = 200,
    BAD_REQUEST = 400,
    UNAUTHENTICATED = 401,
    UNAUTHORIZED = 403,
    NOT_FOUND = 404,
    INTERNAL_ERROR = 500,
}

public enum SyneRioErrCode
{
	/// <summary>
	/// The base members are values of this enum too, so a base and the first code in its category
	/// share one number. For example, 2400 is both BASE_GAME and GAME_NOT_FOUND, and Enum.ToString
	/// may return either name for it.
	/// </summary>
	BASE_COMMON	            = 1100,
	BASE_AUTH		        = 1200,
    BASE_RESOURCE           = 2000,
    BASE_PRODUCTS           = 2200,
    BASE_ORDERS             = 2300,
    BASE_GAME               = 2400,
    BASE_PURCHASES          = 2500,
    BASE_ISSUES             = 2600,
    BASE_ACTIVITIES         = 2700,

    //通用错误
    UNKNOWN_ERROR           = BASE_COMMON + 0,
    NOT_ENOUGH_COINS        = BASE_COMMON + 1,
    INCORRECT_PARAMETER     = BASE_COMMON + 2,

	//认证错误
    LOST_ACCOUNT_FIELD      = BASE_AUTH + 0,
    LOST_PASSWORD_FIELD     = BASE_AUTH + 1,
    ACCOUNT_NOT_EXIST       = BASE_AUTH + 2,
	LOGIN_FAILED            = BASE_AUTH + 3,
    LOGOUT_FAILED           = BASE_AUTH + 4,
	/// <summary>
	/// Each code is its base plus the offset, so INVALID_TOKEN is 1200 + 5 = 1205, and the
	/// authentication block runs up to SERVICE_TIMEOUT at 1214.
	/// </summary>
	INVALID_TOKEN           = BASE_AUTH + 5,
    USER_ALREADY_EXIST      = BASE_AUTH + 6,
    INVALID_SMS_CODE        = BASE_AUTH + 7,
    LOST_SMS_CODE_FIELD     = BASE_AUTH + 8,
    INVALID_EMAIL           = BASE_AUTH + 9,
    INVALID_PHONE           = BASE_AUTH + 10,
    SEND_SMS_FAILED         = BASE_AUTH + 11,
    USER_NOT_FOUND          = BASE_AUTH + 12,
    VENDOR_NOT_FOUND        = BASE_AUTH + 13,
    SERVICE_TIMEOUT         = BASE_AUTH + 14,

    //商品错误
    PRODUCT_NOT_FOUND       = BASE_PRODUCTS + 0,
    /// <summary>
    /// COINS_LESS_THEN_ONE is 2201, one above PRODUCT_NOT_FOUND.
    /// </summary>
    COINS_LESS_THEN_ONE     = BASE_PRODUCTS + 1,

    //订单信息
    ORDER_NOT_FOUND                 = BASE_ORDERS + 0,
    LOST_ORDER_ID                   = BASE_ORDERS + 1,
    PRODUCT_ORDER_CREATE_FAILED     = BASE_ORDERS + 2,
    GAME_ORDER_CREATE_FAILED        = BASE_ORDERS + 3,
    GAME_ORDER_NO_NEED_STORE_COINS  = BASE_ORDERS + 4,
    ITEM_ORDER_CREATE_FAILED        = BASE_ORDERS + 5,
    ITEM_ORDER_NO_NEED_STORE_COINS  = BASE_ORDERS + 6,

    //游戏信息
    GAME_NOT_FOUND                  = BASE_GAME + 0,
    GAME_ALREADY_HAS                = BASE_GAME + 1,
    GAME_PURCHASE_FAILED            = BASE_GAME + 2,
    GAME_INVALID_EVENT_TYPE         = BASE_GAME + 3,
    GAME_REQUIRED_BAND_MAC          = BASE_GAME + 4,
    ITEM_PURCHASE_FAILED            = BASE_GAME + 5,
    ITEM_PRICE_INVALID              = BASE_GAME + 6,
    ITEM_ORDER_NUMBER_EMPTY         = BASE_GAME + 7,
    ITEM_SUBJECT_EMPTY              = BASE_GAME + 8,
    ITEM_BODY_EMPTY                 = BASE_GAME + 9,

    //购买错误
    PURCHASE_NOT_FOUND              = BASE_PURCHASES + 0,

    //问题报告
    PURCHASE_IS_REPORTED            = BASE_ISSUES + 0,

    //游戏行为
    ACTIVITIES_UNKNOWN                  = BASE_ACTIVITIES + 0,
    ACTIVITIES_INVALID_EVENT_TYPE       = BASE_ACTIVITIES + 1,
    ACTIVITIES_REQUIRED_BAND_MAC        = BASE_ACTIVITIES + 2,
    ACTIVITIES_REQUIRED_DEVICE_SERIAL   = BASE_ACTIVITIES + 3,
}

public enum SyneRioRequestStatus
{
    FAILED                                  = 0,
    /// <summary>
    /// A value of 0 is also default(SyneRioRequestStatus), so a status that was never set reads as
    /// FAILED.
    /// </summary>
    SUCCESSFUL                              = 1,
    NOT_SUPPORTED                           = 2,
}

public enum SyneRioLogEventType
{
    NONE = 0,
    /// <summary>
    /// After NONE the members count up implicitly, from GAME_OPEN at 1 to TICK at 9, so inserting
    /// or reordering members renumbers every later one.
    /// </summary>
    GAME_OPEN,
    GAME_QUIT,
    GAME_CONNECT,
    GAME_DISCONNECT,
    USER_SIGNIN,
    USER_SIGNOUT,
    USER_ONLINE,
    USER_OFFLINE,
    TICK,
    ePageEndCalibrate,
    ePageBeginGuide,
}
