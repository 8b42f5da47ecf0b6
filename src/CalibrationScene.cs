/*
 * The first scene's settings, set on its object: the scene to load once the band is calibrated,
 * the store's app keys for Android and iOS, vendor ID and security key, and whether the scene only
 * shows the logo. Awake copies them into the statics CalibrationConnect reads, so they outlive the
 * scene.
 */
using UnityEngine;

public class CalibrationScene : MonoBehaviour
{
    public string NextGameSceneName = string.Empty;
    public string AppAuthKeyAndroid = string.Empty;
    public string AppAuthKeyIos = string.Empty;
    public string VendorID = string.Empty;
    public string SecurityKey = string.Empty;
    public bool LogoScene = false;

    public static string sNextGameSceneName = string.Empty;
    public static string sAppAuthKeyAndroid = string.Empty;
    public static string sAppAuthKeyIos = string.Empty;
    public static string sVendorID = string.Empty;
    public static string sSecurityKey = string.Empty;
    static bool sLogoScene = false;

    public static bool isLogoScene()
    {
        return sLogoScene;
    }

    void Awake()
    {
        sNextGameSceneName = NextGameSceneName;
        sAppAuthKeyAndroid = AppAuthKeyAndroid;
        sAppAuthKeyIos = AppAuthKeyIos;
        sVendorID = VendorID;
        sSecurityKey = SecurityKey;
        sLogoScene = LogoScene;
    }
}
