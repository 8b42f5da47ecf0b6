/*
 * Declares the operations a concrete band controller component must provide. These cover
 * connecting and reconnecting to a numbered device, switching power, sensor-rate and magnetic
 * modes, polling sensor data and battery status, and driving the band's LEDs and vibration motor.
 * Every call returns an int or nothing, and the implementing class decides what those results
 * mean.
 */
using UnityEngine;

public abstract class AbstractPlayBand : MonoBehaviour {
    public abstract int Connect(int deviceNo, PlayBandPowerMode mode, string deviceName, PlayBandSensorRate sensorRate);
    public abstract int Reconnect();
    public abstract int SetPowerMode(PlayBandPowerMode mode, PlayBandSensorRate sensorRate);
    public abstract int SetMagenticMode(PlayBandMagenticMode mode, int deviceNo);
    /// <summary>
    /// Protected, so only subclasses can trigger a disconnect; callers outside the hierarchy have
    /// no direct way to drop the link.
    /// </summary>
    protected abstract int Disconnect(bool result);
    public abstract void GetSensorData();
    public abstract string GetCountry();

    public abstract int InquireBatteryStatus(int deviceNo);
    /// <summary>
    /// Each LED operation has two overloads: one takes the PlayBandLEDColor enum and the other a
    /// raw int colour.
    /// </summary>
    public abstract int LEDOff(PlayBandLEDColor ledColor, int deviceNo);
    public abstract int LEDOff(int ledColor, int deviceNo);
    public abstract int LEDOn(PlayBandLEDColor ledColor, int brightness, int deviceNo);
    public abstract int LEDOn(int ledColor, int brightness, int deviceNo);
    public abstract int LEDFlash(PlayBandLEDColor ledColor, int brightness, int onPeriod, int offPeriod, int deviceNo);
    public abstract int LEDFlash(int ledColor, int brightness, int onPeriod, int offPeriod, int deviceNo);
    public abstract int VibrateOnce(int power, int period, int deviceNo);
    public abstract int VibrateTwice(int power, int onPeriod, int offPeriod, int deviceNo);
    public abstract void FixedNorth(float fixedAngleX, int deviceNo);
}
