/*
 * Builds one of two ground-following shapes under this object and redraws it every frame: a grid
 * of width by height cells, or a row of separate two-point segments. createGrid and createLine
 * place helper GameObjects under ListPoints. Each helper is then projected downward by raycast
 * onto the first collider found with the PlayBandMouse.TagClick tag, and the result is kept in
 * _listPointsShadow at the same index as the helper. In grid mode each edge also gets an
 * instantiated light that loops from its higher end to its lower end, with the loop faster on
 * steeper edges. Update projects all points again, then redraws the lines and retunes the lights,
 * so the shape follows whatever lies beneath it.
 */
using System.Collections.Generic;
using UnityEngine;
using calmefen;
using calmefen.Base;

public class Mode2Grid : MonoBehaviour
{
    /// <summary>
    /// Holds one edge light, in the same edge order as the grid lines, so that _lineLight[k]
    /// belongs to the k-th edge.
    /// </summary>
    public class LineLightData
    {
        public GameObject   Light = null;

        public LineLightData(GameObject light)
        {
            Light = light;
        }
    }

    /// <summary>
    /// When true, one extra line per point is drawn from its projected position up to its helper
    /// object.
    /// </summary>
    public bool                     OpenDebugDraw = false;
    public GameObject               ListPoints = null;
    public Material                 LineMaterial = null;
    public GameObject               LineLightPrefab = null;
    public float                    GridWidthUnit = 1;
    public float                    GridHeightUnit = 1;
    public float                    LineLightSpeed = 1;
    public float                    LineLightSpeedWithHeightUnit = 1;
    public float                    LineLightMinSpeed = 1;
    public int                      MaxGridWidth = 10;
    public int                      MaxGridHeight = 20;
    public Vector3                  MaxHeightUp = new Vector3(0,9999,0);

    /// <summary>
    /// Cell counts of the current grid, clamped to MaxGridWidth and MaxGridHeight; a grid of W by H
    /// cells has (W+1)*(H+1) points.
    /// </summary>
    private int                     _iGridWidth = 0;
    private int                     _iGridHeight = 0;
    /// <summary>
    /// Selects the mode: true for the grid built by createGrid, false for the segments built by
    /// createLine. updateGridLine, updateLineLight and updateLine each check it, and only one of
    /// them draws.
    /// </summary>
    private bool                    _isDrawGrid = false;
    /// <summary>
    /// Ground-projected positions, index-aligned with the children of ListPoints. updatePoints
    /// refuses to refresh it if the two counts differ.
    /// </summary>
    private List<Vector3>           _listPointsShadow = new List<Vector3>();
    /// <summary>
    /// Debug renderers, one per ListPoints child, made only when OpenDebugDraw is set.
    /// </summary>
    private List<LineRenderer>      _lineRenderDebug = new List<LineRenderer>();
    /// <summary>
    /// Grid mode holds one renderer per edge (horizontal edges first, then vertical); line mode
    /// holds one renderer per pair of points.
    /// </summary>
    private List<LineRenderer>      _lineGrids = new List<LineRenderer>();
    private List<LineLightData>     _lineLight = new List<LineLightData>();
    /// <summary>
    /// Name given to each light's Repeat action so that __updateLineLight can find it again with
    /// ActionS.findAction.
    /// </summary>
    private string                  _strLightMoveAction = "LightMove";
    /// <summary>
    /// Ray origin used by getNewPointWithHeight. Only its y is kept between calls, and updateGrids
    /// resets it to this object's position every frame.
    /// </summary>
    private Vector3                 _vec3DefaultPoint = Vector3.zero;

    /// <summary>
    /// Static, so it is shared by every instance. It is set by the first Start, and nothing shown
    /// here sets it back to false. Until then createLine and createGrid do nothing.
    /// </summary>
    static   private bool _isInited = false;

    // Use this for initialization
    void Start()
    {
        // Set before this component creates any renderer, so that every line it makes later uses
        // this width.
        PlayBandRotationPercent.LineWidth = 0.01f;
        // At Start, ListPoints usually has no children, so this only makes debug lines for helpers
        // that already exist.
        initHeights();
        _isInited = true;
    }

