/*
 * Provides 2D polygon helpers for turning a drawn outline into mesh data: bounds, winding, area,
 * point-in-polygon and segment intersection tests, a ribbon builder, an ear-clipping triangulator
 * and a polygon cutter. The geometry uses only x and y of the Vector3 points, and z is ignored or
 * set to 0. A list counts as counterclockwise when the signed area from
 * IsTriangleEdgeCounterClockwise is positive in an x-right, y-up plane. FillTriangleEdge and
 * HasPointInTriangle expect clockwise order, which ForceTriangleEdgeClockwise can impose in place.
 * Several methods change their input lists or append to caller-supplied output lists without
 * clearing them.
 */
using UnityEngine;
using System.Collections.Generic;

public static class FillCloseGraphicsWithTriangles
{
    /// <summary>
    /// 叉乘
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

    public static bool GetBoundBox(List<Vector3> vertices, ref Vector3 minPos, ref Vector3 maxPos)
    {
        // Returns false and leaves minPos and maxPos untouched for an empty list.
        if (vertices.Count <= 0) return false;
        // Only x and y are widened below, so the z of both results stays that of the first vertex.
        maxPos = minPos = vertices[0];
        for (int i = 1; i < vertices.Count; ++i)
        {
            var pos = vertices[i];
            if (minPos.x > pos.x)
                minPos.x = pos.x;

            if (maxPos.x < pos.x)
                maxPos.x = pos.x;

            if (minPos.y > pos.y)
                minPos.y = pos.y;

            if (maxPos.y < pos.y)
                maxPos.y = pos.y;
        }
        return true;
    }

    /// <summary>
    /// 点是否在三角形内
    /// </summary>
    /// <param name="v"></param>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <param name="v3"></param>
    /// <returns></returns>
    static bool HasPointInTriangle(Vector2 v, Vector2 v1, Vector2 v2, Vector2 v3)
    {
        // All three crosses must be strictly negative, so the point must lie to the right of each
        // edge of a clockwise triangle. Points on an edge count as outside, and a counterclockwise
        // triangle never contains anything.
        if (Cross(v2 - v1, v - v1) < 0.0f && Cross(v3 - v2, v - v2) < 0.0f && Cross(v1 - v3, v - v3) < 0.0f)
            return true;

        return false;
    }

    /// <summary>
    /// 取下一个循环链接节点
    /// </summary>
    /// <param name="current"></param>
    /// <returns></returns>
    static LinkedListNode<int> GetNext(LinkedListNode<int> current)
    {
        // Wrapping from the last node to the first lets the ear-clipping loop walk the linked list
        // as a ring.
        if (current.Next == null)
            return current.List.First;
        return current.Next;
    }

    /// <summary>
    /// 根据单位三角优化顶点坐标,去除重叠(在一条线)的顶点
    /// </summary>
    /// <param name="vertiecs"></param>
    public static void OptimizeTriangleEdge(List<Vector3> vertiecs)
    {
        // Checks each consecutive triple. When the middle point is collinear with its neighbours
        // or duplicates one, it is removed and the same index is tested again against the shifted
        // list. For example, (0,0),(1,0),(2,0),(2,1) drops (1,0). The triple that wraps through
        // the last and first points is not examined.
        int index = 2;
        while (index < vertiecs.Count)
        {
            var curPos = vertiecs[index];
            var prePos0 = vertiecs[index - 1];
            var prePos1 = vertiecs[index - 2];
            var dir0 = prePos0 - prePos1;
            var dir1 = curPos - prePos0;
            if (Mathf.Abs(dir0.x * dir1.y - dir0.y * dir1.x) < 0.000000000000001)
                vertiecs.RemoveAt(index - 1);
            else index++;
        }
    }

