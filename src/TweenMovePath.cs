/*
 * Moves the transform along a Catmull-Rom spline through nodes. The nodes are offsets from the
 * position at Start when IsAmount is set, and absolute coordinates otherwise. SetPath builds the
 * control array once, and Apply samples it with the tween's progress.
 */
using UnityEngine;

public class TweenMovePath : Tween
{

    public bool IsLocal;
    public bool IsAmount;

    //経由点
    public Vector3[] nodes;
    /// <summary>
    /// Holds the nodes plus one extra control point at each end.
    /// </summary>
    private Vector3[] path;
    public Vector3[] GetPath {
        get {
            return path;
        }
    }

    public bool IsDebug;

    private Vector3 originPosition;


    private void OnEnable()
    {
        Reset();
    }

    public override void Start()
    {
        SetPath();

        base.Start();

        ApplyAction = Apply;
    }

    public void SetPath()
    {
        //初期座標を正
        if(IsAmount){
            //現在座標からの移動
            if (!IsLocal) {
                originPosition = transform.position;
            } else {
                originPosition = transform.localPosition;
            }
        }else{
            //絶対座標の場合
            originPosition = Vector3.zero;
        }

        if (nodes != null) {
            path = PathControlPointGenerator(nodes);
        }
    }

    

    private void Apply(float percentage)
    {
        float value = Mathf.Lerp(0, 1, percentage);
        if (IsLocal) {
            transform.localPosition = originPosition + Interp(path, Mathf.Clamp (value, 0,1));
        } else {
            transform.position = originPosition +  Interp(path, Mathf.Clamp (value, 0,1));
        }
    }

    Vector3[] PathControlPointGenerator(Vector3[] node) {
        Vector3[] source = node;
        Vector3[] result;
        int extraLength = 2;//配列の長さ分確保
        result = new Vector3[source.Length + extraLength];

        //前後に補完ポイントを付け加える
        System.Array.Copy(source, 0, result, 1, source.Length);
        // Each end point mirrors its neighbouring node, so nodes A, B, C give [2A−B, A, B, C,
        // 2C−B] and the curve starts at A and ends at C.
        result[0] = result[1] + (result[1] - result[2]); //先端にコピーを挿入
        result[result.Length - 1] = result[result.Length - 2] + (result[result.Length - 2] - result[result.Length - 3]); //末端にコピーを挿入

        //制御点が閉じている必要がある場合
        if (result[1] == result[result.Length - 2]) {
            Vector3[] loopPath = new Vector3[result.Length];
            System.Array.Copy(result, loopPath, result.Length);

            loopPath[0] = loopPath[loopPath.Length - 3];
            loopPath[loopPath.Length - 1] = loopPath[2];

            result = new Vector3[loopPath.Length];
            System.Array.Copy(loopPath, result, loopPath.Length);

        }

        return result;
    }

    Vector3 Interp(Vector3[] pts, float t) {

        // Each node gap gets an equal share of t, whatever its length, and at least two nodes are
        // needed. Three nodes give two sections, and t 0.75 maps to section 1 with u 0.5, between
        // B and C. At t 1 the index is capped to the last section with u 1, which returns p2, the
        // last node.
        int numSections = pts.Length - 3;

        int currentPoint = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currentPoint;
        Vector3 p0 = pts[currentPoint];
        Vector3 p1 = pts[currentPoint + 1];
        Vector3 p2 = pts[currentPoint + 2];
        Vector3 p3 = pts[currentPoint + 3];

        return 0.5f * (
            (-p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u)
                + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
                + (-p0 + p2) * u
                + 2f * p1
            );
    }
}