    // Update is called once per frame
    void Update()
    {
        updateGrids();
    }

    /// <summary>
    /// Line mode: builds length segments spaced along the local direction, each with two projected
    /// endpoints. For length 3 there are 6 helpers, 6 shadow points and 3 renderers, and segment i
    /// joins points 2i and 2i+1. No edge lights are made in this mode.
    /// </summary>
    public void createLine(int length, Vector3 direction, float spacing)
    {
        if(!_isInited)
        {
            return;
        }

        // Cleared before the shape is rebuilt, so the grid-only updates stop at once.
        _isDrawGrid = false;
        if(length > MaxGridHeight)
        {
            length = MaxGridHeight;
        }

        // Rebuilding from scratch keeps the shadow list, the renderers and the ListPoints children
        // the same length and order.
        removeGrid();
        var vec3Start = transform.transform.position;
        var dir = transform.TransformDirection(direction);

        // Each step adds two children in order, first then second, so sibling order gives the 2i
        // and 2i+1 pairing that updateLine reads.
        for (int y = 0; y < length; y++)
        {
            var newPointFirst = new GameObject();
            newPointFirst.transform.SetParent(ListPoints.transform);
            // Segment y starts y direction-lengths plus y*spacing along dir. Only x and z matter
            // later, because the ray's height comes from _vec3DefaultPoint.
            newPointFirst.transform.position = vec3Start + dir * y + MaxHeightUp;
            newPointFirst.transform.position += dir.normalized * (y * spacing);

            // The second endpoint lies one direction-length further along from the first.
            var newPointSecond = new GameObject();
            newPointSecond.transform.SetParent(ListPoints.transform);
            newPointSecond.transform.position = newPointFirst.transform.position + dir + MaxHeightUp;
        }

        // GetChild walks sibling order, which is creation order here, so each shadow index matches
        // its helper's index.
        for (int i = 0; i < ListPoints.transform.childCount; i++)
        {
            var child = ListPoints.transform.GetChild(i);
            _listPointsShadow.Add(getNewPointWithHeight(child.transform.position) + MaxHeightUp.normalized * 0.5f);
        }
        initHeights();

        // One renderer per segment, which is the count updateLine checks against half the shadow
        // list.
        for (int i = 0; i < length; i++)
        {
            var lineRenderer = PlayBandRotationPercent.createLine(gameObject, string.Format("GridPoint={0}", i));
            lineRenderer.material = LineMaterial;
            _lineGrids.Add(lineRenderer);
        }
    }

