/*
 * Reads input each frame for the `CubePlayer` on the same object, setting its turn action, then
 * centres the camera on the cube. Arrow keys turn directly. A mouse or touch drag gives a target
 * heading from the press point, and the cube turns toward it.
 */
using UnityEngine;

public class MouseControllor : MonoBehaviour
{
	private CubePlayer cubePlayer;
	public bool isKeyBoard = false;
	public float minDeltaAngle = 5;
	public float maxDeltaAngle = 20;
	private Vector3 firstMousePos = Vector3.zero;
	private bool isMouseDown = false;

	// Use this for initialization
	void Start () 
	{
		cubePlayer = GetComponent<CubePlayer> ();
		Input.multiTouchEnabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (cubePlayer)
		{
			if (isKeyBoard)
			{
				//按下左键
				if (Input.GetKey(KeyCode.LeftArrow))
				{
					cubePlayer.action = CubePlayer.Action.ROTATE_COUNTER_CLOCKWISE;
				}//按下右键
				else if (Input.GetKey(KeyCode.RightArrow))
				{
					cubePlayer.action = CubePlayer.Action.ROTATE_CLOCKWISE;
				}
				else
				{
					cubePlayer.action = CubePlayer.Action.ROTATE_NONE;
				}
			}
			else
			{
				// When no drag is held, the cube keeps going straight.
				cubePlayer.action = CubePlayer.Action.ROTATE_NONE;

				if (Input.GetMouseButton (0)) 
				{
					//第一次按下记录位置
					if (isMouseDown == false) 
					{
						// The press point stays fixed for the whole drag; direction is measured
						// from it, not from the previous frame.
						firstMousePos = Input.mousePosition;
						isMouseDown = true;
					} 
					else 
					{
                        // `sinVal` is the 2D cross product of heading and drag, positive when the
                        // drag lies counterclockwise of the heading; `cosVal` is their dot
                        // product.
                        Vector2 dragDir = (Input.mousePosition - firstMousePos).normalized;
                        if (dragDir.magnitude > 0)
                        {
                            //速度方向与目标方向垂直方向的点乘，正的话逆时针负的话得顺时针
                            float sinVal = (cubePlayer.forward.x * dragDir.y) - (cubePlayer.forward.y * dragDir.x);
                            //速度方向与目标方向的点乘
                            float cosVal = (cubePlayer.forward.x * dragDir.x) + (cubePlayer.forward.y * dragDir.y);


                            // The angle between heading and drag caps the turn per step so the
                            // heading stops at the drag direction. The 0.9999 factor keeps the
                            // Acos argument inside -1..1 despite rounding.
                            if (sinVal >= 0)
                            {
                                //通过计算向量的夹角来控制方向
                                cubePlayer.curDeltaAngle = Mathf.Abs(Mathf.Acos(cosVal * 0.9999f)) * Mathf.Rad2Deg;
                                // `ROTATE_CLOCKWISE` increases the cube's `angle`, turning the
                                // heading counterclockwise toward the drag.
                                cubePlayer.action = CubePlayer.Action.ROTATE_CLOCKWISE;
                            }
                            else if (sinVal < 0)
                            {
                                cubePlayer.curDeltaAngle = Mathf.Abs(Mathf.Acos(cosVal * 0.9999f)) * Mathf.Rad2Deg;
                                cubePlayer.action = CubePlayer.Action.ROTATE_COUNTER_CLOCKWISE;
                            }
                        }
					}
                } 
				else 
				{
					isMouseDown = false;
				}
			}

			//最后确定相机位置
			CubeMananger.Instance.SetCameraPostion(cubePlayer.pos);
		}
	}
}
