/*
 * Steers a computer-controlled CubePlayer by setting its action on a randomised timer. When the
 * human player is close and roughly ahead, it rotates by the side the player is on. Otherwise it
 * draws a weighted random turn or a straight run.
 */
using UnityEngine;

public class AiControllor : MonoBehaviour
{
	private CubePlayer cubePlayer;

	private float time;

	private float overTime;

	public int turnRightWeight = 10;

	public int turnLeftWeight = 10;

	public int straightWeight = 3;

	private int turnRight;

	private int turnLeft;

	private int straight;

	private int totalWeight;

	[Range(2f, 5f)]
	public int killPlayerDistance = 3;

	[Range(-1f, 0.5f)]
	public float killPlayerAngle = 0.7f;

	private void Start()
	{
		cubePlayer = GetComponent<CubePlayer>();
		// totalWeight stays at the starting sum, 23 with the defaults. Repeated turns shrink
		// turnLeft or turnRight inside it, and the freed range goes to going straight.
		totalWeight = turnRightWeight + turnLeftWeight + straightWeight;
		turnRight = turnRightWeight;
		turnLeft = turnLeftWeight;
		straight = straightWeight;
	}

	private void Update()
	{
		if (!cubePlayer)
		{
			return;
		}
		time += Time.deltaTime;
		// overTime starts at 0, so the first frame decides at once, and each branch then sets the
		// next interval.
		if (time >= overTime)
		{
			time = 0f;
			CubePlayer player = CubeMananger.Instance.player;
			if (player)
			{
				Vector2 toPlayer = player.pos - cubePlayer.pos;
				Vector2 toPlayerDir = toPlayer.normalized;
				float distance = toPlayer.magnitude;
				float facing = Vector2.Dot(toPlayerDir, cubePlayer.forward);
				if (distance <= killPlayerDistance && facing > killPlayerAngle)
				{
					// This is the 2D cross product of the heading and the direction to the player.
					// Its sign picks the rotation, and zero means the player is straight ahead.
					float side = cubePlayer.forward.x * toPlayerDir.y - cubePlayer.forward.y * toPlayerDir.x;
					if (side > 0f)
					{
						cubePlayer.action = CubePlayer.Action.ROTATE_CLOCKWISE;
					}
					else if (side < 0f)
					{
						cubePlayer.action = CubePlayer.Action.ROTATE_COUNTER_CLOCKWISE;
					}
					else
					{
						cubePlayer.action = CubePlayer.Action.ROTATE_NONE;
					}
					overTime = Random.Range(0.5f, 1f);
					return;
				}
			}
			// With the defaults, picks 0–9 turn left, 10–19 turn right and 20–22 go straight.
			// After one left turn, turnLeft is 9, so 0–8 is left, 9–18 is right (pick − 9 < 10)
			// and 19–22 is straight.
			int pick = Random.Range(0, totalWeight);
			if (pick < turnLeft)
			{
				turnLeft--;
				turnRight = turnRightWeight;
				cubePlayer.action = CubePlayer.Action.ROTATE_COUNTER_CLOCKWISE;
				overTime = Random.Range(0.2f, 0.4f);
			}
			else if (pick - turnLeft < turnRight)
			{
				turnLeft = turnLeftWeight;
				turnRight--;
				cubePlayer.action = CubePlayer.Action.ROTATE_CLOCKWISE;
				overTime = Random.Range(0.2f, 0.4f);
			}
			else
			{
				turnLeft = turnLeftWeight;
				turnRight = turnRightWeight;
				cubePlayer.action = CubePlayer.Action.ROTATE_NONE;
				overTime = Random.Range(0.1f, 0.2f);
			}
		}
	}
}