    /// <summary>
    /// Grid mode: builds a (width+1) by (height+1) lattice of projected points, one renderer per
    /// edge, and one moving light per edge. Sizes above MaxGridWidth or MaxGridHeight are clamped.
    /// The setup order matters: helpers are made first, then renderers and shadow points, and only
    /// then lights, because the lights read shadow positions.
    /// </summary>
    public void createGrid(int width, int height, Vector3 widthDir, Vector3 heigthDir)
    {
        if(!_isInited)
        {
            return;
        }

        // Set before the early drawing steps, so the grid updates run as soon as the lists are
        // filled.
        _isDrawGrid = true;
        if(width > MaxGridWidth)
        {
            width = MaxGridWidth;
        }

        if(height > MaxGridHeight)
        {
            height = MaxGridHeight;
        }

        // removeGrid detaches the old children right away. The childCount loops below therefore
        // see only the new points, even though Destroy itself happens later.
        removeGrid();

        _iGridWidth = width;
        _iGridHeight = height;
        var vec3Start = transform.transform.position;
        var widthDirection = transform.TransformDirection(widthDir);
        var heightDirection = transform.TransformDirection(heigthDir);
        // Centres the grid across its width. For width 4 and GridWidthUnit 1, basePos is 2 units
        // back along widthDirection, and x from 0 to 4 spans -2 to +2 around the object.
        var basePos = transform.position - widthDirection * GridWidthUnit * width / 2.0f;
        int pointWidthCount = _iGridWidth + 1;
        int pointHeightCount = _iGridHeight + 1;
        // Helpers are parented as they are made, so their order under ListPoints, x inner and y
        // outer, gives point (x, y) the index x + y*(width+1). The edge loops use this same index.
        var vertex = new GameObject[pointWidthCount * pointHeightCount];

        for (int y = 0; y < pointHeightCount; y++)
        {
            for (int x = 0; x < pointWidthCount; x++)
            {
                var point = vertex[y * _iGridWidth + x];
                point = new GameObject();
                point.transform.SetParent(ListPoints.transform);
                // Each point is raised one world unit above its grid spot before projection.
                point.transform.position = basePos + widthDirection * x * GridWidthUnit + heightDirection * y * GridHeightUnit + new Vector3(0, 1, 0);
            }
        }

        // Runs while ListPoints holds the new helpers, so any debug lines match the point count.
        initHeights();
        // Edge count is W*(H+1) horizontal plus H*(W+1) vertical. For a 2 by 1 grid that is 4 + 3
        // = 7 renderers for 6 points.
        int lineCount = _iGridWidth * (_iGridHeight + 1) + _iGridHeight * (_iGridWidth + 1);
        for (int i = 0; i < lineCount; i++)
        {
            var lineRenderer = PlayBandRotationPercent.createLine(gameObject, string.Format("GridPoint={0}", i));
            lineRenderer.material = LineMaterial;
            _lineGrids.Add(lineRenderer);
        }

        // Must come before createLineLight, which reads these positions to place each light.
        for (int i = 0; i < ListPoints.transform.childCount; i++)
        {
            var child = ListPoints.transform.GetChild(i);
            _listPointsShadow.Add(getNewPointWithHeight(child.transform.position));
        }

        // The lights are created in the same order as the renderers, then given speeds at once
        // instead of waiting for the next frame.
        createLineLight();
        updateLineLight();
    }

    /// <summary>
    /// Tears down every part of the current shape and empties all four lists, leaving the lists
    /// empty so that updateGrids returns early until a new shape is built.
    /// </summary>
    public void removeGrid()
    {
        // Goes backwards so that earlier child indices stay valid. Detaching first drops
        // childCount at once, because Destroy only takes effect later in the frame.
        for(int i = ListPoints.transform.childCount - 1; i >= 0; --i)
        {
            var child = ListPoints.transform.GetChild(i);
            child.SetParent(null);
            Destroy(child.gameObject);
        }

        // The null check skips renderers that have already been destroyed elsewhere.
        for(int i = 0; i < _lineGrids.Count; ++i)
        {
            if(_lineGrids[i])
            {
                Destroy(_lineGrids[i].gameObject);
                _lineGrids[i] = null;
            }
        }

        for(int i = 0; i < _lineRenderDebug.Count; ++i)
        {
            Destroy(_lineRenderDebug[i].gameObject);
        }

        // Each light's actions are stopped before the object is destroyed.
        for(int i = _lineLight.Count - 1; i >= 0; --i)
        {
            if(_lineLight[i].Light)
            {
                ActionS.stopAction(_lineLight[i].Light.gameObject);
                Destroy(_lineLight[i].Light.gameObject);
                _lineLight[i] = null;
            }
        }

        _lineGrids.Clear();
        _listPointsShadow.Clear();
        _lineRenderDebug.Clear();
        _lineLight.Clear();
    }

    /// <summary>
    /// When OpenDebugDraw is on, adds one debug renderer per current ListPoints child. It is called
    /// after helpers exist so the counts line up for the per-frame debug loop.
    /// </summary>
    void initHeights() 
    {
        if(OpenDebugDraw)
        {
            for (int i = 0; i < ListPoints.transform.childCount; i++)
            {
                var lineRenderer = PlayBandRotationPercent.createLine(gameObject, string.Format("Point={0}", i));
                lineRenderer.material = LineMaterial;
                _lineRenderDebug.Add(lineRenderer);
            }
        }
    }

