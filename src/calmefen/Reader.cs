/*
 * Holds a whole text file as one string and hands it out line by line from a moving position. The
 * static creators load the text from Resources or from a streaming-assets path, and return null
 * when initialisation fails.
 */
using System;

using UnityEngine;

namespace calmefen
{
    public class Reader
    {
        private int _iCurrentPos = 0;
        private string _strDatas = string.Empty;

        public static Reader createWithResources(string path)
        {
            Reader pData = new Reader();
            if(!pData.initWithResources(path))
            {
                global::SceneManager.LogError("can't createWithResources FilePath = " + path);
                return null;
            }
            return pData;
        }

        public static Reader createWithStreamingAssets(string path)
        {
            Reader pData = new Reader();
            if (!pData.initWithStreamingAssets(path))
            {
                global::SceneManager.LogError("can't createWithStreamingAssets FilePath = " + path);
                return null;
            }
            return pData;
        }

        private bool initWithResources(string path)
        {
            _iCurrentPos = 0;
            UnityEngine.Object asset = Resources.Load(path);
            if(asset == null)
                return false;
            _strDatas = asset.ToString();
            return true;
        }

        private bool initWithStreamingAssets(string path)
        {
            _iCurrentPos = 0;
            // On Android the path is read through WWW; on other platforms it is read directly as a
            // file.
            if(Application.platform == RuntimePlatform.Android)
            {
                using(WWW www = new WWW(path))
                {
                    while(!www.isDone) { }
                    _strDatas = www.text;
                }
            }
            else
            {
                _strDatas = System.IO.File.ReadAllText(path);
            }
            return true;
        }

        public string readLine()
        {
            string strValue = string.Empty;
            // Returns null once the position has moved past the last character, which marks the
            // end of the data.
            if(_iCurrentPos < 0 || _iCurrentPos > _strDatas.Length-1)
            {
                return null;
            }
            
            while(true)
            {
                // The newline ending a line is skipped without being added, so an empty line reads
                // as "". For "ab\ncd", the first call returns "ab" and leaves the position on 'c'.
                // The second call returns "cd", and the third returns null.
                if(_strDatas[_iCurrentPos]=='\n')
                {
                    char[] arrayEndChar = {'\n'};
                    _iCurrentPos += arrayEndChar.Length;
                    break;
                }
                strValue += _strDatas[_iCurrentPos++];
                if(_iCurrentPos > _strDatas.Length-1)
                    break;
            }
            return strValue;
        }
    }
}
