/*
 * Runs a callback after a delay by starting a coroutine on a MonoBehaviour the caller passes in.
 * The coroutine waits with WaitForSeconds and then calls the action. There are overloads for zero
 * to four typed arguments, and each public Invoke is paired with a private _Invoke iterator of the
 * same arity. Because the coroutine belongs to the target, deactivating the target's GameObject or
 * destroying the target stops the coroutine, and the callback then never runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayBandInvoke
{
    /// <summary>
    /// WaitForSeconds counts scaled time, so while Time.timeScale is zero the callback waits until
    /// time resumes.
    /// </summary>
    public static void Invoke(MonoBehaviour target, Action func, float delaySeconds)
    {
        target.StartCoroutine(_Invoke(func, delaySeconds));
    }

    public static void Invoke<T1>(MonoBehaviour target, Action<T1> func, float delaySeconds, T1 param1)
    {
        target.StartCoroutine(_Invoke<T1>(func, delaySeconds, param1));
    }

    public static void Invoke<T1, T2>(MonoBehaviour target, Action<T1, T2> func, float delaySeconds, T1 param1, T2 param2)
    {
        target.StartCoroutine(_Invoke<T1, T2>(func, delaySeconds, param1, param2));
    }

    public static void Invoke<T1, T2, T3>(MonoBehaviour target, Action<T1, T2, T3> func, float delaySeconds, T1 param1, T2 param2, T3 param3)
    {
        target.StartCoroutine(_Invoke<T1, T2, T3>(func, delaySeconds, param1, param2, param3));
    }

    public static void Invoke<T1, T2, T3, T4>(MonoBehaviour target, Action<T1, T2, T3, T4> func, float delaySeconds, T1 param1, T2 param2, T3 param3, T4 param4)
    {
        target.StartCoroutine(_Invoke<T1, T2, T3, T4>(func, delaySeconds, param1, param2, param3, param4));
    }

    private static IEnumerator _Invoke(Action func, float delaySeconds)
    {
        // The arguments are the ones captured when Invoke was called. For example, passing a score
        // of 5 delivers 5 even if the score changes during the delay.
        yield return new WaitForSeconds(delaySeconds);
        func();
    }

    private static IEnumerator _Invoke<T1>(Action<T1> func, float delaySeconds, T1 param1)
    {
        yield return new WaitForSeconds(delaySeconds);
        func(param1);
    }

    private static IEnumerator _Invoke<T1, T2>(Action<T1, T2> func, float delaySeconds, T1 param1, T2 param2)
    {
        yield return new WaitForSeconds(delaySeconds);
        func(param1, param2);
    }

    private static IEnumerator _Invoke<T1, T2, T3>(Action<T1, T2, T3> func, float delaySeconds, T1 param1, T2 param2, T3 param3)
    {
        yield return new WaitForSeconds(delaySeconds);
        func(param1, param2, param3);
    }
    private static IEnumerator _Invoke<T1, T2, T3, T4>(Action<T1, T2, T3, T4> func, float delaySeconds, T1 param1, T2 param2, T3 param3, T4 param4)
    {
        yield return new WaitForSeconds(delaySeconds);
        func(param1, param2, param3, param4);
    }
}