    /// <summary>
    /// Per-frame pipeline: points are projected again first, then each drawing step runs. Each
    /// drawing step checks the mode, so only the ones that fit the current shape draw anything.
    /// </summary>
    private void updateGrids()
    {
        if(_listPointsShadow.Count == 0)
        {
            return;
        }

        // Rays start again from this object's height each frame, which clears any raised origin
        // left by a retry in getNewPointWithHeight.
        _vec3DefaultPoint = transform.position;
        updatePoints();
        updateGridLine();
        updateLineLight();
        updateLine();

        if(OpenDebugDraw)
        {
            for (int i = 0; i < ListPoints.transform.childCount; i++)
            {
                var child = ListPoints.transform.GetChild(i);
                var shadowPoint = _listPointsShadow[i];
                PlayBandRotationPercent.drawLine(_lineRenderDebug[i], shadowPoint, child.transform.position);
            }
        }
    }

    /// <summary>
    /// Projects every helper down again, so the lines follow moving ground or a moving parent.
    /// </summary>
    private void updatePoints()
    {
        // If the counts differ, the projection is skipped and an error is logged, because the
        // indices would no longer pair up.
        if (_listPointsShadow.Count == ListPoints.transform.childCount)
        {
            for (int i = 0; i < ListPoints.transform.childCount; i++)
            {
                var child = ListPoints.transform.GetChild(i);
                _listPointsShadow[i] = getNewPointWithHeight(child.transform.position);
            }
        }
        else
        {
            SceneManager.LogError("updatePoints: length error !");
        }
    }

    /// <summary>
    /// Draws horizontal edges row by row, then vertical edges column by column, in the same order
    /// used when the renderers and lights were made.
    /// </summary>
    private void updateGridLine()
    {
        if(!_isDrawGrid)
        {
            return;
        }

        if(_lineGrids.Count == 0)
        {
            return;
        }

        // Guards against a renderer count that does not match the current W and H, for example
        // after a partial rebuild.
        if(_lineGrids.Count != (_iGridWidth * (_iGridHeight + 1) + _iGridHeight * (_iGridWidth + 1)))
        {
            SceneManager.LogError("updateGridLine error: length error !");
            return;
        }

        int pointWidthCount = _iGridWidth + 1;
        int pointHeightCount = _iGridHeight + 1;
        // Shared running index across both loops: the horizontal edges take 0 to W*(H+1)-1, and
        // the vertical edges follow.
        int iLineRenderIndex = 0;
        for (int j = 0; j < pointHeightCount; j++)
        {
            for (int i = 0; i < _iGridWidth; i++)
            {
                int iPrevPoint = i + j * pointWidthCount;
                int iNextpoint = i + 1 + j * pointWidthCount;
                var prev = _listPointsShadow[iPrevPoint];
                var next = _listPointsShadow[iNextpoint];
                PlayBandRotationPercent.drawLine(_lineGrids[iLineRenderIndex++], prev, next);
            }
        }

        // Vertical edge (i, j) joins point i + j*(W+1) with the same column in the next row. In a
        // 2 by 1 grid, point 0 joins point 3.
        for (int j = 0; j < _iGridHeight; j++)
        {
            for (int i = 0; i < pointWidthCount; i++)
            {
                int iPrevPoint = i + j * pointWidthCount;
                int iNextpoint = i + (j + 1) * pointWidthCount;
                var prev = _listPointsShadow[iPrevPoint];
                var next = _listPointsShadow[iNextpoint];
                PlayBandRotationPercent.drawLine(_lineGrids[iLineRenderIndex++], prev, next);
            }
        }
    }

    /// <summary>
    /// Keeps x and z of the given position and replaces its y with this object's height.
    /// </summary>
    private Vector3 resetGridPositionWithY(Vector3 vecGridPosition)
    {
        vecGridPosition = new Vector3(vecGridPosition.x, transform.position.y, vecGridPosition.z);
        return vecGridPosition;
    }

