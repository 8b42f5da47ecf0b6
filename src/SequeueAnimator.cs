/*
 * Plays the listed animators one after another. Start saves each speed and sets it to 0, then
 * restores the first animator's speed. Update watches the most recently started animator. When its
 * layer-0 state reaches normalizedTime 1, Update calls _callfuncAnimatorEnd and restores the next
 * speed. With A, B and C the index goes 1, 2, 3, and C's end clears both lists, which stops
 * Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class SequeueAnimator : MonoBehaviour
{
    public delegate void CALL_FUNC_1( Animator ani );
    public List<Animator> ListAnimator = new List<Animator>();
    private List<float> ListSpeedSource = new List<float>();
    public CALL_FUNC_1 _callfuncAnimatorEnd = null;

    private int _iIndexCurrent = 0;

    void Start()
    {
        for( int i = 0; i < ListAnimator.Count; ++i )
        {
            ListSpeedSource.Add( ListAnimator[i].speed );
            ListAnimator[i].speed = 0;
        }
        runNext();
    }

    void Update()
    {
        if( ListAnimator.Count == 0 )
        {
            return;
        }
        int index = _iIndexCurrent - 1;
        Animator anim = ListAnimator[index];

        AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo( 0 );
        if( state.normalizedTime >= 1.0f )
        {
            if( _callfuncAnimatorEnd != null )
            {
                _callfuncAnimatorEnd( anim );
            }
            if( false == runNext() )
            {
                return;
            }

        }
    }

    private bool runNext()
    {
        if( _iIndexCurrent < 0 )
        {
            return false;
        }
        if( _iIndexCurrent >= ListAnimator.Count )
        {
            ListAnimator.Clear();
            ListSpeedSource.Clear();
            return false;
        }
        Animator anim = ListAnimator[_iIndexCurrent];

        anim.speed = ListSpeedSource[_iIndexCurrent];

        _iIndexCurrent++;

        return true;
    }
}
