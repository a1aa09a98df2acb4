/*
 * Instantiates dice prefabs as children of this object, each with a random position, scale,
 * material, rotation, spin and push. Results are read only when CountDice asks each child's
 * DiceFree for its face; this class never raises RollComplete itself. In TestMode, each left click
 * spawns one die.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DiceGenerator : DiceGeneratorBase
{
	public GameObject DicePrefab;
	public Material[] Materials;
	public Text CountText = null;
	public Vector3 MinPosition = new Vector3(-3f, 6f, 0f);
	public Vector3 MaxPosition = new Vector3(3f, 7f, 0f);
	public Vector3 MinTorque = new Vector3(3f, 7f, 0f);
	public Vector3 MaxTorque = new Vector3(3f, 7f, 0f);
	public float MinTorqueMultiplier = 800f;
	public float MaxTorqueMultiplier = 2000f;
	public float MinForceMultiplier = 25f;
	public float MaxForceMultiplier = 100f;
	public float ScaleMin = 0.8f;
	public float ScaleMax = 1.2f;
	public bool TestMode = true;

	void Start() { }

	void Update()
	{
		if (TestMode)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Generate();
			}
		}
	}

    public override void Generate(float numDice) { Generate((int)numDice); }
    public override void Generate(int numDice) { StartCoroutine(GenerateRoutine(numDice)); }

	public override IEnumerator GenerateRoutine(int numDice)
	{
		CountTotal = 0;
		// Yields after the first die and then after every fifth, so 12 dice spawn over four frames
		// as 1, 5, 5 and 1.
		for (int i = 0; i < numDice; ++i)
		{
			Generate();
			if (i % 5 == 0)
			{
				yield return null;
			}
		}
	}

	public override void Generate()
	{
		GameObject die = Instantiate(DicePrefab);
		// The world position set below overrides the local placement kept by SetParent.
		die.transform.SetParent(transform, false);
		Vector3 pos = new Vector3(
			Random.Range(MinPosition.x, MaxPosition.x),
			Random.Range(MinPosition.y, MaxPosition.y),
			Random.Range(MinPosition.z, MaxPosition.z));

		die.transform.position = pos;
		float scale = Random.Range(ScaleMin, ScaleMax);
		// Multiplies the prefab's own scale rather than replacing it.
		die.transform.localScale *= scale;
		die.GetComponent<MeshRenderer>().material = Materials[Random.Range(0, Materials.Length)];

		die.transform.rotation =
			Quaternion.Euler(Random.Range(0, 180),
			                 Random.Range(0, 180),
			                 Random.Range(0, 180));

		// Each axis of pos is scaled by a negated random factor; with the defaults x uses -3, y
		// uses -7 and z uses 0, so pos (1, 6.5, 0) becomes v (-3, -45.5, 0).
		Vector3 v = pos;

		v.x *= -Random.Range(MinTorque.x, MaxTorque.x);
		v.y *= -Random.Range(MinTorque.y, MaxTorque.y);
		v.z *= -Random.Range(MinTorque.z, MaxTorque.z);

		// For that example, Cross(v, pos) is (0, 0, 26), so the die spins about z with an impulse
		// of 26 times a factor between 800 and 2000.
		die.GetComponent<Rigidbody>().AddTorque(Vector3.Cross(v, pos) * Random.Range(MinTorqueMultiplier, MaxTorqueMultiplier), ForceMode.Impulse);

		Vector3 dir = v;
		// The normalized direction times the distance is simply v - pos, here (-4, -52, 0),
		// further scaled by a random factor and the die's mass.
		die.GetComponent<Rigidbody>().AddForce((dir - pos).normalized * Vector3.Distance(dir, pos) * Random.Range(MinForceMultiplier, MaxForceMultiplier) * die.GetComponent<Rigidbody>().mass);
	}

	public override int CountDice()
	{
		CountTotal = 0;
		DieResults = new System.Collections.Generic.List<int>();
		// Every child is counted, so each child needs a DiceFree component; Destroy is deferred,
		// so dice cleared earlier in the same frame are still counted.
		for (int i = 0; i < transform.childCount; ++i)
		{
			DiceFree die = transform.GetChild(i).GetComponent<DiceFree>();
			int diceCount = die.GetDiceCount();
			DieResults.Add(diceCount);
			CountTotal += diceCount;
		}

		if (CountText != null)
		{
			CountText.text = "" + CountTotal;
		}
		return CountTotal;
	}

	public override void ClearAll()
	{
		CountTotal = 0;
		DieResults = new System.Collections.Generic.List<int>();
		if (CountText != null)
		{
			CountText.text = "" + CountTotal;
		}
		// Destroy takes effect at the end of the frame, so childCount stays constant while this
		// loop runs.
		for (int i = 0; i < transform.childCount; ++i)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
	}
}
