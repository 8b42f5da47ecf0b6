/*
 * Turns the band's orientation into screen-relative values. On device players, each Update eases
 * this object's rotation toward the band data. It then divides the x and y of the object's forward
 * direction by the width of a 2 by 2 square one unit ahead, which gives roughly -0.5 to 0.5, and
 * takes the forward z as a third value from -1 to 1. SetRange rescales these raw values on
 * request. If _isOpenDraw is set at Start, shared line renderers draw the ray and the square.
 */
using UnityEngine;

public class PlayBandRotationPercent : MonoBehaviour
{
    #region VALUE FIELD

    /// <summary>
    /// This value is multiplied by Time.deltaTime to form the lerp factor, so larger values make
    /// the object follow the band faster.
    /// </summary>
    public float SmoothRate = 10f;
    [HideInInspector]
    public float PercentX;
    [HideInInspector]
    public float PercentY;
    [HideInInspector]
    public float PercentZ;
    public bool _isOpenDraw;

    /// <summary>
    /// These renderers are static, so every instance shares them; the last instance to run Start
    /// with drawing on creates the set that all instances draw into.
    /// </summary>
    private static LineRenderer[] _lineCross = new LineRenderer[2];
    private static LineRenderer[] _lineRect = new LineRenderer[4];
    private static LineRenderer _lineFront;
    public static float LineWidth = 0.02f;

    private float _pX;
    private float _pY;
    private float _pZ;

    private static LineRenderer _lineRefract;
    #endregion

    #region UNITY EVENT

    // Use this for initialization
    void Start()
    {
        if (_isOpenDraw)
        {
            //创建line renderer
            _lineFront = createLine(this.gameObject, "_lineFront");
            _lineRefract = createLine(this.gameObject, "_lineRefract");
            _lineCross[0] = createLine(this.gameObject, "_lineCross[0]");
            _lineCross[1] = createLine(this.gameObject, "_lineCross[1]");
            _lineRect[0] = createLine(this.gameObject, "_lineRect[0]");
            _lineRect[1] = createLine(this.gameObject, "_lineRect[1]");
            _lineRect[2] = createLine(this.gameObject, "_lineRect[2]");
            _lineRect[3] = createLine(this.gameObject, "_lineRect[3]");
        }

        // The debug lines use world coordinates around the origin, and the ray starts at
        // transform.position, so centring the object makes the ray start inside the drawn square.
        this.transform.position = Vector3.zero;
        this.transform.localPosition = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        // Only device players read the band. In the editor the rotation is left as it is, but the
        // percentages are still computed from it every frame.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ||Application.platform == RuntimePlatform.WindowsPlayer)
        {
            PlayBandData data = PlayBandDevice.getPlayBandData1();
            updateRotation(data);
        }

        //更新比例
        convertToRefractPercent(this.gameObject, out _pX, out _pY, out _pZ, _isOpenDraw);

        // The raw values are published every frame, which replaces whatever SetRange wrote last.
        PercentX = _pX;
        PercentY = _pY;
        PercentZ = _pZ;
    }

    #endregion

    #region PLAYBAND EVENT

    /// <summary>
    /// 更新方块的角度（欧拉旋转）
    /// </summary>
    public void updateRotation(PlayBandData data)
    {
        // Quaternion.Lerp clamps its factor to 0..1. At 60 fps with SmoothRate 10 the factor is
        // about 0.17, so each frame closes about a sixth of the remaining angle.
        Quaternion lerpRot = Quaternion.Lerp(this.transform.rotation, data.Rotation, Time.deltaTime * SmoothRate);
        this.transform.rotation = lerpRot;
    }

    /// <summary>
    /// 重新计算百分比核心数值是否从范围内找到正确的百分比
    /// </summary>
    public void SetRange(float min, float max)
    {
        // Shifts x and y from -0.5..0.5, and z from -1..1, into 0..1, then divides by the range
        // width. For example, with min 0, max 1 and raw x 0.25, PercentX becomes 0.75.
        float rangeWidth = Mathf.Abs(max - min);
        PercentX = (_pX + 0.5f) / rangeWidth;
        PercentY = (_pY + 0.5f) / rangeWidth;
        PercentZ = (_pZ + 1) / 2 / rangeWidth;
    }

