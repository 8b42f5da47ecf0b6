/*
 * Drives a player's Animator (AnimatorTarget, else the Animator beside it) by state name.
 * RecordFrame starts a state from its beginning unless it is already the current one, and plays
 * it or holds it still; setPlayPercent then shows a held state at a fraction of its length.
 * setAnimationCallBack calls back once, when the named state has played to its end.
 */
using UnityEngine;

public class AnimatorRecord : MonoBehaviour
{
    public Animator         AnimatorTarget = null;

    private string          _strState = string.Empty;
    private int             _iLayer = 0;
    private bool            _isHold = false;
    private float           _fSpeed = 1;
    private string          _strCallBackState = string.Empty;
    private System.Action   _callBack = null;

    void Start()
    {
        if( AnimatorTarget == null )
        {
            AnimatorTarget = GetComponent<Animator>();
        }
    }

    void Update()
    {
        if( _callBack == null || AnimatorTarget == null )
        {
            return;
        }
        AnimatorStateInfo state = AnimatorTarget.GetCurrentAnimatorStateInfo( 0 );
        if( state.IsName( _strCallBackState ) && state.normalizedTime >= 1.0f )
        {
            System.Action callBack = _callBack;
            _callBack = null;
            callBack();
        }
    }

    /// <summary>
    /// Returns true when the state was started by this call.
    /// </summary>
    public bool RecordFrame( string state, int layer, bool play )
    {
        if( play == _isHold )
        {
            if( play )
            {
                AnimatorTarget.speed = _fSpeed;
            }
            else
            {
                _fSpeed = AnimatorTarget.speed;
                AnimatorTarget.speed = 0;
            }
            _isHold = !play;
        }
        _strState = state;
        _iLayer = layer;
        if( AnimatorTarget.GetCurrentAnimatorStateInfo( layer ).IsName( state ) )
        {
            return false;
        }
        AnimatorTarget.Play( state, layer, 0 );
        return true;
    }

    public void setPlayPercent( float percent )
    {
        if( _isHold )
        {
            AnimatorTarget.Play( _strState, _iLayer, percent );
        }
    }

    public void setAnimationCallBack( string state, System.Action callBack )
    {
        _strCallBackState = state;
        _callBack = callBack;
    }
}
