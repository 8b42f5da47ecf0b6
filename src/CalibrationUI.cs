/*
 * Waits for the band to connect, then fixes north on it and raises OnCalibratedEvent.
 */
using System;

using UnityEngine;

public class CalibrationUI : MonoBehaviour
{
    public Action OnCalibratedEvent;

    void Start()
    {
        PlayBand.Device1.OnConnectResultEvent -= onConnectResult;
        PlayBand.Device1.OnConnectResultEvent += onConnectResult;
    }

    void onConnectResult(PlayBandConnectData data)
    {
        if (!data.success)
        {
            return;
        }
        PlayBand.Device1.OnConnectResultEvent -= onConnectResult;
        PlayBand.Device1.FixedNorth();
        if (OnCalibratedEvent != null)
        {
            OnCalibratedEvent();
        }
    }
}