    /// <summary>
    /// Creates one light per edge, in the same order as updateGridLine, so later updates can find
    /// each light by its running index.
    /// </summary>
    private void createLineLight()
    {
        int pointWidthCount = _iGridWidth + 1;
        int pointHeightCount = _iGridHeight + 1;
        for (int j = 0; j < pointHeightCount; j++)
        {
            for (int i = 0; i < _iGridWidth; i++)
            {
                int iPrevPoint = i + j * pointWidthCount;
                int iNextpoint = i + j * pointWidthCount + 1;
                var prev = _listPointsShadow[iPrevPoint];
                var next = _listPointsShadow[iNextpoint];
                __createLight(prev, next);
            }
        }

        for (int j = 0; j < _iGridHeight; j++)
        {
            for (int i = 0; i < pointWidthCount; i++)
            {
                int iPrevPoint = i + j * pointWidthCount;
                int iNextpoint = i + (j + 1) * pointWidthCount;
                var prev = _listPointsShadow[iPrevPoint];
                var next = _listPointsShadow[iNextpoint];
                __createLight(prev, next);
            }
        }
    }

    /// <summary>
    /// Spawns one light under this object and starts a forever-repeating one-second MoveTo along
    /// the edge, named so it can be retuned later.
    /// </summary>
    private void __createLight(Vector3 prevPosition, Vector3 nextPosition)
    {
        float diffY = nextPosition.y - prevPosition.y;
        var newLight = Instantiate(LineLightPrefab);
        newLight.transform.SetParent(transform);
        MoveTo moveTo = null;
        Repeat repeat = null;
        var lineLightData = new LineLightData(newLight);

        // The light always starts at the higher endpoint and runs to the lower one. On equal
        // heights it starts at nextPosition.
        if (diffY < 0)
        {
            newLight.transform.position = prevPosition;
            moveTo = MoveTo.create(nextPosition, 1);
        }
        else
        {
            newLight.transform.position = nextPosition;
            moveTo = MoveTo.create(prevPosition, 1);
        }

        // Wraps the MoveTo in a Repeat, so the light jumps back to its start and runs the edge
        // again without end.
        repeat = Repeat.createRepeatForver(moveTo);
        repeat.ActionName = _strLightMoveAction;
        repeat.runAction(newLight.gameObject);
        _lineLight.Add(lineLightData);
    }

    /// <summary>
    /// Grid mode only: retunes every light to the current projected endpoints of its edge.
    /// </summary>
    private void updateLineLight()
    {
        if(_lineLight.Count == 0 || !_isDrawGrid)
        {
            return;
        }

        int pointWidthCount = _iGridWidth + 1;
        int pointHeightCount = _iGridHeight + 1;
        int index = 0;
        // The expected count equals the edge count, (H+1)*W + H*(W+1).
        if (_lineLight.Count != (pointHeightCount * _iGridWidth + _iGridHeight * pointWidthCount))
        {
            SceneManager.LogError("updateLineLight error: _lineLight.Count=" + _lineLight.Count);
            return;
        }

        for (int j = 0; j < pointHeightCount; j++)
        {
            for (int i = 0; i < _iGridWidth; i++)
            {
                int iPrevPoint = i + j * pointWidthCount;
                int iNextpoint = i + j * pointWidthCount + 1;
                var prev = _listPointsShadow[iPrevPoint];
                var next = _listPointsShadow[iNextpoint];
                __updateLineLight(_lineLight[index++], prev, next);
            }
        }

        for (int j = 0; j < _iGridHeight; j++)
        {
            for (int i = 0; i < pointWidthCount; i++)
            {
                int iPrevPoint = i + j * pointWidthCount;
                int iNextpoint = i + (j + 1) * pointWidthCount;
                var prev = _listPointsShadow[iPrevPoint];
                var next = _listPointsShadow[iNextpoint];
                __updateLineLight(_lineLight[index++], prev, next);
            }
        }
    }

    /// <summary>
    /// Line mode only: segment i is drawn between shadow points 2i and 2i+1.
    /// </summary>
    private void updateLine()
    {
        if(_isDrawGrid)
        {
            return;
        }

        // Integer halving means an odd point count would leave the last point unused, and the
        // count check below would then decide whether anything is drawn.
        int count = _listPointsShadow.Count / 2;
        if(count != _lineGrids.Count)
        {
            SceneManager.LogError("updateLine error: lineCount != _lineGrids.Count");
            return;
        }

        for (int i = 0; i < count; i++)
        {
            var prev = _listPointsShadow[i * 2];
            var next = _listPointsShadow[i * 2 + 1];
            PlayBandRotationPercent.drawLine(_lineGrids[i], prev, next);
        }
    }

