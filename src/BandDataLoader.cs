/*
 * Parses a space-separated text resource into a list of recorded band samples. load empties
 * ListPlayBandData, then reads the resource line by line. Each "BandData" line passes its
 * comma-separated list to loadRecordBandData, which turns it into one RecordedBandData and appends
 * it. FPS and the two scale keywords are parsed only into local variables.
 */
using UnityEngine;
using System.Collections.Generic;


public class BandDataLoader : MonoBehaviour
{
	[HideInInspector]
	public List<RecordedBandData> ListPlayBandData = new List<RecordedBandData>();

	/// <summary>
	/// One parsed sample. Its 17 fields take the comma values in declaration order, with frame
	/// first and Vz last.
	/// </summary>
	public class RecordedBandData{
		public float frame;
		public float Qw;
		public float Qx;
		public float Qy;
		public float Qz;
		public float Ex;
		public float Ey;
		public float Ez;
		public float Ax;
		public float Ay;
		public float Az;
		public float fixAx;
		public float fixAy;
		public float fixAz;
		public float Vx;
		public float Vy;
		public float Vz;
	}



	public delegate string CALL_FUNC(string path);
	public void load(string fileName){
	
		calmefen.Reader readerPmFile = calmefen.Reader.createWithResources(fileName);
		
		// Clearing first means a second call to load replaces the earlier samples instead of
		// appending to them.
		ListPlayBandData.Clear();
		
		int totalFrame = 0;
		float velocityScaleVariable = 0f;
		float accelerationScaleVariable = 0f;
		string pmLine = readerPmFile.readLine();
		if (pmLine != null) {
			do {
				// Because the line is split on single spaces, only the second token is used as the
				// value. For example, "BandData 1,0.5,..." puts the whole comma list in
				// tmpStrings[1].
				string[] tmpStrings = pmLine.Split (new char[] { ' ' });
				if(tmpStrings.Length > 0){
					if(tmpStrings[0] == "FPS"){
						totalFrame = int.Parse(tmpStrings[1]);
					}
					else if(tmpStrings[0] == "BandData"){
						loadRecordBandData(tmpStrings[1]);
					}
					else if (tmpStrings[0] == "VelocityScaleVariable") {
						velocityScaleVariable = float.Parse(tmpStrings[1]);
					}
					else if (tmpStrings[0] == "AccelerationScaleVariable") {
						accelerationScaleVariable = float.Parse(tmpStrings[1]);
					}
				}
				
				pmLine = readerPmFile.readLine();
				
			}while(pmLine != null);
		}
		
	}

	private void loadRecordBandData(string dataString){
		string[] tmpStrings = dataString.Split (new char[]{ ',' });
		
		RecordedBandData recordData = new RecordedBandData();
		
		// A line without exactly 17 fields is logged and skipped before anything is added, so the
		// list holds only complete samples.
		if(tmpStrings.Length != 17){
			SceneManager.Log("BandData has Error!!");
			return;
		}
		
		recordData.frame = float.Parse(tmpStrings[0]);
		recordData.Qw = float.Parse(tmpStrings[1]);
		recordData.Qx = float.Parse(tmpStrings[2]);
		recordData.Qy = float.Parse(tmpStrings[3]);
		recordData.Qz = float.Parse(tmpStrings[4]);
		recordData.Ex = float.Parse(tmpStrings[5]);
		recordData.Ey = float.Parse(tmpStrings[6]);
		recordData.Ez = float.Parse(tmpStrings[7]);
		recordData.Ax = float.Parse(tmpStrings[8]);
		recordData.Ay = float.Parse(tmpStrings[9]);
		recordData.Az = float.Parse(tmpStrings[10]);
		recordData.fixAx = float.Parse(tmpStrings[11]);
		recordData.fixAy = float.Parse(tmpStrings[12]);
		recordData.fixAz = float.Parse(tmpStrings[13]);
		recordData.Vx = float.Parse(tmpStrings[14]);
		recordData.Vy = float.Parse(tmpStrings[15]);
		recordData.Vz = float.Parse(tmpStrings[16]);
		
		ListPlayBandData.Add(recordData);
	}



}
