/*
 * Regex checks for the sign-in and sign-up panels, reached through the static Instance; Start also
 * turns on the location service, and OKDeviceLBS is true only once its status reaches Running.
 */
using UnityEngine;
using System.Text.RegularExpressions;

//====================================================
public class SyneRioUtility : MonoBehaviour
{
    public static SyneRioUtility Instance;

    //===============================================
    // 全局函数
    //===============================================
    void Awake()
    {
        Instance = this;
    }

    //===============================================
    void Start()
    {
        //开启定位
        Input.location.Start();
    }

    //===============================================
    // 全为数字时按手机号处理
    //===============================================
    public bool IsPhoneText(string text)
    {
        // \Z also accepts one trailing newline, so "123\n" counts as digits.
        return Regex.IsMatch(text, @"\A[0-9]+\Z");
    }

    //===============================================
    // 11位手机号
    //===============================================
    public bool IsMatchPhoneFormat(string text)
    {
        // Eleven digits starting with 1: "13812345678" passes, while "23812345678" and the
        // ten-digit "1381234567" fail.
        return Regex.IsMatch(text, @"\A1[0-9]{10}\Z");
    }

    //===============================================
    public bool IsMatchEmailFormat(string text)
    {
        return Regex.IsMatch(text, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
    }

    //===============================================
    // 定位是否可用
    //===============================================
    public bool OKDeviceLBS()
    {
        return Input.location.status == LocationServiceStatus.Running;
    }
}