    #endregion

    #region LINE RENDER

    /// <summary>
    /// 射线点与法棱台的比较
    /// </summary>
    /// <param name="target"></param>
    /// <param name="percentX"></param>
    /// <param name="percentY"></param>
    /// <param name="percentSphereZ"></param>
    private static void convertToRefractPercent(GameObject target, out float percentX, out float percentY, out float percentSphereZ, bool isOpenDraw)
    {
        // 获取碰撞点的方向向量
        Vector3 hitPoint = target.transform.TransformDirection(Vector3.forward);
        // 碰撞点射线画到近裁面上时的延长线
        Vector3 nearVector = Vector3.forward + hitPoint;

        Vector3 forward = Vector3.forward;
        
        // Corners at (±1, ±1, 0) plus forward lie on a 2 by 2 square one unit ahead, so with an
        // unrotated parent n4 minus n1 is (2, 2, 0).
        Vector3 leftDown = Vector3.left + Vector3.down;
        Vector3 rightDown = Vector3.right + Vector3.down;
        Vector3 leftUp = Vector3.left + Vector3.up;
        Vector3 rightUp = Vector3.right + Vector3.up;

        // The local rotation is saved and zeroed so the corners pick up only the parent's
        // rotation. Restoring it afterwards keeps the smoothed rotation, which the next Lerp
        // starts from.
        Vector3 angles = target.transform.localEulerAngles;

        // 设置到当前对象坐标系中
        target.transform.localEulerAngles = new Vector3(0, 0, 0);
        Vector3 n1 = target.transform.TransformDirection(leftDown) + forward;
        Vector3 n2 = target.transform.TransformDirection(rightDown) + forward;
        Vector3 n3 = target.transform.TransformDirection(leftUp) + forward;
        Vector3 n4 = target.transform.TransformDirection(rightUp) + forward;
        target.transform.localEulerAngles = angles;

        // For example, turned 30 degrees right about y, forward is (0.5, 0, 0.87), so percentX is
        // 0.25, percentY is 0 and percentSphereZ is 0.87.
        percentX = hitPoint.x / (n4.x - n1.x);
        percentY = hitPoint.y / (n4.y - n1.y);
        percentSphereZ = hitPoint.z;

        if (isOpenDraw)
        {
            //射线碰撞线
            drawLine(_lineFront, target.transform.position, hitPoint);
            //射线折射线头
            drawLine(_lineRefract, hitPoint, nearVector);
            //射线碰撞在范围内的标注
            Vector3 p5 = new Vector3(hitPoint.x, hitPoint.y, 1);

            //近平面矩形
            drawLine(_lineCross[0], p5 + new Vector3(0.1f, 0), p5 - new Vector3(0.1f, 0));
            drawLine(_lineCross[1], p5 + new Vector3(0, 0.1f), p5 - new Vector3(0, 0.1f));
            drawLine(_lineRect[0], n1, n2);
            drawLine(_lineRect[1], n2, n4);
            drawLine(_lineRect[2], n4, n3);
            drawLine(_lineRect[3], n3, n1);
        }
    }

    /// <summary>
    /// 创建一条线
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="lineName"></param>
    /// <returns></returns>
    public static LineRenderer createLine(GameObject parent, string lineName = "default")
    {
        // Both endpoints start at zero, so the line stays invisible until drawLine moves them.
        GameObject line = new GameObject();
        line.transform.SetParent(parent.transform);
        line.name = lineName;
        LineRenderer render = line.AddComponent<LineRenderer>();
        render.SetPosition(0, Vector3.zero);
        render.SetPosition(1, Vector3.zero);
        return render;
    }

    /// <summary>
    /// 更新画线的起止点
    /// </summary>
    /// <param name="lineRender"></param>
    /// <param name="start"></param>
    /// <param name="end"></param>
    public static void drawLine(LineRenderer lineRender, Vector3 start, Vector3 end)
    {
        // The width is reapplied on every call, so a change to the static LineWidth shows on the
        // next draw.
        lineRender.SetWidth(LineWidth, LineWidth);
        lineRender.SetPosition(0, start);
        lineRender.SetPosition(1, end);
    }
    #endregion
}
