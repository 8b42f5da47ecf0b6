/*
 * Static helpers: 2D line tests, and rotation about a point in 2D or in 3D, where the 3D case
 * reduces to the 2D one on a single axis plane. Particle play time is estimated so one-shot
 * effects can be destroyed when they finish. The rest set up the golf panel and main camera, play
 * the scene transition effect, and bounce-scale tapped buttons. Shared state lives only in
 * SceneManager's singleton and the objects touched.
 */
using UnityEngine;

public class GameGlobleFunc
{
    static System.Action<GameObject> ax;

    /// <summary>
    /// 点在直线的哪边 小于0点在直线的左边 相等点在线上  大于0点在直线右边
    /// </summary>
    public static float PointToSideOfLine( float x1, float y1, float x2, float y2, float pointX, float pointY )
    {
        // Returns the 2D cross product of the vectors from the point to each end. It is zero when
        // all three points are collinear, and its sign flips when the point crosses the line or
        // the ends are swapped. With ends (0,0) and (0,1), point (1,0) gives -1 and point (-1,0)
        // gives 1.
        return (x1 - pointX) * (y2 - pointY) - (y1 - pointY) * (x2 - pointX);
    }
    /// <summary>
    /// 2D空间绕一点进行旋转
    /// </summary>
    /// <param name="pointSrc">旋转点</param>
    /// <param name="pointDes">中心点</param>
    /// <param name="angle">旋转角度</param>
    /// <returns></returns>
    public static Vector2 rotateByPoint( Vector2 pointSrc, Vector2 pointDes, float angle )
    {
        // The angle is negated before the standard rotation, so a positive angle turns clockwise
        // in a y-up plane: (1,0) about (0,0) by 90 uses cos 0 and sin -1, giving (0,-1).
        angle = -angle;
        float radian = angle * Mathf.PI / 180.0f;
        float retX = (pointSrc.x - pointDes.x) * Mathf.Cos( radian ) - (pointSrc.y - pointDes.y) * Mathf.Sin( radian ) + pointDes.x;
        float retY = (pointSrc.x - pointDes.x) * Mathf.Sin( radian ) + (pointSrc.y - pointDes.y) * Mathf.Cos( radian ) + pointDes.y;
        return new Vector2( retX, retY );
    }
    /// <summary>
    /// 3D空间绕一点进行旋转
    /// </summary>
    /// <param name="pointSrc">旋转点</param>
    /// <param name="pointDes">中心点</param>
    /// <param name="axis">任意一个轴</param>
    /// <param name="angle">转动角度</param>
    /// <returns></returns>
    public static Vector3 rotateByPoint( Vector3 pointSrc, Vector3 pointDes, Vector3 axis, float angle )
    {
        // Only the two coordinates in the plane normal to the axis change, and the third keeps
        // pointSrc's value. The axis's sign and length are ignored; only which component is
        // nonzero matters.
        Vector3 pointRes = pointSrc;
        Vector2 resultVec2 = Vector2.zero;
        int axisNumber = 0;
        axisNumber += axis.x != 0 ? 1 : 0;
        axisNumber += axis.y != 0 ? 1 : 0;
        axisNumber += axis.z != 0 ? 1 : 0;
        // An axis with zero or several nonzero components logs an error and returns pointSrc
        // unchanged.
        if( axisNumber != 1 )
        {
            SceneManager.LogError( "axis number must be 1" );
            return pointRes;
        }
        if( axis.x != 0 )
        {
            resultVec2 = GameGlobleFunc.rotateByPoint( new Vector2( pointSrc.y, pointSrc.z ), new Vector2( pointDes.y, pointDes.z ), angle );
            pointRes.y = resultVec2.x;
            pointRes.z = resultVec2.y;
        }
        if( axis.y != 0 )
        {
            resultVec2 = GameGlobleFunc.rotateByPoint( new Vector2( pointSrc.x, pointSrc.z ), new Vector2( pointDes.x, pointDes.z ), angle );
            pointRes.x = resultVec2.x;
            pointRes.z = resultVec2.y;
        }
        if( axis.z != 0 )
        {
            resultVec2 = GameGlobleFunc.rotateByPoint( new Vector2( pointSrc.x, pointSrc.y ), new Vector2( pointDes.x, pointDes.y ), angle );
            pointRes.x = resultVec2.x;
            pointRes.y = resultVec2.y;
        }
        return pointRes;
    }
    /// <summary>
    /// 点到直线距离
    /// </summary>
    public static float getDistancePointToLine( float lineX1, float lineY1, float lineX2, float lineY2, float pointX, float pointY )
    {
        // Uses the line A·x + B·y + C = 0 through both points; the distance is |A·px + B·py + C| /
        // √(A²+B²). For line (0,0)-(2,0) and point (1,3): A=0, B=-2, C=0, so |-6|/2 = 3.
        float A = lineY2 - lineY1;
        float B = lineX1 - lineX2;
        float C = lineX2 * lineY1 - lineX1 * lineY2;
        return Mathf.Abs( A * pointX + B * pointY + C ) / Mathf.Sqrt( A * A + B * B );
    }

