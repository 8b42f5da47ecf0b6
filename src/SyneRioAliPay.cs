/*
 * Sends a prepared order and signature to the platform's native payment plugin. On Android it goes
 * through the shared PlayBandAndroidHelper to a fixed Java class, and on iOS through the native
 * payOrderIOS function together with the URL scheme. Any other platform only gets an error log.
 * SyneRio.URLScheme reads and writes the scheme through Instance, so that instance must have woken
 * first.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class SyneRioAliPay : MonoBehaviour
{
    public static SyneRioAliPay Instance;

    string _strJavaClass = "com.lusifar.alipay.alipayclientpluginandroid.AlipayPlugin";
    /// <summary>
    /// Default scheme handed to the iOS payment call, unless it is replaced through URLScheme.
    /// </summary>
    string _urlScheme = "SyneRioSDK";

    /// <summary>
    /// __Internal binds to a function linked statically into the app, the form used for native
    /// plugins on iOS.
    /// </summary>
    [DllImport ("__Internal", EntryPoint = "payOrderIOS")]
    public static extern void payOrderIOS (string orderInfo, string signInfo, string urlScheme);
       
    public string URLScheme
    {
        get
        {
            return _urlScheme;
        }
        set
        {
            _urlScheme = value;
        }
    }

    // Use this for initialization
    void Awake ()
    {
		Instance = this;
    }

    public void PayOrder(string orderInfo, string signInfo)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            PayOrderAndroid(orderInfo, signInfo);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PayOrderIos(orderInfo, signInfo);
        }
        else
        {
            Debug.LogError("SyneRioAlipay PayOrder error: unsuppor platform !");
        }
    }

    public void PayOrderAndroid(string orderInfo, string signInfo)
    {
        object[] paramaters = new object[2];
        paramaters[0] = orderInfo;
        paramaters[1] = signInfo;
        
        // The helper is shared with other callers, so JavaClass is set again before every call
        // rather than once.
        PlayBandAndroidHelper.GetInstance().JavaClass = _strJavaClass;
        PlayBandAndroidHelper.GetInstance().CallFunction("payOrder", paramaters);

        Debug.Log("bandlog call PayOrderAndroid orderInfo=" + orderInfo + " signInfo=" + signInfo);
    }

    public string GetAndroidDeviceModel()
    {
        string ret = "";
        PlayBandAndroidHelper.GetInstance().JavaClass = _strJavaClass;
        // Uses the same Java class as payment, so it depends on the helper being registered.
        ret = PlayBandAndroidHelper.GetInstance().CallFunction<string>("getDeviceModel");
        Debug.Log("bandlog call GetAndroidDeviceModel ret=" + ret);
        return ret;
    }
  
    public void PayOrderIos(string orderInfo, string signInfo)
    {
        payOrderIOS(orderInfo, signInfo, URLScheme);
    }
}
