/*
 * Reads a die's face from its orientation: whichever local axis, or its negation, points along
 * world forward with a dot product above 0.6 determines the value from 1 to 6, and the value is 0
 * if none does. Start also raises the rigidbody's solver iterations.
 */
using UnityEngine;

public class DiceFree : MonoBehaviour
{
	public int diceCount;
	public static DiceFree Instance;
	internal Vector3 initPos;

	void Start()
	{
		GetComponent<Rigidbody>().solverIterations = 250;
		Instance = this;
		initPos = transform.position;
	}

	private void OnEnable()
	{
		initPos = transform.position;
	}

	public int GetDiceCount()
	{
		diceCount = 0;
		regularDiceCount();

		return diceCount;
	}

	private void regularDiceCount()
	{
		// Later checks overwrite earlier ones, and a die tilted more than about 53 degrees from
		// every axis returns 0.
		const float Epsilon = 0.6f;
		if (Vector3.Dot(transform.forward, Vector3.forward) > Epsilon)
		{
			diceCount = 2;
		}

		if (Vector3.Dot((-transform.forward), Vector3.forward) > Epsilon)
		{
			diceCount = 5;
		}

		if (Vector3.Dot(transform.up, Vector3.forward) > Epsilon)
		{
			diceCount = 4;
		}

		if (Vector3.Dot((-transform.up), Vector3.forward) > Epsilon)
		{
			diceCount = 3;
		}

		if (Vector3.Dot(transform.right, Vector3.forward) > Epsilon)
		{
			diceCount = 1;
		}

		if (Vector3.Dot((-transform.right), Vector3.forward) > Epsilon)
		{
			diceCount = 6;
		}
	}
}
