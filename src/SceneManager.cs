/*
 * A lazily created singleton lives on a GameObject named after its type and is kept across scene
 * loads; static methods reach it. It gates logging, caches the main camera, takes load requests,
 * holds one pending animator end callback and tracks one-shot audio sources. Its Update polls the
 * animator and the sources, and a coroutine waits out each load, so end callbacks fire later,
 * not from the calls that start the work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneManager : MonoBehaviour
{
    public delegate void AnimatorCallFunc( Animator animator );
    public delegate void SceneLoadEndCallFunc();

    public Camera                               GameCameraMain = null;
    public SceneLoadEndCallFunc                 CallFuncLoadEnd = null;
    public System.Action<AudioSource>           onAudioPlayEndCallFunc;

    /// <summary>
    /// Gate for Log, LogWarning and LogError; false silences all three.
    /// </summary>
    public static bool                          OpenDebugLog = true;

    /// <summary>
    /// _isInitEnd limits creation to once per run.
    /// </summary>
    static SceneManager                         _instance = null;
    static bool                                 _isInitEnd = false;
    AsyncOperation                              _asyncInfo = null;
    GameObject                                  _delegate = null;
    Animator                                    _animator = null;
    AnimatorCallFunc                            _callfuncAnimatorEnd = null;
    string                                      _strAnimationName = string.Empty;
    List<AudioSource>                           _listAudio = new List<AudioSource>();

    public static void Log( string msg )
    {
        if( OpenDebugLog )
        {
            UnityEngine.Debug.Log( msg );
        }
    }
    public static void LogWarning( string msg )
    {
        if( OpenDebugLog )
        {
            UnityEngine.Debug.LogWarning( msg );
        }
    }
    public static void LogError( string msg )
    {
        if( OpenDebugLog )
        {
            UnityEngine.Debug.LogError( msg );
        }
    }

    void Update()
    {
        // Fires once, only when the layer-0 state has the requested name and normalizedTime
        // reaches 1; then the callback and animator are cleared. A new runAnimator call replaces
        // any pending one.
        if( _animator != null )
        {
            AnimatorStateInfo state = _animator.GetCurrentAnimatorStateInfo( 0 );
            if( state.normalizedTime >= 1.0f
                && state.IsName( _strAnimationName )
                && _callfuncAnimatorEnd != null )
            {
                _callfuncAnimatorEnd( _animator );

                _callfuncAnimatorEnd = null;
                _animator = null;
            }
        }

        // Walks backwards so RemoveAt skips nothing. Sources already destroyed, for example by
        // stopAudio, compare as null and are dropped without the callback. Finished sources fire
        // onAudioPlayEndCallFunc, are removed, and have their component destroyed.
        for( int i = _listAudio.Count - 1; i >= 0; --i )
        {
            AudioSource audio = _listAudio[i];
            if( audio == null )
            {
                _listAudio.Remove( audio );
            }
            else
            {
                if( false == audio.isPlaying )
                {
                    if( onAudioPlayEndCallFunc != null )
                    {
                        onAudioPlayEndCallFunc( audio );
                    }
                    _listAudio.RemoveAt( i );
                    GameObject.Destroy( audio );
                }
            }
        }
    }

    void OnDestory()
    {
        _asyncInfo = null;
        _delegate = null;
    }

    public static SceneManager getInstance()
    {
        if( null == _instance )
        {
            _checkDelegate();
        }
        return _instance;
    }
    //only get main camera when scene enter 
    public static void initGameCamera( string mainCameraName = "Main Camera" )
    {
        SceneManager sceneMgr = SceneManager.getInstance();
        GameObject camera = GameObject.Find( mainCameraName );
        sceneMgr.GameCameraMain = camera == null ? null : camera.GetComponent<Camera>();
        if( sceneMgr.GameCameraMain == null )
        {
            SceneManager.LogError( "this game not have main camera!!!" );
        }
    }
    //get main camera
    public static Camera MainCamera()
    {
        return SceneManager.getInstance().GameCameraMain;
    }
    /// <summary>
    /// isLoading and both load requests key off _asyncInfo; while it is set, new load requests are
    /// ignored.
    /// </summary>
    public static bool isLoading()
    {
        return null == SceneManager.getInstance()._asyncInfo ? false : true;
    }
    /// <summary>
    /// The target must have an Animator. Playback time and enabled are reset, then the state plays
    /// from its start in fixed time, and Update reports when it ends.
    /// </summary>
    public static void runAnimator( GameObject target, AnimatorCallFunc callfuncAnimatorEnd, string ActionName = "SceneEnd" )
    {
        SceneManager inst = SceneManager.getInstance();
        inst._animator = target.GetComponent<Animator>();
        inst._animator.playbackTime = 0;
        inst._animator.enabled = true;
        inst._strAnimationName = ActionName;
        inst._animator.PlayInFixedTime( ActionName );
        inst._callfuncAnimatorEnd = callfuncAnimatorEnd;
    }

    public static void loadSceneAsync( string sceneName )
    {
        SceneManager inst = SceneManager.getInstance();
        if( inst._asyncInfo != null )
        {
            return;
        }
        inst.StartCoroutine( inst._loadSceneAsync( sceneName ) );
    }
    public static void loadSceneAdditiveAsync( string sceneName )
    {
        SceneManager inst = SceneManager.getInstance();
        if( inst._asyncInfo != null )
        {
            return;
        }
        inst.StartCoroutine( inst._loadSceneAdditiveAsync( sceneName ) );
    }
    /// <summary>
    /// Adds a new AudioSource per call and plays the clip loaded from Resources by path. Only
    /// non-looping sources are tracked for removal; looping ones stay until stopAudio.
    /// </summary>
    public static AudioSource playAudio( GameObject target, string filename, bool isLoop = false )
    {
        AudioClip clip = Resources.Load( filename, typeof( AudioClip ) ) as AudioClip;
        AudioSource res = target.AddComponent<AudioSource>();
        res.clip = clip;
        res.loop = isLoop;
        res.Play();

        if( res.loop == false )
        {
            SceneManager.getInstance()._listAudio.Add( res );
        }
        return res;
    }
    /// <summary>
    /// Matches AudioClip.name, the asset's name without its Resources folders, and destroys every
    /// matching source on target.
    /// </summary>
    public static void stopAudio( GameObject target, string filename )
    {
        AudioSource[] audios = target.GetComponents<AudioSource>();
        for( int i = audios.Length - 1; i >= 0; --i )
        {
            AudioSource audio = audios[i];
            if( audio.clip != null && audio.clip.name == filename )
            {
                GameObject.Destroy( audio );
            }
        }
    }
    IEnumerator _loadSceneAsync( string sceneName )
    {
        _asyncInfo = Application.LoadLevelAsync( sceneName );
        yield return _asyncInfo;

        _asyncInfo = null;
        if( CallFuncLoadEnd != null )
        {
            CallFuncLoadEnd();
        }
        Log( "loadSceneAsync completed !!" );
    }
    IEnumerator _loadSceneAdditiveAsync( string sceneName )
    {
        _asyncInfo = Application.LoadLevelAdditiveAsync( sceneName );
        yield return _asyncInfo;
        _asyncInfo = null;

        if( CallFuncLoadEnd != null )
        {
            CallFuncLoadEnd();
        }
        Log( "_loadSceneAdditiveAsync completed !!" );
    }

    static void _checkDelegate()
    {
        if( null == _instance && false == _isInitEnd )
        {
            _instance = SceneManager.createInstance<SceneManager>();
            _isInitEnd = true;
        }
    }


    /// <summary>
    /// Adds T to a fresh GameObject named after T's full name and marks the object to survive scene
    /// loads.
    /// </summary>
    public static T createInstance<T>() where T : Component
    {
        GameObject obj = new GameObject();
        T com = obj.AddComponent<T>();
        obj.transform.name = com.GetType().FullName;

        GameObject.DontDestroyOnLoad( obj );
        return com;
    }
}