    /// <summary>
    /// Returns -1 if any emitting system loops. Otherwise returns the longest start delay plus
    /// lifetime, using max(duration, lifetime) when the emission rate is positive. Disabled systems
    /// are skipped, and no systems gives 0. Delay 0.5, duration 2, lifetime 1, rate 10 gives 2.5.
    /// </summary>
    public static float getParticleSystemDuration( Transform transform )
    {
        ParticleSystem[] listParticleSystem = transform.GetComponentsInChildren<ParticleSystem>();
        float res = 0.0f;

        for( int i = listParticleSystem.Length - 1; i >= 0; --i )
        {
            ParticleSystem particle = listParticleSystem[i];
            if( particle.enableEmission == true )
            {
                if( particle.loop == true )
                {
                    return -1.0f;
                }
                float playTime = 0.0f;
                if( particle.emissionRate <= 0.0f )
                {
                    playTime = particle.startDelay + particle.startLifetime;
                }
                else
                {
                    playTime = particle.startDelay + Mathf.Max( particle.duration, particle.startLifetime );
                }
                if( playTime > res )
                {
                    res = playTime;
                }
            }
        }
        return res;
    }
    /// <summary>
    /// Schedules destruction through PlayBandInvoke.Invoke on target after the estimated time,
    /// checking first that the object still exists. A result of -1 or 0 only logs, and the object
    /// is kept.
    /// </summary>
    public static void autoRemoveParticleSystem( MonoBehaviour target, GameObject particle )
    {
        float fDuration = getParticleSystemDuration( particle.transform );
        if( fDuration > 0.0 )
        {
            PlayBandInvoke.Invoke<GameObject>( target, ( obj ) =>
            {
                if( obj )
                {
                    GameObject.Destroy( obj );
                }
            }, fDuration, particle );
        }
        else
        {
            Debug.LogError( "autoRemoveParticleSystem error: this GameObject's chidren not have ParticleSystem !" );
        }
        return;
    }

    /// <summary>
    /// Hides PanelGolfTest. Returns true if PanelGolf already exists; otherwise it instantiates the
    /// prefab and renames it so the next lookup finds it instead of a "(Clone)". Both paths then
    /// rebind SceneManager's camera and set its far clip plane.
    /// </summary>
    public static bool checkPanelGolf( float clippingPlanesFar = 800.0f )
    {
        bool state;
        GameObject tmpGameObject;

        state = false;
        tmpGameObject = GameObject.Find( "PanelGolfTest" );
        if( tmpGameObject )
        {
            tmpGameObject.SetActive( false );
        }
        tmpGameObject = GameObject.Find( "PanelGolf" );
        if( tmpGameObject )
        {
            state = true;
        }
        else
        {
            UnityEngine.Object obj = GameObject.Instantiate( Resources.Load( "prefab/PanelGolf", typeof( GameObject ) ) );
            obj.name = "PanelGolf";

            state = false;
        }
        SceneManager.initGameCamera();
        SceneManager.MainCamera().farClipPlane = clippingPlanesFar;
        return state;
    }
    public static void resetGameCamera()
    {
        // zero() clears all damping, so FixedUpdate's lerp factors are 0. The camera keeps its
        // position and angles and only adds RotateDirection, spinning about y by
        // MainCameraRotateSpeed degrees per fixed step at the local position set below.
        calmefen.SmoothFollowS cameraFollow = SceneManager.MainCamera().GetComponent<calmefen.SmoothFollowS>();
        cameraFollow.enabled = true;
        cameraFollow.zero();
        cameraFollow.setAutoReset( false );
        SceneManager.MainCamera().transform.localPosition = GameGlobleParam.Vec3MainCameraLocalPosition;
        cameraFollow.target = GameObject.Find( "CenterPoint" ).transform;
        cameraFollow.RotateDirection = new Vector3( 0, GameGlobleParam.MainCameraRotateSpeed, 0 );
    }
    public static void showSceneChangeAction( SceneChangeEvent.CALL_FUNC_0 onSceneEndFunc )
    {
        GameObject action = GameObject.Instantiate( Resources.Load( "Effect/prefab/qiehuan_baiping_1", typeof( GameObject ) ) ) as GameObject;
        // Evaluates the first frame immediately so the effect's starting pose applies before it is
        // drawn.
        action.GetComponent<Animator>().Update( 0 );
        SceneChangeEvent changeEvent = action.AddComponent<SceneChangeEvent>();
        changeEvent.OnChangeMiddleFunc = onSceneEndFunc;
        // The effect survives scene loads, so it keeps playing if the middle callback loads a
        // scene; the end callback destroys it.
        GameObject.DontDestroyOnLoad( action );
        changeEvent.OnChangeEndFunc = () =>
        {
            GameObject.Destroy( action );
        };
        LanguageManager.LanguageType languageType = LanguageManager.getChangedLanguage();
        if( languageType == LanguageManager.LanguageType.Enlish )
        {
            action.transform.FindChild( "Quad/logo_2" ).gameObject.SetActive( false );
            action.transform.FindChild( "Quad/logo_2_eng" ).gameObject.SetActive( true );
        }
    }
    public static void runButtonClickAction( GameObject button, calmefen.ActionS.SS_CallFUNC_COMPLETE onCompleteFunc )
    {
        if( button == null )
        {
            return;
        }

        // The button grows to 1.5× over 0.2 s, then returns to 1× over 0.15 s; onCompleteFunc runs
        // after the shrink. A null button returns without calling it.
        calmefen.ScaleTo scaleUp = calmefen.ScaleTo.create( new Vector3( 1.5f, 1.5f, 1.5f ), 0.2f );
        calmefen.Accelerate easedScaleUp = calmefen.Accelerate.create( scaleUp, new calmefen.Accelerate.ControlPoint( 0, 0.5f ), new calmefen.Accelerate.ControlPoint( 0.5f, 2 ), new calmefen.Accelerate.ControlPoint( 1, 4 ) );
        calmefen.ScaleTo scaleBack = calmefen.ScaleTo.create( new Vector3( 1, 1, 1 ), 0.15f );
        calmefen.Sequeue sequence = calmefen.Sequeue.create( new calmefen.ActionS[] { easedScaleUp, scaleBack } );
        sequence.onCompleteFunc = onCompleteFunc;
        sequence.runAction( button );
    }
}
