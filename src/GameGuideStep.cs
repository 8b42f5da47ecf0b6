/*
 * Init moves the highlight objects under the shared highlight panel, shows ShowObjs and records
 * startTime for the controller's timeout. End moves them back and hides the step, but only when
 * AutoPlayStep is set or the call is forced; otherwise it returns false.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameGuideStep : MonoBehaviour
{
    public GameObject[] HighLightObjs;
    public GameObject[] ShowObjs;
    public float HighLightTime;

    [HideInInspector]
    public float startTime;

    public bool AutoPlayStep = true;

    private GameObject highLightPanel;
    private GameObject originPanel;


    public void Init( GameObject hlp )
    {
        highLightPanel = hlp;
        if( HighLightObjs.Length > 0 )
        {
            // End returns every highlight object to the first object's original parent, so they
            // must share one parent.
            originPanel = HighLightObjs[0].transform.parent.gameObject;
        }
        for( int i = 0; i < HighLightObjs.Length; i++ )
        {
            HighLightObjs[i].transform.SetParent( highLightPanel.transform );
            // Toggling off and on makes each object run OnDisable and OnEnable again under its new
            // parent.
            HighLightObjs[i].SetActive( false );
            HighLightObjs[i].SetActive( true );
        }
        for( int i = 0; i < ShowObjs.Length; i++ )
        {
            ShowObjs[i].SetActive( true );
        }
        startTime = Time.time;
    }

    public bool End( bool isForce = false )
    {
        if( AutoPlayStep || isForce )
        {
            for( int i = 0; i < HighLightObjs.Length; i++ )
            {
                HighLightObjs[i].transform.SetParent( originPanel.transform );
                HighLightObjs[i].SetActive( false );
                HighLightObjs[i].SetActive( true );
            }
            for( int i = 0; i < ShowObjs.Length; i++ )
            {
                ShowObjs[i].SetActive( false );
            }
            this.gameObject.SetActive( false );
            return true;
        }
        return false;
    }
}