    /// <summary>
    /// 线段是否相交
    /// </summary>
    /// <param name="l1"></param>
    /// <param name="l2"></param>
    /// <returns></returns>
    public static bool LineAcrossLine(Vector3 l11, Vector3 l12, Vector3 l21, Vector3 l22)
    {
        //面积判断
        Vector2 l1v = l12 - l11;
        Vector2 l1v2 = l21 - l11;
        Vector2 l1v3 = l22 - l11;
        // True only when l21 and l22 lie strictly on opposite sides of the infinite line through
        // l11 and l12. It does not check where along that line they cross, so callers here pair it
        // with LineIntersectionPoint for the segment check.
        return Cross(l1v, l1v2) * Cross(l1v, l1v3) < 0;
    }

    public static bool LineAcrossAndIntersectionLine(Vector3 l11, Vector3 l12, Vector3 l21, Vector3 l22)
    {
        //面积判断
        Vector2 l1v = l12 - l11;
        Vector2 l1v2 = l21 - l11;
        Vector2 l1v3 = l22 - l11;
        // Uses the same side test as LineAcrossLine, but a zero product also passes, so an
        // endpoint on the line or a collinear segment counts.
        return Cross(l1v, l1v2) * Cross(l1v, l1v3) <= 0;
    }

    /// <summary>
    /// 直线交点
    /// 0 = ( P2.y - P1.y ) * ( P.x - P1.x ) + (P1.x - P2.x ) * ( P.y - P1.y )
    /// a.y = ( P2.y - P1.y ), b.y = (P1.x - P2.x ), b.x = ( P1.y - P2.y ), a.x = ( P2.x - P1.x )
    /// c0 = ( P2.y - P1.y ) * P1.x + (P1.x - P2.x ) * P1.y
    /// c1 = ( P4.y - P3.y ) * P3.x + (P3.x - P4.x ) * P3.y
    /// px = (b.y c1 - b.x c0) / (a.y b.y - a.x b.x)
    /// </summary>
    /// <param name="l11"></param>
    /// <param name="l12"></param>
    /// <param name="l21"></param>
    /// <param name="l22"></param>
    /// <param name="isSegment">是否线段相交，false时为直线相交</param>
    /// <returns></returns>
    public static bool LineIntersectionPoint(Vector3 l11, Vector3 l12, Vector3 l21, Vector3 l22, ref Vector3 hitPoint, bool isSegment)
    {
        // Each line is written as a*x + b*y = c and solved with Cramer's rule. For (0,0)-(2,2) and
        // (0,2)-(2,0) this gives a determinant of -8 and a hit point of (1,1).
        float a0 = l12.y - l11.y;
        float b0 = l11.x - l12.x;
        float c0 = l11.y * b0 + l11.x * a0;

        float a1 = l22.y - l21.y;
        float b1 = l21.x - l22.x;
        float c1 = l21.y * b1 + l21.x * a1;

        // A determinant near zero means the lines are parallel or coincident, which is reported as
        // no intersection. hitPoint is written before the range checks, so after a false result it
        // may still hold the line crossing.
        float a0b1minusa1b0 = a0 * b1 - b0 * a1;
        // 判断是否平行或重合
        if (Mathf.Abs(a0b1minusa1b0) < Mathf.Epsilon)
            return false;

        // 求焦点
        hitPoint.x = (b1 * c0 - b0 * c1) / a0b1minusa1b0;
        hitPoint.y = (-a1 * c0 + a0 * c1) / a0b1minusa1b0;
        hitPoint.z = 0;

        float d0, d1, d;
        // The hit point already lies on both lines, so being no farther than the segment length
        // from either endpoint places it between them. isSegment only governs the first segment;
        // the second is always checked.
        if (isSegment)
        {
            // 判断焦点是否线段1上
            d0 = Vector2.Distance(hitPoint, l11);
            d1 = Vector2.Distance(hitPoint, l12);
            d = Vector2.Distance(l11, l12);
            if (d0 > d || d1 > d)
                return false;
        }


        // 判断焦点是否线段2上
        d0 = Vector2.Distance(hitPoint, l21);
        d1 = Vector2.Distance(hitPoint, l22);
        d = Vector2.Distance(l21, l22);
        if (d0 > d || d1 > d)
            return false;

        return true;
    }

