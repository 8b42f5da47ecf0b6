/*
 * Connects calibration to starting the game. On start it checks that a next scene name was set and
 * copies the platform key, vendor ID and security key from CalibrationScene into the payment
 * class's static settings. It then waits for the calibration UI's calibrated event. When that
 * event fires, the next game scene is loaded and two page log events are sent.
 */
using UnityEngine;

using CP.GDBM;
using SimpleJSON;
using CP.Utils;
using GameStateMachine; 

public class CalibrationConnect : MonoBehaviour
{
    CalibrationUI caliUI;

	void Start () {
        if(string.IsNullOrEmpty(CalibrationScene.sNextGameSceneName))
        {
            Debug.LogError("Please Run CalibrationScene first, and set nextScene name !");
            return;
        }

        caliUI = GameObject.Find("CalibrationUI").GetComponent<CalibrationUI>();

        if ( SyneRio.Instance == null )
		{
			Debug.LogError("CalibrationConnect Start() error: SyneRio.Instance == nul");
            GameObject.Find("SyneRio").SetActive(false);
		}
        else if ( !CalibrationScene.isLogoScene() )
        {
            //设置appAuthKey
            if ( Application.platform == RuntimePlatform.Android )
            {
                SyneRio.AppAuthKey = CalibrationScene.sAppAuthKeyAndroid;
            }
            else if ( Application.platform == RuntimePlatform.IPhonePlayer )
            {
                SyneRio.AppAuthKey = CalibrationScene.sAppAuthKeyIos;
            }
            else
            {
                SyneRio.AppAuthKey = string.Empty;
            }
        
            //设置VendorID
            SyneRio.VendorID = CalibrationScene.sVendorID;

            //设置通讯录密钥
            SyneRio.SecurityKey = CalibrationScene.sSecurityKey;
        }

        // Removing the handler before adding it keeps StartGame subscribed only once, even if
        // Start runs again on the same UI.
        caliUI.OnCalibratedEvent -= StartGame;
        caliUI.OnCalibratedEvent += StartGame;
	}

    void StartGame() 
    {
        // Unsubscribing first means a repeated calibrated event cannot load the scene a second
        // time.
        caliUI.OnCalibratedEvent -= StartGame;
        //进入游戏场景
        Application.LoadLevel(CalibrationScene.sNextGameSceneName);

        SyneRio.SendLogEvent(SyneRioLogEventType.ePageEndCalibrate);
        SyneRio.SendLogEvent(SyneRioLogEventType.ePageBeginGuide);
    }
    
}
