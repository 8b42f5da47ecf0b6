/*
 * Runs scripted test rounds while OpenAutoTest is set. Each round sends named messages to target
 * objects, and rounds are separated by a wait. Tests under one parent are chained through
 * NextTest, and only one of them may be active. On start, a test stores the hierarchy path of its
 * next test in a static map keyed by scene name. When that scene loads again, the stored test is
 * activated in place of this chain.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class AutoTest : MonoBehaviour 
{
    public  AutoTest    NextTest = null;
    public  float       StepWaitTime    = 1f;
    private string      _kStrScene      = "calmefen_TestScene";
    private string      _kStrObject     = "calmefen_TestObject";
    /// <summary>
    /// Index into ListTestInfo of the entry now running; once it reaches Count, UpdateTest does
    /// nothing.
    /// </summary>
    protected int               _iCurrentIndex  = 0;
    public  List<ListAutoInfo>  ListTestInfo    = new List<ListAutoInfo>();
    [Serializable]
    public class ListAutoInfo
    {
        public float                PreStepWaitTime         = 0;//每一轮执行的间隔，如果该值＞0，那么改值代替StepWaitTime
        public List<ListAutoInfo.Info> ListInfo = null;
        [HideInInspector]
        public int CurrentLoop = 0;
        public int LoopTime = 1;

        [Serializable] 
        public class Info
        {
            public GameObject Target = null;
            public string FuncName = string.Empty;
        }
    }
    /// <summary>
    /// _isWaitEnd is set when the scheduled wait finishes. _isWaiting marks that a wait is already
    /// scheduled, so Update does not schedule another one every frame.
    /// </summary>
    private bool        _isWaitEnd      = false;
    private bool        _isWaiting      = false;

    public delegate void CALL_FUNC_0();
    public delegate void CALL_FUNC_1( object value);
    protected CALL_FUNC_0 _onCallNextTest = null;

    public static bool OpenAutoTest = false;
    /// <summary>
    /// Static, so entries last across scene loads for the rest of the run; the key is the loaded
    /// level name.
    /// </summary>
    static Dictionary<string/*当前场景中的AutoTest*/, string/*下一个AutoTest在场景中的unity3d层级结构path*/> _mapNextTest = new Dictionary<string, string>();

	void Start ()
    {
        init();
	}

    protected void init()
    {
        if(transform.parent == null)
        {
            Debug.LogError("AutoTest must have a parent node and actived !!");
            return;
        }
        if(!checkChildActive())
        {
            Debug.LogError("A scene there is only one activated test nodes");
            return;
        }
        if(!OpenAutoTest)
        {
            // With testing off, emptying the list makes UpdateTest return at once.
            ListTestInfo.Clear();
            return;
        }
        AutoTest nextTest = getNextTest();
        if(nextTest)
        {
            // Switches off this test and every test reached through NextTest before turning on the
            // stored one.
            setTestActive(false);
            nextTest.gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(true);
        }
        saveNextTest();
    }

    bool checkChildActive()
    {
        int nActiveCount = 0;

        Transform parent = transform.parent;
        // Counts the active children of the parent, this test included; exactly one must be
        // active.
        for(int i=parent.childCount-1; i>=0; --i)
        {
            if(parent.GetChild(i).gameObject.activeSelf)
                ++nActiveCount;
        }
        return nActiveCount == 1 ? true : false;
    }

    void setTestActive(bool active)
    {
        AutoTest head = this;
        AutoTest next = this;
        do
        {
            next.gameObject.SetActive(active);
            next = next.NextTest;
        }
        while(next && next != head);
    }

    void Update ()
    {
        UpdateTest();
	}

    protected void UpdateTest()
    {
        if(!OpenAutoTest || _iCurrentIndex >= ListTestInfo.Count)
            return;

        // Schedules one wait per round. The callback handed to PlayBandInvoke.Invoke with waitTime
        // sets _isWaitEnd.
        if(!_isWaitEnd && !_isWaiting)
        {
            float preWaitTime = ListTestInfo[_iCurrentIndex].PreStepWaitTime;
            float waitTime = preWaitTime > 0 ? preWaitTime : StepWaitTime;
            _isWaiting = true;
            PlayBandInvoke.Invoke(this, delegate()
            {
                _isWaitEnd = true;
            }
            , waitTime);
        }
        if(_isWaitEnd)
        {
            ListAutoInfo autoInfo = ListTestInfo[_iCurrentIndex];
            // Execute always returns true, so each finished wait runs exactly one round and then
            // clears both flags for the next wait.
            if(Execute(autoInfo))
            {
                if(_onCallNextTest != null)
                {
                    _onCallNextTest();
                }
                // An entry runs LoopTime rounds. With LoopTime 1, CurrentLoop goes from 0 to 1 and
                // the index advances.
                ++autoInfo.CurrentLoop;
                if(autoInfo.CurrentLoop >= autoInfo.LoopTime)
                    ++_iCurrentIndex;
                _isWaitEnd = false;
                _isWaiting = false;
            }
        }
    }

    static void Execute(ListAutoInfo.Info info)
    {
        if(info.Target == null)
        {
            Debug.LogError("AutoTest: Execute Target is null !!");
            return;
        }
        info.Target.SendMessage(info.FuncName);
    }

    static bool Execute(ListAutoInfo listInfo)
    {
        // Targets are messaged from the last list item to the first; a null target is logged and
        // skipped.
        for(int i=listInfo.ListInfo.Count-1; i>=0; --i)
        {
            Execute(listInfo.ListInfo[i]);
        }
        return true;
    }

    AutoTest getNextTest()
    {
        AutoTest autoTest = null;
        string   strNextTest = string.Empty;
        // A scene with no saved entry yields null, so init keeps this test active.
        if(!_mapNextTest.TryGetValue(Application.loadedLevelName, out strNextTest))
        {
            return null;
        }

        GameObject gameObject = findGameObjectS(strNextTest);
        if(gameObject == null)
        {
            Debug.LogError(string.Format("AutoTest: not find test object!! strNextTest={0} SceneName={1}", strNextTest, Application.loadedLevelName));
            return autoTest;
        }

        autoTest = gameObject.GetComponent<AutoTest>();
        if(autoTest == null)
        {
            Debug.LogError("AutoTest: can't get AutoTest Scrpit by GameObject!!");
            return autoTest;
        }
        return autoTest;
    }

    GameObject findGameObjectS(string path)
    {
        // Splits at the last slash, so "Root/Tests/B" gives parent "Root/Tests" and child "B". A
        // path with no slash is rejected.
        int nFlagPos = path.LastIndexOf('/');
        if(nFlagPos == -1)
        {
            Debug.LogError(string.Format("findGameObjectS: not find flag ! path ={0} SceneName={1}", path, Application.loadedLevelName));
            return null;
        }

        string strParentPath = path.Substring(0, nFlagPos);
        string strSon = path.Substring(nFlagPos+1, path.Length-nFlagPos-1);
        // GameObject.Find only finds active objects, so the parent must be active. FindChild on
        // its transform also reaches an inactive child, such as a switched-off test.
        GameObject parent = GameObject.Find(strParentPath);
        if(parent == null)
        {
            Debug.LogError ("not find parent, please check path and actived!");
            return null;
        }
        Transform son = parent.transform.FindChild(strSon);
        return son == null ? null : son.gameObject;
    }

    void saveNextTest()
    {
        string strAllPath = string.Empty;
        string strNext = string.Empty;
        if(NextTest == null)
        {
            strNext = name; 
        }
        else
        {
            strNext = NextTest.name;
        }

        // Builds the path from this test's ancestors plus the next test's name, so NextTest is
        // looked up as a sibling of this test. For example, parent Tests under Root with NextTest
        // B gives "Root/Tests/B". Without a NextTest, the path points back at this test.
        Transform parent = transform.parent;
        do
        {
            if(parent)
            {
                string strName = parent.name + "/";
                strAllPath = strAllPath.Insert(0, strName);
                parent = parent.parent;
            }
        }
        while(parent);
        
        strAllPath += strNext;
        string strScene = string.Empty;
        if(!_mapNextTest.TryGetValue(Application.loadedLevelName, out strScene))
            _mapNextTest.Add(Application.loadedLevelName, strAllPath);
        else
            _mapNextTest[Application.loadedLevelName] = strAllPath;
        Debug.Log("strAllPath=============" + strAllPath);
    }
}