    /// <summary>
    /// 获取与三角形边界交点和插入id
    /// </summary>
    /// <param name="vertiecs">三角形顶点</param>
    /// <param name="p0">起始点</param>
    /// <param name="p1">结束点</param>
    /// <param name="ip">交叉点</param>
    /// <returns></returns>
    public static bool GetIntersectionPoint(List<Vector3> vertiecs, Vector3 p0, Vector3 p1, ref Vector3 ip, ref int insertId)
    {
        for (int i = 0; i < vertiecs.Count; ++i)
        {
            var i2 = (i + 1) % vertiecs.Count;
            // Includes the closing edge from the last vertex back to vertex 0. The first edge that
            // the p0-p1 segment touches or crosses wins.
            if (LineAcrossAndIntersectionLine(p0, p1, vertiecs[i], vertiecs[i2]) && LineIntersectionPoint(p0, p1, vertiecs[i], vertiecs[i2], ref ip, true))
            {
                // insertId is the edge's end index, the position at which ip would be inserted to
                // split that edge; it is 0 for the closing edge.
                insertId = i2;
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// 点a是否和顶点组线段c相交
    /// </summary>
    /// <param name="a"></param>
    /// <param name="c"></param>
    /// <returns></returns>
    public static bool ChainAcross(List<Vector3> vertiecs, Vector3 p0, Vector3 p1, ref Vector3 crossPoint)
    {
        // Treats the list as an open chain: only edges i to i+1 are tested, with no closing edge,
        // and chains under three vertices never report a crossing. crossPoint may be overwritten
        // even when false is returned.
        if (vertiecs.Count >= 3)
        {
            //非线尾点
            for (int i = 0; i < vertiecs.Count - 1; ++i)
            {
                if (LineAcrossLine(p0, p1, vertiecs[i], vertiecs[i + 1]) && LineIntersectionPoint(p0, p1, vertiecs[i], vertiecs[i + 1], ref crossPoint, true))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 和自身相交
    /// </summary>
    /// <param name="vertiecs"></param>
    /// <param name="crossPoint"></param>
    /// <returns></returns>
    public static bool ChainAcrossItself(List<Vector3> vertiecs, ref Vector3 crossPoint)
    {
        // Only the newest segment, between the last two vertices, is tested. The segment just
        // before it shares an endpoint and is skipped, so at least four vertices are needed for a
        // non-adjacent pair.
        if (vertiecs.Count >= 4)
        {
            //刚插入的边线
            Vector3 p0 = vertiecs[vertiecs.Count - 2];
            Vector3 p1 = vertiecs[vertiecs.Count - 1];
            //非临近边线
            for (int i = vertiecs.Count - 4; i >= 0; --i)
            {
                // Scanning backwards reports a crossing with the most recently added segments
                // first. With four vertices, only segment 0-1 is compared to segment 2-3.
                if (LineAcrossLine(p0, p1, vertiecs[i], vertiecs[i + 1]) && LineIntersectionPoint(p0, p1, vertiecs[i], vertiecs[i + 1], ref crossPoint, true))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 生成三角形边线
    /// </summary>
    /// <param name="vertiecs">顶点</param>
    /// <param name="triangles">三角形顶点顺序，通过顶点数顺序生成不可以更改</param>
    public static bool TriangleEdge(List<Vector3> vertiecs, List<int> triangles, bool isClose = false)
    {
        // Appends line-strip indices 0..n-1, plus 0 again when closed, to triangles without
        // clearing it. An empty vertex list adds nothing and returns false.
        if (vertiecs.Count > 0)
        {
            for (int i = 0; i < vertiecs.Count; ++i)
                triangles.Add(i);

            //闭环链接
            if (isClose)
                triangles.Add(0);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 点是否在线段上
    /// </summary>
    /// <param name="pi"></param>
    /// <param name="pj"></param>
    /// <param name="Q"></param>
    /// <returns></returns>
    static bool OnSegment(Vector3 pi, Vector3 pj, Vector3 Q)
    {
        // Collinearity uses exact float equality of the cross terms, so only exactly aligned
        // points pass. The min/max checks then confine Q to the segment's bounding box.
        if ((Q.x - pi.x) * (pj.y - pi.y) == (pj.x - pi.x) * (Q.y - pi.y) &&
            Mathf.Min(pi.x, pj.x) <= Q.x && Q.x <= Mathf.Max(pi.x, pj.x) &&
            Mathf.Min(pi.y, pj.y) <= Q.y && Q.y <= Mathf.Max(pi.y, pj.y))
            return true;

        return false;
    }

    /// <summary>
    ///  判断点是否在多边形内 , ray-crossing 算法 
    /// </summary>
    /// <param name="point"></param>
    /// <param name="polygon"></param>
    public static bool IsPointInPolygon(Vector3 point, List<Vector3> vertiecs)
    {
        // An empty polygon contains nothing. A single vertex forms a zero-length edge to itself,
        // which matches only that exact point.
        if (vertiecs.Count == 0)
            return false;

        // 交点数
        int nCross = 0;
        float d = 0.0f;
        Vector3 v0 = vertiecs[0];
        Vector3 v1 = Vector3.zero;
        // Casts a ray from the point toward +x and counts the edges it crosses, including the
        // closing edge back to vertex 0 when i reaches Count. An edge is eligible when point.y
        // falls in its half-open y range (min, max], which keeps a shared vertex from being
        // counted twice. Horizontal edges are skipped, and d is the edge's x at point.y. A point
        // on any edge returns true at once.
        for (int i = 1; i <= vertiecs.Count; i++)
        {
            // p1 循环顶点集合
            v1 = vertiecs[(i % vertiecs.Count)];
            // 判断是否在多边形边线上
            if (OnSegment(v0, v1, point))
                return true;

            // 判断线段两端点是否在射线两侧
            // 不要改成 p1.Y < p.Y , 不包含等于判断会导致交点重复
            if (point.y > Mathf.Min(v0.y, v1.y) &&
                 point.y <= Mathf.Max(v0.y, v1.y))
            {
                // x坐标大于射线起点, 且线段不平行x轴
                if (point.x <= Mathf.Max(v0.x, v1.x) && v0.y != v1.y)
                {
                    //求交
                    d = (point.y - v0.y) * (v1.x - v0.x) / (v1.y - v0.y) + v0.x;
                    // 如果射线恰好穿过拐点.需要特殊处理
                    if ((v0.x == v1.x) || (point.x <= d))
                        nCross++;
                }
            }

            v0 = v1;
        }

        // 单边交点为偶数, 点在多边形之外 ---  
        if ((nCross & 0x1) == 0)
            return false;

        // An odd crossing count means inside. For the unit square and the point (0.5,0.5), only
        // the edge at x = 1 is crossed, giving 1.
        return true;
    }

    public static bool InsertTriangleEdge(Vector3 newVertex, float size, List<Vector3> vertiecs, List<Vector3> expandVertiecs, List<Vector2> uvs, List<int> triangles)
    {
        // The first point of a ribbon only stores two placeholder side vertices and their UVs.
        // They are repositioned when the second point arrives, and false signals that no triangles
        // were added.
        if (vertiecs.Count == 0)
        {
            vertiecs.Add(newVertex);

            expandVertiecs.Add(newVertex);
            expandVertiecs.Add(newVertex);

            uvs.Add(new Vector2(newVertex.x, 0));
            uvs.Add(new Vector2(newVertex.x, 1));
            return false;
        }

        // Requires expandVertiecs to hold two entries per stored vertex, left side then right
        // side, as built by earlier calls to this method.
        Vector3 prePos = vertiecs[vertiecs.Count - 1];
        Vector2 dir = (newVertex - prePos) .normalized* size;

        int expandVCount = expandVertiecs.Count;

        // (-dir.y, dir.x) is dir turned 90 degrees counterclockwise, so adding it gives the left
        // side and subtracting it gives the right, each size away from the centre line. The
        // previous point's pair is recomputed with the newest segment's direction, replacing what
        // the earlier call set.
        prePos.x += -dir.y;
        prePos.y += dir.x;

        expandVertiecs[expandVCount - 2] = prePos;

        prePos.x -= -dir.y * 2;
        prePos.y -= dir.x * 2;

        expandVertiecs[expandVCount - 1] = prePos;

        // For size 1, a previous point of (0,0) and a new point of (2,0), the four corners are
        // (0,1), (0,-1), (2,1) and (2,-1).
        prePos = newVertex;
        prePos.x += -dir.y;
        prePos.y += dir.x;
        expandVertiecs.Add(prePos);

        prePos.x -= -dir.y * 2;
        prePos.y -= dir.x * 2;
        expandVertiecs.Add(prePos);

        // u follows the centre point's world x, and v is 0 on the left side and 1 on the right.
        uvs.Add(new Vector2(newVertex.x, 0));
        uvs.Add(new Vector2(newVertex.x, 1));

        // The first triangle joins old left, new left and old right; the second joins old right,
        // new left and new right. With the corners above, the first is (0,1),(2,1),(0,-1), which
        // winds clockwise.
        triangles.Add(expandVCount - 2);
        triangles.Add(expandVCount);
        triangles.Add(expandVCount - 1);
        triangles.Add(expandVCount - 1);
        triangles.Add(expandVCount);
        triangles.Add(expandVCount + 1);

        vertiecs.Add(newVertex);

        return true;
    }

    /// <summary>
    /// 获取多边形面积
    /// </summary>
    /// <param name="polygon"></param>
    /// <returns></returns>
    public static double PolygonSurface(List<Vector3> vertiecs)
    {
        double S = 0;

        var listCount = vertiecs.Count;
        for (int i = 0; i < listCount; i++)
        {
            // This is a shoelace sum, since Cross(vi, vi+1 - vi) equals Cross(vi, vi+1). The unit
            // square (0,0),(1,0),(1,1),(0,1) sums to 1. The absolute value discards winding, and
            // an empty list gives 0.
            S += 0.5 * Cross(vertiecs[i], vertiecs[(i + 1) % listCount] - vertiecs[i]);
        }

        return S > 0 ? S : -S;
    }

    /// <summary>
    /// 获取是否逆时针多边形
    /// </summary>
    /// <param name="polygon"></param>
    /// <returns></returns>
    public static bool IsTriangleEdgeCounterClockwise(List<Vector3> vertiecs)
    {
        double S = 0;

        int count = vertiecs.Count;
        // A trapezoid sum over each edge, including the closing edge added after the loop, gives
        // the signed area, positive for counterclockwise order. The square (0,0),(1,0),(1,1),(0,1)
        // gives 1. vertiecs[0] is read directly, so the list must not be empty.
        for (int i = 0; i < count - 1; ++i)
            S += (-0.5 * (vertiecs[i + 1].y + vertiecs[i].y) * (vertiecs[i + 1].x - vertiecs[i].x));

        S += (-0.5 * (vertiecs[0].y + vertiecs[count - 1].y) * (vertiecs[0].x - vertiecs[count - 1].x));
        return S > 0;
    }

    /// <summary>
    /// 强制多边形顺序为顺时针
    /// </summary>
    /// <param name="polygon"></param>
    public static void ForceTriangleEdgeClockwise(List<Vector3> vertiecs)
    {
        // Zero area counts as clockwise and is left as is. Reversal happens in place, so any
        // indices a caller holds into the list change.
        if (IsTriangleEdgeCounterClockwise(vertiecs))
            vertiecs.Reverse();
    }

    /// <summary>
    /// 合并顶点数组
    /// </summary>
    /// <param name="vertiecs1"></param>
    /// <param name="vertiecs2"></param>
    /// <param name="combineVertiecs"></param>
    /// <param name="checkLegal">检测是否合并规则</param>
    public static void CombineTriangleEdge(List<Vector3> vertiecs1, List<Vector3> vertiecs2, List<Vector3> combineVertiecs, bool checkLegal = false)
    {
        // With checkLegal, both inputs are reoriented in place before copying. The result is
        // appended to combineVertiecs, the second list after the first, with no deduplication.
        if (checkLegal)
        {
            ForceTriangleEdgeClockwise(vertiecs1);
            ForceTriangleEdgeClockwise(vertiecs2);
        }

        combineVertiecs.AddRange(vertiecs1);
        combineVertiecs.AddRange(vertiecs2);
    }

    /// <summary>
    /// 计算顶点顺时针方向还是逆时针，逆时针调整为顺时针
    /// 然后按照顺时针方向填充三角形索引
    /// </summary>
    /// <param name="vertiecs">顶点坐标</param>
    /// <param name="triangles">三角形索引</param>
    /// <param name="checkLegal">检测方形</param>
    public static bool FillTriangleEdge(List<Vector3> vertiecs, List<int> triangles, bool checkLegal = false)
    {
        // Collinear-point removal alters vertiecs itself, so the emitted indices refer to the
        // shortened list.
        if (checkLegal)
            OptimizeTriangleEdge(vertiecs);

        // Fewer than three points cannot form a triangle. Their indices are still appended, giving
        // 0, 1 or 2 entries, and the method reports success.
        if (vertiecs.Count < 3)
        {
            for (int i = 0; i < vertiecs.Count; ++i)
                triangles.Add(i);
            return true;
        }

        if (checkLegal)
            ForceTriangleEdgeClockwise(vertiecs);

        // Each node holds an original vertex index. Clipping an ear removes its middle node, and
        // the loop stops when two nodes remain, after n-2 triangles.
        LinkedList<int> linkList = new LinkedList<int>();
        for (int i = 0; i < vertiecs.Count; i++)
            linkList.AddLast(new LinkedListNode<int>(i));

        var next = linkList.First;
        // isTail records whether an ear was clipped since the walk last passed the first node.
        // Reaching that node again without one means a full lap made no progress, so false is
        // returned and the triangles already appended are kept.
        bool isTail = true;
        while (linkList.Count > 2)
        {
            var current = next;
            if (current == linkList.First)
            {
                if (!isTail)
                    return false;

                isTail = false;
            }

            var vertexNode = GetNext(current);
            var nextNode = GetNext(vertexNode);

            int x = current.Value;
            int v = vertexNode.Value;
            int z = nextNode.Value;

            // Only a non-positive turn (b - a) x (c - b), a clockwise or straight corner, is
            // accepted as an ear. A straight corner yields a zero-area triangle.
            Vector2 a = vertiecs[x];
            Vector2 b = vertiecs[v];
            Vector2 c = vertiecs[z];

            //判断剩余顶点是否都在x,v,z形成的三角形内
            if (Cross(b - a, c - b) <= 0.0f)
            {
                var inTriangle = true;
                // Every other remaining vertex, from after z around to before x, must lie outside
                // the candidate triangle.
                for (var searchPos = GetNext(nextNode); searchPos != current; searchPos = GetNext(searchPos))
                {
                    if (HasPointInTriangle(vertiecs[searchPos.Value], a, b, c))
                    {
                        inTriangle = false;
                        break;
                    }
                }

                if (inTriangle)
                {
                    triangles.Add(x);
                    triangles.Add(v);
                    triangles.Add(z);

                    // Continuing from z keeps the walk one node ahead of x. For the clockwise
                    // square (0,0),(0,1),(1,1),(1,0), this clips (0,1,2) and then (2,3,0).
                    next = nextNode;
                    linkList.Remove(vertexNode);
                    isTail = true;
                }
                else
                {
                    // A reflex or blocked corner just moves the window one vertex forward.
                    next = vertexNode;
                }
            }
            else
            {
                next = vertexNode;
            }
        }
        return true;
    }

    /// <summary>
    /// 割线算法
    /// </summary>
    /// <param name="edge">边线顶点</param>
    /// <param name="csPos">割线起点顶点</param>
    /// <param name="cePos">割线终点顶点</param>
    /// <param name="cutEdge0">割线顶点插入上边顶点</param>
    /// <param name="cutEdge1">割线顶点插入下边顶点</param>
    public static bool CutTriangleEdge(List<Vector3> triangleEdge, Vector3 cutPos1, Vector3 cutPos2, List<Vector3> innerTriangleEdge, List<Vector3> outterTriangleEdge, bool checkLegal = false)
    {
        if (checkLegal)
            ForceTriangleEdgeClockwise(triangleEdge);

        Vector3 hitPoint = Vector3.zero;

        List<Vector3> hitPoints = new List<Vector3>();
        List<int> indexs = new List<int>();
        // Each polygon edge from i-1 to j, including the closing edge to vertex 0, is intersected
        // with the cut segment. j records where the hit would be inserted.
        for (int i = 1; i < (triangleEdge.Count + 1); ++i)
        {
            int j = i % triangleEdge.Count;
            if (LineIntersectionPoint(cutPos1, cutPos2, triangleEdge[i - 1], triangleEdge[j], ref hitPoint, true))
            {
                hitPoints.Add(hitPoint);
                indexs.Add(j);
            }
        }

        // When nothing crosses, both output lists are left untouched.
        if (hitPoints.Count == 0)
            return false;

        Vector3 cut = cutPos2 - cutPos1;
        cut.Normalize();
        int minpos = 0;
        int maxpos = 0;
        // Hits are ordered by their projection onto the cut direction: the smallest is the entry
        // nearest cutPos1 and the largest is the exit. Ties keep the first hit found, and any hits
        // between the two are ignored.
        var mindis = Vector3.Dot(cut, hitPoints[0]);
        var maxdis = mindis;
        for (int i = 1; i < hitPoints.Count; ++i)
        {
            var dis = Vector3.Dot(cut, hitPoints[i]);
            if (dis < mindis)
            {
                minpos = i;
                mindis = dis;
            }

            if (dis > maxdis)
            {
                maxpos = i;
                maxdis = dis;
            }
        }

        // The outer piece runs from the entry hit through the vertices from the entry edge's end
        // up to the exit edge's start, then the exit hit. The inner piece covers the remaining
        // vertices the other way round. Cutting the clockwise unit square from (0.5,-1) to (0.5,2)
        // gives outer (0.5,0),(0,0),(0,1),(0.5,1) and inner (0.5,1),(1,1),(1,0),(0.5,0).
        outterTriangleEdge.Add(hitPoints[minpos]);
        int minIndex = indexs[minpos];
        int maxIndex = indexs[maxpos];
        for (int i = minIndex; i != maxIndex; i = (i + 1) % triangleEdge.Count)
        {
            outterTriangleEdge.Add(triangleEdge[i]);
        }
        outterTriangleEdge.Add(hitPoints[maxpos]);
        innerTriangleEdge.Add(hitPoints[maxpos]);
        for (int i = maxIndex; i != minIndex; i = (i + 1) % triangleEdge.Count)
        {
            innerTriangleEdge.Add(triangleEdge[i]);
        }
        innerTriangleEdge.Add(hitPoints[minpos]);
        // With a single hit, both pieces receive that point twice and no vertices. Results are
        // appended to the outputs, which are not cleared.
        return true;
    }
}
