/*
 * The Android helper the band and the payment code call Java through: each call goes to the
 * object held in the static field Context of the Java class JavaClass.
 */
using UnityEngine;

public class PlayBandAndroidJavaHelper : PlayBandAndroidHelper
{
	public override void CallFunction(string FuncName, params object[] paramaters)
	{
		AndroidJavaObject context = new AndroidJavaClass(JavaClass).GetStatic<AndroidJavaObject>(Context);
		context.Call(FuncName, paramaters);
	}

	public override R CallFunction<R>(string FuncName, params object[] paramaters)
	{
		AndroidJavaObject context = new AndroidJavaClass(JavaClass).GetStatic<AndroidJavaObject>(Context);
		return context.Call<R>(FuncName, paramaters);
	}
}
