/*
 * Unit tests for the outline geometry helpers, the unlock boxes kept in PlayerPrefs, and the
 * meshes built for the player and arena. The geometry tests build outlines in the z = 0 plane and
 * check area, containment, crossings, triangulation and cutting. The unlock tests rebuild the
 * UnlockManager singleton and feed values through SetData, Unlock and the manager's login and
 * game-end hooks. The part tests open the menu and start a game first, because the meshes they
 * read live on the spawned player and scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Geometry = FillCloseGraphicsWithTriangles;

public class GeometryTests
{
    /// <summary>
    /// Reads the floats as x,y pairs; an odd count indexes past the end and throws.
    /// </summary>
    static List<Vector3> Outline(params float[] xy)
    {
        var points = new List<Vector3>();
        for (int i = 0; i < xy.Length; i += 2) points.Add(new Vector3(xy[i], xy[i + 1], 0));
        return points;
    }

    /// <summary>
    /// A 2×2 square with corners in counter-clockwise order from the origin, area 4.
    /// </summary>
    static readonly List<Vector3> square = Outline(0, 0, 2, 0, 2, 2, 0, 2);

    [Fact]
    public void AreaAndPointInPolygon()
    {
        Assert.Equal(4, Geometry.PolygonSurface(square));
        // Reversing the winding still gives +4, so PolygonSurface returns an unsigned area.
        Assert.Equal(4, Geometry.PolygonSurface(Enumerable.Reverse(square).ToList()));
        Assert.True(Geometry.IsPointInPolygon(new Vector3(1, 1, 0), square));
        Assert.False(Geometry.IsPointInPolygon(new Vector3(3, 1, 0), square));
        // A point on the right edge counts as inside; an empty polygon yields false.
        Assert.True(Geometry.IsPointInPolygon(new Vector3(2, 1, 0), square));
        Assert.False(Geometry.IsPointInPolygon(Vector3.zero, new List<Vector3>()));
    }

    [Fact]
    public void SegmentsCrossAtTheirIntersectionPoint()
    {
        Vector3 hit = Vector3.zero;
        Assert.True(Geometry.LineAcrossLine(new Vector3(0, 0, 0), new Vector3(2, 2, 0), new Vector3(0, 2, 0), new Vector3(2, 0, 0)));
        // These segments only touch at (1,0), where the second one starts, and that is not a
        // crossing.
        Assert.False(Geometry.LineAcrossLine(new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0)));
        Assert.False(Geometry.LineIntersectionPoint(new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(0, 1, 0), new Vector3(2, 1, 0), ref hit, true));
        // Extended as lines these would meet at (3,3); with the final argument true only the
        // segments count, so there is no hit.
        Assert.False(Geometry.LineIntersectionPoint(new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(3, 0, 0), new Vector3(3, 5, 0), ref hit, true));

        int insertId = 0;
        // The segment from (1,1) to (3,1) leaves through the edge from (2,0) to (2,2) at (2,1),
        // and insertId is 2, the index of that edge's end vertex.
        Assert.True(Geometry.GetIntersectionPoint(square, new Vector3(1, 1, 0), new Vector3(3, 1, 0), ref hit, ref insertId));
        Assert.Equal(new Vector3(2, 1, 0), hit);
        Assert.Equal(2, insertId);
    }

    [Fact]
    public void ChainsCrossOthersAndThemselves()
    {
        Vector3 hit = Vector3.zero;
        List<Vector3> chain = Outline(0, -1, 0, 1, 1, 2);
        // The first link, from (0,-1) to (0,1), crosses the x-axis segment at the origin.
        Assert.True(Geometry.ChainAcross(chain, new Vector3(-1, 0, 0), new Vector3(1, 0, 0), ref hit));
        Assert.Equal(Vector3.zero, hit);
        Assert.False(Geometry.ChainAcross(chain.Take(2).ToList(), new Vector3(-1, 0, 0), new Vector3(1, 0, 0), ref hit));

        // The last link, from (1,2) down to (1,-1), crosses the first link, (0,0) to (2,0), at
        // (1,0).
        Assert.True(Geometry.ChainAcrossItself(Outline(0, 0, 2, 0, 2, 2, 1, 2, 1, -1), ref hit));
        Assert.Equal(new Vector3(1, 0, 0), hit);
        // Ending at (1,0.5), the last link stops above the bottom edge, so there is no crossing.
        Assert.False(Geometry.ChainAcrossItself(Outline(0, 0, 2, 0, 2, 2, 1, 2, 1, 0.5f), ref hit));
    }

    [Fact]
    public void AConcaveOutlineIsCutIntoNMinusTwoTrianglesAndCollinearPointsGo()
    {
        // An L-shaped hexagon: the 2×2 square minus its top-right unit square, area 3. Six
        // vertices give 4 triangles, which is 12 indices.
        List<Vector3> shape = Outline(0, 0, 2, 0, 2, 1, 1, 1, 1, 2, 0, 2);
        var triangles = new List<int>();
        Assert.True(Geometry.FillTriangleEdge(shape, triangles, true));
        Assert.Equal(4 * 3, triangles.Count);
        double area = 0;
        for (int i = 0; i < triangles.Count; i += 3)
            area += Geometry.PolygonSurface(new List<Vector3> { shape[triangles[i]], shape[triangles[i + 1]], shape[triangles[i + 2]] });
        // The triangle areas must add up to the outline's area of 3, to 5 decimals.
        Assert.Equal(3, area, 5);

        List<Vector3> withCollinear = Outline(0, 0, 1, 0, 2, 0, 2, 2, 0, 2);
        // Edits the list in place: (1,0) lies on the edge from (0,0) to (2,0) and is removed,
        // which leaves the square.
        Geometry.OptimizeTriangleEdge(withCollinear);
        Assert.Equal(square, withCollinear);
    }

    [Fact]
    public void ACutSplitsAnOutlineBetweenItsOuterCrossings()
    {
        var inner = new List<Vector3>();
        var outer = new List<Vector3>();
        // The line y = 1 crosses the square at (0,1) and (2,1). The outer part is the lower half,
        // starting at the left crossing, and the inner part is the upper half, starting at the
        // right crossing.
        Assert.True(Geometry.CutTriangleEdge(square, new Vector3(-1, 1, 0), new Vector3(3, 1, 0), inner, outer));
        Assert.Equal(Outline(0, 1, 0, 0, 2, 0, 2, 1), outer);
        Assert.Equal(Outline(2, 1, 2, 2, 0, 2, 0, 1), inner);
        // y = 3 misses the square, so there is no cut.
        Assert.False(Geometry.CutTriangleEdge(square, new Vector3(-1, 3, 0), new Vector3(3, 3, 0), inner, outer));
    }
}

public class UnlockTests
{
    [Fact]
    public void BoxUnlocksByItsConditionAndIsKeptInPlayerPrefs()
    {
        Host.Reset();
        // A Free box is unlocked as soon as it is built.
        Assert.True(new BoxData(0, "Free", UnlockCondition.Free, "", 0).IsUnlock);

        var kills = new BoxData(5, "Kills", UnlockCondition.KillNum, "", 20);
        // With a threshold of 20, 19 stays locked and 20 unlocks, so the check is at-least.
        Assert.False(UnlocksWith(kills, 19, 0));
        Assert.True(UnlocksWith(kills, 20, 0));
        var zeroKill = new BoxData(7, "ZeroKill", UnlockCondition.CoverMapZeroKill, "", 20);
        // The first value passes, but a second value of 1 blocks the unlock; it needs 0.
        Assert.False(UnlocksWith(zeroKill, 25, 1));
        Assert.True(UnlocksWith(zeroKill, 25, 0));

        kills.Save();
        // A new box with the same id and name loads the saved state from PlayerPrefs in its
        // constructor.
        var loaded = new BoxData(5, "Kills", UnlockCondition.KillNum, "", 20);
        Assert.True(loaded.IsUnlock);
        Assert.Equal(20, loaded.CurUnlockNum1);
    }

    static bool UnlocksWith(BoxData box, float value1, float value2)
    {
        box.SetData(value1, value2);
        box.Unlock();
        return box.IsUnlock;
    }

    /// <summary>
    /// Destroys the singleton so Instance builds a new manager for this test.
    /// </summary>
    static UnlockManager Fresh()
    {
        Host.Reset();
        XSingleton<UnlockManager>.Destroy();
        return XSingleton<UnlockManager>.Instance;
    }

    [Fact]
    public void LoginDaysCountOnlyWhenConsecutive()
    {
        // Today as an OLE Automation day number, so today - 1 is yesterday.
        float today = (float)DateTime.Today.ToOADate();
        BoxData box = Fresh().Boxes[(int)UnlockCondition.ConsecutiveLoginDay];
        // The first login on a new manager counts as day 1.
        XSingleton<UnlockManager>.Instance.SeizeASeat();
        Assert.Equal(1, box.CurUnlockNum1);

        box.SetData(2, today - 1);
        XSingleton<UnlockManager>.Instance.SeizeASeat();
        // Two days ending yesterday become 3. The second call on the same day leaves the count at
        // 3, which reaches the unlock.
        XSingleton<UnlockManager>.Instance.SeizeASeat();
        Assert.Equal(3, box.CurUnlockNum1);
        Assert.True(box.IsUnlock);

        box.SetData(2, today - 2);
        // A two-day gap resets the count to 1 and saves it under the condition name plus
        // CurUnlockNum1.
        XSingleton<UnlockManager>.Instance.SeizeASeat();
        Assert.Equal(1, box.CurUnlockNum1);
        Assert.Equal(1, PlayerPrefs.GetFloat("ConsecutiveLoginDayCurUnlockNum1"));
    }

    [Fact]
    public void GameEndKeepsTheBestGameAndSumsTheKills()
    {
        UnlockManager unlocks = Fresh();
        unlocks.AGameSurvivalTime = 50;
        unlocks.AGameCoverMap = 10;
        unlocks.AGameKillNum = 3;
        // The first game has 50 time, 10 cover and 3 kills. EnterGameClear resets the per-game
        // counters, so the second game's kills start at 0 and become 4.
        unlocks.GameEndCheackUnlock();
        unlocks.EnterGameClear();
        unlocks.AGameSurvivalTime = 20;
        unlocks.AGameCoverMap = 5;
        unlocks.AGameKillNum += 4;
        unlocks.GameEndCheackUnlock();

        // Time and cover keep the best game (50 and 10, not 20 and 5), kills add up to 3 + 4 = 7,
        // and the zero-kill box's second value holds the last game's 4 kills.
        Assert.Equal(50, unlocks.Boxes[(int)UnlockCondition.SurvivalTime].CurUnlockNum1);
        Assert.Equal(10, unlocks.Boxes[(int)UnlockCondition.CoverMap].CurUnlockNum1);
        Assert.Equal(7, unlocks.Boxes[(int)UnlockCondition.KillNum].CurUnlockNum1);
        Assert.Equal(4, unlocks.Boxes[(int)UnlockCondition.CoverMapZeroKill].CurUnlockNum2);
    }
}

public class PartTests
{
    [Fact]
    public void BirthOutlinesStayInTheirRangeAndBoundTheGround()
    {
        Play.Open();
        RenderMesh rm = Play.StartGame().player.rm;
        var centre = new Vector3(10, 10, 0);
        // Builds 30 vertices between radii 2 and 3 around the centre. Half of them lie exactly on
        // the inner radius, and the fill has 30 - 2 = 28 triangles.
        rm.Initial2(centre, new Vector2(2, 3), 30, 1);

        List<float> radii = rm.Vertices.Select(v => Vector3.Distance(v, centre)).ToList();
        Assert.Equal(30, radii.Count);
        Assert.All(radii, r => Assert.InRange(r, 2 - 1e-4f, 3 + 1e-4f));
        Assert.Equal(15, radii.Count(r => Math.Abs(r - 2) < 1e-4f));
        Assert.Equal(rm.Vertices.Min(v => v.x), rm._minPos.x);
        Assert.Equal(rm.Vertices.Max(v => v.y), rm._maxPos.y);
        Assert.Equal(28 * 3, rm.GetComponent<MeshFilter>().mesh.triangles.Length);
        Assert.Equal(rm.Vertices, rm.shadow.Vertices);

        Assert.True(rm.IsInBound(centre));
        Assert.False(rm.IsInBound(centre + new Vector3(3.5f, 0, 0)));
        // The offset (2.4, 2.4) lies inside the bounding box, but its distance of about 3.39
        // exceeds the outer radius 3, so IsInBound tests the outline itself.
        Assert.False(rm.IsInBound(centre + new Vector3(2.4f, 2.4f, 0)));
    }

    [Fact]
    public void TrailRibbonAndBoundsGrowWithItsPoints()
    {
        Play.Open();
        RenderChain rc = Play.StartGame().player.rc;
        Assert.False(rc.AddPoint(new Vector3(-5, -5, 0)));
        // The first point alone returns false; each later point returns true.
        Assert.True(rc.AddPoint(new Vector3(-3, -5, 0)));
        Assert.True(rc.AddPoint(new Vector3(-3, -2, 0)));
        rc.UpdateMesh();

        Mesh mesh = rc.GetComponent<MeshFilter>().mesh;
        // Three points give two vertices each (6) and two triangles per link (12 indices). The
        // first pair of vertices sits 0.26 apart across the ribbon.
        Assert.Equal(6, mesh.vertices.Length);
        Assert.Equal(12, mesh.triangles.Length);
        Assert.Equal(0.26f, Vector3.Distance(mesh.vertices[0], mesh.vertices[1]), 4);
        Assert.Equal(new Vector3(-5, -5, 0), rc._minPos);

        rc.ClearPoints();
        Assert.False(rc.HasEnoughPoints());
        // Clearing the points also empties the mesh.
        Assert.Empty(mesh.vertices);
    }

    [Fact]
    public void TheRimIsARingBetweenItsTwoRadii()
    {
        Play.Open();
        CubeMananger game = Play.StartGame();
        Mesh mesh = Host.FindAll<CircleMeshRender>().Single().GetComponent<MeshFilter>().mesh;

        // 20 vertex pairs: even indices lie on circleRange and odd ones on circleRange + 1, with
        // two triangles per pair giving 120 indices.
        Assert.Equal(40, mesh.vertices.Length);
        Assert.Equal(120, mesh.triangles.Length);
        Assert.All(mesh.vertices.Where((v, i) => i % 2 == 0), v => Assert.Equal(game.circleRange, v.magnitude, 3));
        Assert.All(mesh.vertices.Where((v, i) => i % 2 == 1), v => Assert.Equal(game.circleRange + 1, v.magnitude, 3));
    }

    [Fact]
    public void NamesAreHandedOutOnceEachBeforeRepeating()
    {
        Play.Open();
        Play.StartGame();
        string[] names = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "names.txt"));
        NameRandom.Instance.Reset();
        List<string> drawn = names.Select(_ => NameRandom.Instance.GetAName()).ToList();

        // Comparing the sorted lists shows that each name was drawn exactly once before any
        // repeat, and draws after that still come from the list.
        Assert.Equal(names.OrderBy(n => n), drawn.OrderBy(n => n));
        Assert.Contains(NameRandom.Instance.GetAName(), names);
    }
}
