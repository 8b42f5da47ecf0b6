/*
 * onChangeMiddle runs OnChangeMiddleFunc, and onChangeEnd runs OnChangeEndFunc and then destroys
 * its own GameObject.
 */
using UnityEngine;

public class SceneChangeEvent : MonoBehaviour
{
    public delegate void CALL_FUNC_0();

    public CALL_FUNC_0 OnChangeEndFunc = null;
    public CALL_FUNC_0 OnChangeMiddleFunc = null;

    void onChangeEnd()
    {
        if( OnChangeEndFunc != null )
        {
            OnChangeEndFunc();
        }
        GameObject.Destroy( this.gameObject );
    }

    void onChangeMiddle()
    {
        if( OnChangeMiddleFunc != null )
        {
            OnChangeMiddleFunc();
        }
    }
}