    /// <summary>
    /// Restarts an edge's move with a duration based on the edge's slope, keeping the run from the
    /// high end to the low end.
    /// </summary>
    private void __updateLineLight(LineLightData lineLightData, Vector3 prevPosition, Vector3 nextPosition)
    {
        float diffY = nextPosition.y - prevPosition.y;
        GameObject target = lineLightData.Light;
        var repeat = ActionS.findAction(lineLightData.Light, _strLightMoveAction) as Repeat;
        if(repeat == null)
        {
            SceneManager.LogError("__updateLineLight error: not find move action !");
            return;
        }
        var moveTo = repeat.getActionTarget() as MoveTo;
        // The base duration is 1/LineLightSpeed. A nonzero height difference divides it by
        // diffY/LineLightSpeedWithHeightUnit, so steeper edges run faster.
        float newDuration = 1.0f / LineLightSpeed;
        var heigthSpeed = diffY / LineLightSpeedWithHeightUnit;
        if(heigthSpeed != 0)
        {
            newDuration /= heigthSpeed;
        }

        // diffY may be negative, so the duration is made positive. With all speeds set to 1 and
        // diffY = -0.5, the duration goes from 1 to -2 and then to 2.
        if(newDuration < 0)
        {
            newDuration = -newDuration;
        }

        // The duration is capped at 1/LineLightMinSpeed. In the example above, with
        // LineLightMinSpeed = 1, the duration of 2 becomes 1, so flat or shallow edges are never
        // slower than this.
        if(newDuration > 1.0f / LineLightMinSpeed)
        {
            newDuration = 1.0f / LineLightMinSpeed;
        }

        // The same high-to-low choice as in __createLight, made again in case the ground changed
        // which end is higher.
        if (diffY < 0)
        {
            moveTo.restart(prevPosition, nextPosition, newDuration, true);
        }
        else
        {
            moveTo.restart(nextPosition, prevPosition, newDuration, true);
        }
    }

    /// <summary>
    /// Casts a ray straight down in local space from above the point and returns where it hits a
    /// collider tagged PlayBandMouse.TagClick. If the ray hits nothing, it makes one retry from
    /// MaxHeightUp above the point. It returns Vector3.zero, after logging, when nothing suitable
    /// is hit.
    /// </summary>
    private Vector3 getNewPointWithHeight(Vector3 point, int stackLoopCheck = 1)
    {
        // The first call has depth 1 and the retry depth 2, so a third attempt is refused and the
        // recursion is bounded.
        if(stackLoopCheck > 2)
        {
            SceneManager.LogError("getNewPointWithHeight error: not raycast anything, please check colider");
            return Vector3.zero;
        }

        bool isFind = false;
        Vector3 target = Vector3.zero;
        // Only y is carried over from earlier calls, so after a retry the raised origin also
        // applies to later points in the same frame.
        _vec3DefaultPoint = new Vector3(point.x, _vec3DefaultPoint.y, point.z);
        Vector3 direction = transform.TransformDirection(Vector3.down);
        // RaycastAll returns every collider crossed, so layers above the tagged ground do not
        // block the search.
        var rayCastHits = Physics.RaycastAll(_vec3DefaultPoint, direction);
        if (rayCastHits.Length > 0)
        {
            // The hits are scanned from the end of the array, and the first one whose tag matches
            // is taken.
            for (int j = rayCastHits.Length - 1; j >= 0; j--)
            {
                if (rayCastHits[j].transform.tag == PlayBandMouse.TagClick)
                {
                    isFind = true;
                    target = rayCastHits[j].point;
                    break;
                }
            }

            // Some colliders were hit but none had the tag. target is still Vector3.zero, and no
            // retry is made.
            if(!isFind)
            {
                SceneManager.LogError("getNewPointWithHeight error: not raycast anything, please check Tag");
                return target;
            }
        }
        else 
        {
            // The retry starts from MaxHeightUp above the point itself, for ground that lies above
            // the usual origin.
            _vec3DefaultPoint = point + MaxHeightUp;
            target = getNewPointWithHeight(point, stackLoopCheck + 1);
        }

        return target;
    }
}
