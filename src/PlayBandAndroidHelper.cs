/*
 * Keeps one static bridge object for calling into Java code. It is registered through SetInstance.
 * Callers set JavaClass and then call CallFunction, as SyneRioAliPay does.
 */
using UnityEngine;

public abstract class PlayBandAndroidHelper : MonoBehaviour {
    [HideInInspector]
    public string JavaClass = "";
    [HideInInspector]
    public string Context = "mContext";

	public abstract void CallFunction(string FuncName, params object[] paramaters);
	public abstract R CallFunction<R>(string FuncName, params object[] paramaters);
	
	private static PlayBandAndroidHelper Instance;
	
	public static void SetInstance(PlayBandAndroidHelper instance){
		Instance = instance;
	}

    public static PlayBandAndroidHelper GetInstance(){
        // If nothing was registered, this logs an error and still returns null, so callers fail on
        // their next member access.
        if (Instance == null)
        {
            Debug.LogError("bandlog PlayBandAndroidHelper GetInstance error: Instance is null, forgot set it ?");
        }
        return Instance;
    }
}
