/*
 * Runs tutorial steps in order, starting InvokeTime seconds after Start. Init shows the highlight
 * panel, which is this object by default, and starts step 0. Update calls NextStep once the
 * current step's HighLightTime has passed. NextStep starts the next step only if End succeeds, so
 * a step with AutoPlayStep off waits for NextStep(true).
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 简单新手管理类
/// 当物体添加完毕之后，在Update()进行时间监测
/// </summary>
public class GameGuideControl : MonoBehaviour
{
    public delegate void CALL_FUNC_2( int stepIndex, GameObject targetStep );

    public GameGuideStep[] guideList;
    public GameObject HighLightPanel;
    public float InvokeTime;

    private int nowStep = -1;

    private void Init()
    {
        if( HighLightPanel == null )
            HighLightPanel = this.gameObject;
        if( guideList.Length > 0 )
            HighLightPanel.SetActive( true );

        NextStep();
    }

    private void Start()
    {
        Invoke( "Init", InvokeTime );
    }

    public GameGuideStep getCurrentStep()
    {
        return nowStep < guideList.Length ? guideList[nowStep] : null;
    }

    /// <summary>
    /// 开始下一步骤
    /// 当nowStep==-1时为初始化操作
    /// 首先检查上一步的End条件是否完备 ,不完备则不进入下一步
    /// 当超出最大时隐藏游戏物体  结束
    /// </summary>
    public void NextStep( bool isForce = false )
    {
        // nowStep advances when the current step ends; from -1, step 0 starts with no End check.
        // Past the last step the panel and this object are hidden.
        int nextStep = nowStep + 1;
        if( nowStep < guideList.Length )
        {
            bool EndOk = true;

            if( nowStep >= 0 )
                EndOk = guideList[nowStep].End( isForce );

            if( EndOk && nextStep < guideList.Length )
            {
                guideList[nextStep].Init( HighLightPanel );
                guideList[nextStep].gameObject.SetActive( true );
            }
            if( EndOk )
                nowStep++;
        }
        if( nowStep >= guideList.Length )
        {
            HighLightPanel.SetActive( false );
            this.gameObject.SetActive( false );
        }
    }
    private void Update()
    {
        if( nowStep >= 0 && nowStep < guideList.Length )// 检查当前步骤是否超限
        {
            if( ( Time.time - guideList[nowStep].startTime ) > guideList[nowStep].HighLightTime )//进行高亮超时操作		
            {
                NextStep( false );
            }
        }
    }
}
