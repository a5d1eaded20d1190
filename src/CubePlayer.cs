/*
 * Drives one cube in a territory game. Each movement step it turns by `action`, advances by
 * `speed` and stays inside the arena circle. While it is outside its own region `rm`, it lays a
 * trail in `rc`. Back inside, the trail and the region outline form two candidate polygons; the
 * larger one becomes the new region, its area becomes the score, and the same trail reshapes other
 * visible cubes' regions. Crossing another trail with the latest step marks that cube dead, and
 * crossing its own trail kills this cube; `LateUpdate` then removes dead cubes, except the
 * manager's `player`, which plays an effect and is deactivated until `Revive`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CubePlayer : MonoBehaviour
{

	/// <summary>
	/// Passed to `rm.Initial` or `rm.Initial2` in the first `Update` to build the starting region,
	/// whose centre becomes the start position.
	/// </summary>
	public Vector3 birthPos = Vector3.zero;
	public Vector2 birthScaleRange = new Vector2(0.5f, 1f);
	public int birthCount = 10;
	/// <summary>
	/// Distance per movement step, not per second: a human cube steps every frame, an AI cube at
	/// most once per 0.03 s.
	/// </summary>
	public float speed = 0.15f;

	public Texture2D lineTex;
	public Texture2D faceTex;

	/// <summary>
	/// Set from outside each frame (`MouseControllor` for the player); `ROTATE_CLOCKWISE` adds to
	/// `angle` and `ROTATE_COUNTER_CLOCKWISE` subtracts from it.
	/// </summary>
	public Action action = Action.ROTATE_NONE;
	public bool changeColor = true;
	public Color color;
	public Color shadowColor;

	public bool isAi = true;
	[HideInInspector]
	public bool isDead = true;

	[HideInInspector]
	public Vector2 pos = Vector2.zero;
	/// <summary>
	/// Position before the latest step; the segment `prePos`→`pos` is what the kill and rim code
	/// work with.
	/// </summary>
	private Vector2 prePos = Vector2.zero;
	[HideInInspector]
	public Vector2 forward = Vector2.right;

	/// <summary>
	/// Largest turn in degrees per step; `curDeltaAngle` can only lower it, because each step turns
	/// by the smaller of the two.
	/// </summary>
	public float deltaAngle = 2.5f;
	/// <summary>
	/// Set by `MouseControllor` to the angle left between heading and drag, so a step never turns
	/// past the target.
	/// </summary>
	public float curDeltaAngle = 2.5f;

	public RenderMesh rm;
	public RenderChain rc;
	public GameObject cube;
	public TextMesh cubeName;
	public TextMesh killText;
	public GameObject cubeObject;
    [HideInInspector]
    public double score;
	public MeshRenderer cubeRender;
    [HideInInspector]
    public int killNumber;//kill人数
    [HideInInspector]
    public int killTotalNumber; //总共杀的人数
    public GameObject particle;
    [HideInInspector]
    public int changeNumber; //头型
    //当前是否在AreaRenderer中
    public bool isNowInMesh = true;

    /// <summary>
    /// Counts continuously while alive and restarts each time it passes 2 s, clearing `killNumber`
    /// too, so kills are counted per 2-second window.
    /// </summary>
    private float killTime;
    private float angle = 0;
    private float time = 0;
    /// <summary>
    /// Stops the player's death coroutine from starting again on later frames while `isDead` stays
    /// true.
    /// </summary>
    private bool isOnce = false;
    /// <summary>
    /// True until the first `Update` has done the setup; `OnDestroy` reads it to know whether the
    /// material copy exists.
    /// </summary>
    private bool runOnce = true;
	/// <summary>
	/// False when the last step moved 0.02 or less, which skips the trail and region update and the
	/// self-crossing test.
	/// </summary>
	private bool needUpdateCollide = true;

	public void SetName(string name)
	{
		cubeName.text = name;
		this.name = name;
	}
    /// <summary>
    /// `killNumber` 3 or more shows "more kill"; 0 clears the text.
    /// </summary>
    public void ShowkillText()
    {
        if (killNumber > 2)
        {
            killText.text = "more kill";
        }
        else if (killNumber == 2)
        {
            killText.text = "double kill";
        }
        else if (killNumber == 1)
        {
            killText.text = "kill";
        }
        else
        {
            killText.text = "";
        }
    }
	void Start()
	{
		CubeMananger.Instance.AddCube(this);
	}

	void OnDestroy()
	{
		if (CubeMananger.Instance.IsSameObj(this))
		{
			XSingleton<UnlockManager>.Instance.AddIsKillKing();
		}
		CubeMananger.Instance.RemoveCube(this);
		// The copy made in the first Update is this cube's own, so it goes with the cube.
		if (!runOnce)
		{
			Destroy(cubeRender.sharedMaterial);
		}
	}

	void Update()
	{
		// One-time setup on the first frame; the return means no movement happens that frame. With
		// a face texture, its pixel (0,0) colours the shadow; otherwise `color` does.
		if (runOnce)
		{
			if (faceTex != null)
			{
				rm.mat.SetTexture("_MainTex", faceTex);
				rm.shadow.mat.SetColor("_Color", faceTex.GetPixel(0, 0));
			}
			else
			{
				rm.shadow.mat.SetColor("_Color", color);
			}
			if (lineTex != null)
			{
				rc.mat.SetTexture("_MainTex", lineTex);
			}

			// Gives this renderer its own material copy so the colour set below changes only this
			// cube.
			cubeRender.material = Instantiate (cubeRender.sharedMaterial);
			if (changeColor)
			{
				rm.mat.SetColor("_Color", color);
				rc.mat.SetColor("_Color", color);
				cubeRender.material.SetColor("_Color", color);
			}

            if (changeNumber == 0)
            {
                rm.Initial(birthPos, birthScaleRange, birthCount);
            }
            else
            {
                rm.Initial2(birthPos, birthScaleRange, birthCount,changeNumber);
            }

            curDeltaAngle = deltaAngle;
            // The starting score is the area of the initial region polygon, the same measure
            // merges assign later.
            score = FillCloseGraphicsWithTriangles.PolygonSurface(rm.Vertices);
            pos = prePos = rm.GetCenterPositon();
            cube.transform.position = pos;

			cubeRender.enabled = true;
			cubeName.GetComponent<MeshRenderer>().enabled = true;
            killText.GetComponent<MeshRenderer>().enabled = true;

            float h, s, v;
            Color.RGBToHSV(color, out h, out s, out v);
            // The kill text keeps the hue but is duller: pure red (h 0, s 1, v 1) becomes s 0.7, v
            // 0.5.
            killText.color = Color.HSVToRGB(h, s * 0.7f, v * 0.5f);

            // Starting inside-or-outside state, which `CheckCombineNewArea` compares against to
            // detect leaving and re-entering.
            isNowInMesh = rm.IsInBound(pos);
            isDead = false;
            runOnce = false;
			return;
		}
		if (!isDead)
		{
            time += Time.deltaTime;
			killTime += Time.deltaTime;
            if (killTime > 2)
            {
                if (killNumber > 0)
                {
                    killNumber = 0;
                    ShowkillText();
                }
                killNumber = 0;
                killTime = 0;
            }
            // Human cubes move every frame; AI cubes only after more than 0.03 s has built up, and
            // `time` restarts after each step.
            if (!isAi || time > 0.03f)
			{
				if (action == Action.ROTATE_COUNTER_CLOCKWISE)
				{
					// Wraps the heading into 0..360: angle 1 with a 2.5 turn goes to -1.5, then
					// 358.5.
					angle -= Mathf.Min (deltaAngle, curDeltaAngle);
                    if (angle < 0)
                    {
                        angle += 360;
                    }   
				}
				else if (action == Action.ROTATE_CLOCKWISE)
				{
					angle += Mathf.Min (deltaAngle, curDeltaAngle);
                    if (angle > 360)
                    {
                        angle -= 360;
                    }
				}

				forward.x = Mathf.Cos(angle * Mathf.Deg2Rad);
				forward.y = Mathf.Sin(angle * Mathf.Deg2Rad);
				forward.Normalize();

				time = 0;
				prePos = pos;
				pos += forward * speed;

                // A step ending on or beyond the arena circle is pulled back onto it in one of two
                // ways.
                float circleRange = CubeMananger.Instance.circleRange;
                //检查是否超出边界
                if (pos.magnitude >= circleRange)
                {
                    //超出边界需要重新调整位置
                    if (Mathf.Abs(prePos.magnitude - circleRange) <= 0.001f)
                        {
                            //可能正好在圆环边界线上走
                            Vector2 dir = pos.normalized;
                            // When the previous position is already on the rim, the new one is
                            // projected onto the circle and the heading turns by the angle between
                            // `forward` and the actual move, so the cube slides along the edge.
                            pos = dir * circleRange;

                            //逆时针为正方向，顺时针为负方向
                            Vector2 curDir = (pos - prePos).normalized;
                            // 2D cross product of `forward` and the actual move direction: its
                            // sign picks the turn direction and its Asin the amount.
                            float sinVal = (forward.x * curDir.y) - (forward.y * curDir.x);
                            //注意拿到的asin 弧度是逆时针的弧度 旋转是顺时针 旋转的角度的时候需要相反
                            float f1 = Mathf.Abs(Mathf.Asin(sinVal) * Mathf.Rad2Deg);
                            if (sinVal > 0)
                            {
                                angle += f1;
                            }
                            else if (sinVal < 0)
                            {
                                angle -= f1;                                
                            }
                        }
                        else
                        {
                        // Otherwise the step is cut where the straight path meets the circle.
                        // `RightDir` is `forward` turned 90 degrees, `projDist` is the path's
                        // offset from the centre, and `halfChordDist` is the distance along
                        // `forward` from the path's closest point to the circle.
                        Vector2 RightDir = new Vector2(-forward.y, forward.x);

                        //projDist为RightDir方向 与 prePos向量 的投影值
                        float projDist = Vector2.Dot(RightDir, prePos);

                        Vector2 proj = RightDir * projDist;
                        float halfChordDist = Mathf.Sqrt(Mathf.Max((circleRange * circleRange) - (projDist * projDist), 0));
                        // Example: `circleRange` 10, `prePos` (9.9, 0), `forward` (1, 0) gives
                        // `RightDir` (0, 1), `projDist` 0 and `halfChordDist` 10, so `pos` becomes
                        // (10, 0).
                        Vector2 cross = proj + (forward * halfChordDist);
                        pos = cross;
                    }
				}

				cubeObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
				cube.transform.position = pos;

				if(Vector3.Distance(prePos, pos) > 0.02f)
				{
					needUpdateCollide = true;
				}
				else
				{
					needUpdateCollide = false;
				}

				if (needUpdateCollide)
				{
					CheckCombineNewArea();
				}
			}
			Vector3 intersect = Vector3.zero;
			// This is the chain's own point list, not a copy, so writing to it below changes the
			// trail.
			List<Vector3> listChains = rc.GetEdges();

            // The particle shows only while `pos` lies inside a visible cube's region, tinted with
            // that cube's face pixel or `color`.
            if (particle)
            {
                List <CubePlayer>  players = CubeMananger.Instance.FindAllRenderMeshesInCameraView(this);
                bool isActive = false;
				foreach (CubePlayer plyer in players)
				{
                    if (plyer.rm.IsInBound(pos))
                    {
                        isActive = true;
						particle.GetComponent<ParticleSystemRenderer> ().material.SetColor ("_Color", plyer.faceTex != null ? plyer.faceTex.GetPixel(0,0): plyer.color); 
                        break;
                    }
                }
                particle.SetActive(isActive);
            }
		
			//检测碰撞的时候一边碰撞一边算射线与边线的交点，如果交点为null否则就是周长
			List<CubePlayer> playerRct = CubeMananger.Instance.FindAllRenderChainsInCameraView(this);
			// A cheap bounding-box overlap of the two trails comes first, then the exact test of
			// this step's segment against the other trail.
			foreach (CubePlayer plyer in playerRct)
			{
				if (rc.IsInBoundRange(plyer.rc))
				{
                    if (FillCloseGraphicsWithTriangles.ChainAcross(plyer.rc.GetEdges(), prePos, pos, ref intersect))
					{
						// The victim is only flagged here; its own `LateUpdate` acts on the flag.
						plyer.isDead = true;
                        killNumber++;
                        killTotalNumber++;
                        ShowkillText();
                        if (isAi == false)
                        {
                            CubeMananger.Instance.ShowKillTips(plyer.color);
                        }
					}
				}
			}
					
			//判断与自己是否有相交
			if (needUpdateCollide && FillCloseGraphicsWithTriangles.ChainAcrossItself(listChains, ref intersect))
			{
				// On a self-crossing, the trail's last point is moved to the crossing point before
				// death.
				listChains[listChains.Count - 1] = intersect;

				//有交点，需要死亡
				isDead = true;
			}


			//收尾工作
			rc.UpdateMesh();
		}
	}

	/// <summary>
	/// Runs after every `Update`, so cubes flagged dead by others this frame are handled in the
	/// same frame. The player's cube is kept for `Revive`; others are destroyed.
	/// </summary>
	void LateUpdate()
	{
		//销毁
        if (isDead)
        {
            if (this == CubeMananger.Instance.player)
            {
                if (isOnce == false)
                {
                    isOnce = true;

					StartCoroutine (Wait ());
                }

            }
            else
            {
                Destroy(gameObject);
            }
        } 
    }
	/// <summary>
	/// Moves and tints the shared `ParticalBoom`, hides the first child of `cubeObject`, and
	/// vibrates for a non-AI cube when `IsOpenShake` is stored as 0. After one second it
	/// deactivates the object.
	/// </summary>
	IEnumerator Wait()
	{
		
		CubeMananger.Instance.ParticalBoom.GetComponent<ParticleSystemRenderer> ().material.SetColor ("_Color", faceTex != null ? faceTex.GetPixel (0, 0) : color);
		cubeObject.transform.GetChild (0).gameObject.SetActive (false);
		CubeMananger.Instance.ParticalBoom.transform.position = cubeObject.transform.position;
		CubeMananger.Instance.ParticalBoom.SetActive (true);
		if (!isAi) {
			if (PlayerPrefs.GetInt ("IsOpenShake") == 0) {
				Handheld.Vibrate ();
			}
			
		}
		yield return new WaitForSeconds (1);

		gameObject.SetActive (false);
	}

    /// <summary>
    /// Undoes `Wait`: restores the child and the effect, puts the cube at its region's centre with
    /// an empty trail, and clears `isOnce` so the next death plays again.
    /// </summary>
    public void Revive()
    {
        gameObject.SetActive(true);
        cubeObject.transform.GetChild(0).gameObject.SetActive(true);
        CubeMananger.Instance.ParticalBoom.SetActive(false);
        prePos = pos = rm.GetCenterPositon();
        cube.transform.position = pos;

        isNowInMesh = rm.IsInBound(pos);
        isDead = false;
        rc.ClearPoints();
        isOnce = false;
    }

	/// <summary>
	/// Cyclic index helpers: with `maxCount` 5, `GetNext(4)` is 0 and `GetPrev(0)` is 4.
	/// </summary>
	int GetNext(int i, int maxCount)
	{
		return (i + 1) % maxCount;
	}
	int GetPrev(int i, int maxCount)
	{
		if (i == 0)
		{
			return maxCount - 1;
		}
		return i - 1;
	}
	/// <summary>
	/// Reshapes `otherRm`'s region by the part of this trail inside it. It returns unchanged when
	/// no trail point lies inside or the outline is crossed an odd number of times.
	/// </summary>
	void CheckCutOtherArea(RenderMesh otherRm, List<Vector3> edges)
	{
		//检测是否有交点
		bool isNeedBreak = false;
		for (int i = 0; i < edges.Count; i++)
		{
			if (otherRm.IsInBound(edges[i]))
			{
				isNeedBreak = true;
				break;
			}
		}

		//没有交点不需要重新组合
		if (!isNeedBreak) return;

		//寻找多个交点和交点所在的索引
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> intersectPoints = new List<Vector3>();
		List<int> intersectIndex1 = new List<int>();
		List<int> intersectItem1 = new List<int>();
		List<Vector3> otherVertices = otherRm.Vertices;
		// Each segment `edges[i]`→`edges[i+1]` is tested against the other outline;
		// `intersectIndex1` keeps the index `GetIntersectionPoint` reports and `intersectItem1`
		// keeps the segment's end index.
		for (int i = 0; i < edges.Count - 1; i++)
		{
			int tmpi = i + 1;
			Vector3 intersectPoint = Vector3.zero;
			int index = 0;
			if (FillCloseGraphicsWithTriangles.GetIntersectionPoint(otherVertices, edges[i], edges[tmpi], ref intersectPoint, ref index))
			{
				intersectPoints.Add(intersectPoint);
				intersectIndex1.Add(index);
				intersectItem1.Add(tmpi);
			}
		}
	
		int intersectCount = intersectPoints.Count;
		if ((intersectCount & 1) != 0) return;

		if (intersectCount >= 2)
		{
			// Walks the crossings in pairs from the last one backwards. Each pair adds the later
			// crossing, the trail points from its segment end back to just after the earlier
			// crossing's segment end, and the earlier crossing. It then adds outline vertices
			// forward from `index2`; reaching `index1` ends the whole walk.
			int index = intersectCount - 1;
			bool isBreak = false;
			do
			{
				int prevIndex = GetPrev(index, intersectCount);
				int prevItemIndex = GetPrev(prevIndex, intersectCount);

				Vector3 pnt1 = intersectPoints[index];
				Vector3 pnt2 = intersectPoints[prevIndex];

				int index1 = intersectIndex1[index];
				int index2 = intersectIndex1[prevIndex];
				int index3 = intersectIndex1[prevItemIndex];

				int item1 = intersectItem1[index];
				int item2 = intersectItem1[prevIndex];
				vertices.Add(pnt1);
				int count = 0;
				int searchItemIndex = item1;
				do
				{
					vertices.Add(edges[searchItemIndex]);
					searchItemIndex -= 1;
					++ count;
				} while (searchItemIndex != item2);
				vertices.Add(pnt2);

				searchItemIndex = index2;
				do
				{
					if (searchItemIndex == index1)
					{
						isBreak = true;
						break;
					}
					vertices.Add(otherVertices[searchItemIndex]);
					searchItemIndex = GetNext(searchItemIndex, otherVertices.Count);
				} while (searchItemIndex != index3);

				if (isBreak) break;
				index = prevItemIndex;
			} while (index != intersectCount - 1);

			// The collected outline replaces the other region's vertices in place, and its mesh is
			// rebuilt.
			FillCloseGraphicsWithTriangles.OptimizeTriangleEdge(vertices);
			otherRm.Vertices.Clear();
			otherRm.Vertices.AddRange(vertices);
			otherRm.UpdateMesh(true, true);
		}
	}
	/// <summary>
	/// Called only after a step longer than 0.02. Outside the own region it extends the trail; back
	/// inside it merges the trail into the region, then clears it.
	/// </summary>
	void CheckCombineNewArea()
	{
		bool isInBound = rm.IsInBound(pos);
		if (!isInBound)
		{
            //是否是刚刚从自身包围圈出来，如果是则把prepos记录进去
            if (isNowInMesh)
            {
                // On the first step out, `prePos`, still inside, starts the trail.
                rc.AddPoint(prePos);
            }

			rc.AddPoint(pos);
		}
		else
		{
			// A trail with fewer than two points is dropped without changing the region.
			if (rc.HasEnoughPoints())
			{
                //是否是刚刚进入自身包围圈，如果是刚进入的话则需要把pos点加进去

                if (!isNowInMesh)
                {
                    // On the first step back in, `pos` ends the trail inside, so its first and
                    // last segments each cross the outline.
                    rc.AddPoint(pos);
                }
                List<Vector3> edges = rc.GetEdges();
				if (edges.Count >= 2)
				{
                    
                    Vector3 entryPoint = Vector3.zero;
					int index = 0;
					Vector3 exitPoint = Vector3.zero;
					int index2 = 0;
					// `entryPoint` and `index` come from the last segment, `exitPoint` and
					// `index2` from the first; the merge happens only when both crossings are
					// found.
					if (FillCloseGraphicsWithTriangles.GetIntersectionPoint(rm.Vertices, edges[edges.Count - 1], edges[edges.Count - 2], ref entryPoint, ref index)
						&& FillCloseGraphicsWithTriangles.GetIntersectionPoint(rm.Vertices, edges[0], edges[1], ref exitPoint, ref index2))
					{
						outterList1.Clear();
						outterList2.Clear();

						// The trail endpoints are replaced by the crossings while the polygons are
						// built and restored afterwards, because `edges` is the chain's own list.
						Vector3 pos1 = edges[0];
						Vector3 pos2 = edges[edges.Count - 1];
						edges[0] = exitPoint;
						edges[edges.Count - 1] = entryPoint;
						// `outterList1` runs along the outline from `index` to `index2` and then
						// along the trail forwards. `outterList2` takes the outline from `index2`
						// to `index` and the trail backwards, closing the polygon on the other
						// side.
						int searchIndex = index;
						do
						{
							outterList1.Add(rm.Vertices[searchIndex]);
							searchIndex = GetNext(searchIndex, rm.Vertices.Count);
						}
						while (searchIndex != index2);
						for (int i = 0; i < edges.Count; i++)
						{
							outterList1.Add(edges[i]);
						}
						searchIndex = index2;
						do
						{
							outterList2.Add(rm.Vertices[searchIndex]);
							searchIndex = GetNext(searchIndex, rm.Vertices.Count);
						}
						while (searchIndex != index);
						for (int i = edges.Count - 1; i >= 0; i--)
						{
							outterList2.Add(edges[i]);
						}

						FillCloseGraphicsWithTriangles.OptimizeTriangleEdge(outterList1);
						FillCloseGraphicsWithTriangles.OptimizeTriangleEdge(outterList2);
						double area1 = FillCloseGraphicsWithTriangles.PolygonSurface(outterList1);
						double area2 = FillCloseGraphicsWithTriangles.PolygonSurface(outterList2);
						rm.Vertices.Clear();
						edges[0] = pos1;
						edges[edges.Count - 1] = pos2;
						// The larger polygon becomes the region and its area becomes the score; on
						// a tie `outterList1` wins. When `outterList2` wins, the trail is reversed
						// before it cuts others.
						if (area1 < area2)
						{
							rm.Vertices.AddRange (outterList2);
							edges.Reverse();

							score = area2;
						}
						else
						{
							rm.Vertices.AddRange (outterList1);
							score = area1;

						}
						List<CubePlayer> playerRm = CubeMananger.Instance.FindAllRenderMeshesInCameraView(this);
						foreach (CubePlayer plyer in playerRm)
						{
                            FillCloseGraphicsWithTriangles.OptimizeTriangleEdge(edges);
							CheckCutOtherArea(plyer.rm, edges);
						}						
						
						rm.UpdateMesh(true, true);
					}
				}
			}
			// Reaching the own region always ends the current trail, merged or not.
			rc.ClearPoints();
		}

        //更新每一帧的自身是否在自身包围圈内，以便下一帧判断使用
        isNowInMesh = isInBound;
    }

	/// <summary>
	/// Scratch lists reused across merges and cleared at the start of each one.
	/// </summary>
	private List<Vector3> outterList1 = new List<Vector3>();
	private List<Vector3> outterList2 = new List<Vector3>();

	public enum Action
	{
		ROTATE_NONE = 0,
		ROTATE_CLOCKWISE = 1,
		ROTATE_COUNTER_CLOCKWISE = 2,
	}
}
