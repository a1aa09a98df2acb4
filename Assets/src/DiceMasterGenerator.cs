/*
 * Spawns dice one at a time through a Spawner and collects each die's value when it reports
 * resting. Once every spawned die has a nonzero recorded value, those values are appended to
 * DieResults, summed into the total, and RollComplete fires. ClearAll must run between rolls
 * because it destroys the dice and resets the recorded values. ForceDiceComplete asks every die to
 * check its shown number again, so a stalled roll can still finish.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DiceMaster;
using UnityEngine;


public class DiceMasterGenerator : DiceGeneratorBase
{
	public Spawner spawner;
	public float yRangeMax = 1f;
	public float yRangeMin = 0.2f;
	public float diceScale = 1f;
	public float diceDelay = 0.02f;
	/// <summary>
	/// Dice spawned since the last ClearAll; its count is how many values must be recorded before a
	/// roll counts as complete.
	/// </summary>
	private List<Dice> m_spawnedDice = new List<Dice>();
	/// <summary>
	/// Latest value per die; a zero value removes the entry, so only dice that report a nonzero
	/// face count toward completion.
	/// </summary>
	private Dictionary<Dice, int> m_finishedDice = new Dictionary<Dice, int>();
	private int m_diceTotal = 0;
	private bool m_lastOffsetNegative = false;
	private float m_startingY;

	void Start()
	{
		spawner.onSpawnDice.AddListener(SpawnDiceListener);
		m_startingY = spawner.transform.position.y;
		DieResults = new List<int>();
	}

	public override void ClearAll()
	{
		foreach (Dice dice in m_spawnedDice)
		{
			dice.onResting.RemoveListener(OnDieRestingListener);
			Destroy(dice.gameObject);
		}
		m_spawnedDice.Clear();
		DieResults = new List<int>();
		m_finishedDice = new Dictionary<Dice, int>();
		m_diceTotal = 0;
	}

	public override int CountDice()
	{
		return m_diceTotal;
	}

	public override void Generate()
	{
		// The sign alternates on each call, starting negative: with an offset of 0.5 the first die
		// spawns at startingY - 0.5, and the next spawns above startingY by a fresh random offset.
		float yOffset = Random.Range(yRangeMin, yRangeMax);

		if (m_lastOffsetNegative)
		{
			m_lastOffsetNegative = false;
		}
		else
		{
			yOffset = -yOffset;
			m_lastOffsetNegative = true;
		}

		spawner.transform.position =
			new Vector3(
				spawner.transform.position.x,
				m_startingY + yOffset,
				spawner.transform.position.z);

		spawner.diceScale = diceScale;
		Dice newSpawnedDice = spawner.Trigger();
		m_spawnedDice.Add(newSpawnedDice);
		newSpawnedDice.onResting.AddListener(OnDieRestingListener);
	}

    public override void Generate(int numDice) { StartCoroutine(GenerateRoutine(numDice)); }
    public override void Generate(float numDice) { Generate((int)numDice); }

	/// <summary>
	/// Dice are spawned diceDelay seconds apart instead of all in one frame.
	/// </summary>
	public override IEnumerator GenerateRoutine(int numDice)
	{
		CountTotal = 0;
		for (int i = 0; i < numDice; i++)
		{
			Generate();
			yield return new WaitForSeconds(diceDelay);
		}
	}

	public override void ForceDiceComplete()
	{
		foreach (Dice spawnDice in m_spawnedDice)
		{
			spawnDice.ForceCheckShownNumber();
		}
	}

	private void OnDieRestingListener(Dice die)
	{
		if (!m_finishedDice.ContainsKey(die) && die.CurrentValue != 0)
		{
			m_finishedDice.Add(die, die.CurrentValue);
		}
		else if (die.CurrentValue == 0)
		{
			m_finishedDice.Remove(die);
		}
		else
		{
			// A die already counted reports again, e.g. when the timeout forces every die: only its
			// value is updated, as the counts are unchanged and their completion was reported.
			m_finishedDice[die] = die.CurrentValue;
			return;
		}
		// This runs when a die newly counted leaves the counts equal, and appends all current
		// values to DieResults.
		if (m_finishedDice.Count == m_spawnedDice.Count)
		{
			foreach (KeyValuePair<Dice, int> pair in m_finishedDice)
			{
				DieResults.Add(pair.Value);
			}
			m_diceTotal = m_finishedDice.Values.Sum();
			RollComplete.Invoke();
		}
	}

	private void SpawnDiceListener(Dice dice)
	{
	}
}
