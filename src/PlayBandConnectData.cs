/*
 * Parses a comma-separated connect reply into a status, a success flag and an error message, on
 * top of the device identity held by the base type. The first field is read as a status number
 * only when it is exactly one character long; for example "12,timeout" becomes Failed with
 * errorMessage "timeout".
 */
using System;

// 设备连接数据
public class PlayBandConnectData : PlayBandID
{
	// 是否成功
	public bool success = false;

	// 连接状态
	public PlayBandConnectStatus status = PlayBandConnectStatus.Disconnect;

	// 错误信息
	public string errorMessage = "";

	public PlayBandConnectData() : base("", 0)
	{
	}

	public PlayBandConnectData(string data, string deviceMac, int deviceNo) : base(deviceMac, deviceNo)
	{
		string[] datas = data.Split (',');
		if (datas [0].Length == 1) {
			status = (PlayBandConnectStatus)int.Parse (datas [0]);
		} else {
			status = PlayBandConnectStatus.Failed;
		}

		success = status == PlayBandConnectStatus.Success;
		if (!success && datas.Length > 1) {
			errorMessage = datas [1];
		}
	}

	public PlayBandConnectData(string data) : base("", 0)
	{
		string[] datas = data.Split (',');
		if (datas [0].Length == 1) {
			status = (PlayBandConnectStatus)int.Parse (datas [0]);
		} else {
			status = PlayBandConnectStatus.Failed;
		}

		success = status == PlayBandConnectStatus.Success;
		// A success reply must carry a second field here, because it is stored as the address.
		if (success) {
			// mac address 作为 address 返回
			address = datas [1];
		} else {
			if (datas.Length > 1) {
				errorMessage = datas [1];
			}
		}
	}
}
