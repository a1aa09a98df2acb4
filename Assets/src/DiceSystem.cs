/*
 * Connects the game's dice signals to the dice generators. System rolls are computed immediately
 * from random numbers. Visual rolls show the dice table, start the player or enemy generator, and
 * keep the config, callback and tag data until that generator raises RollComplete. Once every
 * awaited side has finished, WaitForDiceToFinish waits DestroyDelay, reports enemy results and
 * then player results, clears the dice and restores the UI. Update forces both generators to
 * settle if dice are still rolling after the WaitFor deadline.
 */
using System;
using System.Collections;
using System.ComponentModel;
using NortaTec.Adventures;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Signals;
using UnityEngine;

public class DiceSystem : MonoBehaviour {
	/// <summary>
	/// Seconds a visual roll may run before Update forces the dice to settle.
	/// </summary>
	public float WaitFor = 6f;
	public float DestroyDelay = 0.5f;
	public DiceGeneratorBase Generator;
	public DiceGeneratorBase EnemyDiceGenerator;
	public GameObject DiceRoller;
	public GameObject Canvas;
	public GameObject BlockOverlay;
	public bool TestMode = false;

	public bool DiceRolling = false;
	public bool EnemyDiceRolling = false;

	/// <summary>
	/// Absolute Time.time deadline shared by player and enemy rolls; whichever handler ran last
	/// sets it.
	/// </summary>
	float m_maxTimeForDice;
	bool m_isWaitingForEnemyDice = false;
	/// <summary>
	/// When an enemy roll starts with waitForPlayerDice set, enemy completion defers to player
	/// completion, so results are processed once, after both are in.
	/// </summary>
	bool m_isWaitingForPlayerDice = false;

	RollConfiguration m_config;
	Action<RollResults> m_resultAction;
	/// <summary>
	/// Earlier batches that a reroll adds to; null for a fresh roll.
	/// </summary>
	RollResults m_priorResults;
	object m_tagData;

	RollConfiguration m_enemyConfig;
	Action<RollResults> m_enemyResultAction;
	object m_enemyTagData;

	void Start()
	{
		DiceSignals.VisualRoll.AddListener(VisualRollHandler);
		DiceSignals.EnemyVisualRoll.AddListener(EnemyVisualRollHandler);
		DiceSignals.SystemRoll.AddListener(SystemRollHandler);

		Generator.RollComplete.AddListener(OnRollComplete);
		EnemyDiceGenerator.RollComplete.AddListener(OnEnemyRollComplete);

		AdjustDiceRollFloorForAspectRatio();
	}

	void Update()
	{
		if (TestMode)
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (BlockOverlay != null)
				{
					BlockOverlay.SetActive(true);
				}
				DiceRoller.SetActive(true);
				Generator.Generate();
				DiceRolling = true;
			}
		}

		if (DiceRolling || EnemyDiceRolling)
		{
			// Forcing both generators makes their dice report values again so RollComplete can
			// still fire.
			if (Time.time > m_maxTimeForDice)
			{
				Generator.ForceDiceComplete();
				EnemyDiceGenerator.ForceDiceComplete();
				DiceRolling = false;
				EnemyDiceRolling = false;
			}
		}
	}

	void AdjustDiceRollFloorForAspectRatio()
	{
		float aspectRatio = (float)Screen.width / (float)Screen.height;

		float floorScale;
		// A 1920x1080 screen gives about 1.78, so the floor is scaled 1.496 wide; a 4:3 screen
		// gives about 1.33 and falls through to 1.1.
		if (aspectRatio > 1.7)
		{
			floorScale = 1.496f;
		}
		else if (aspectRatio > 1.64)
		{
			floorScale = 1.4f;
		}
		else if (aspectRatio > 1.5)
		{
			floorScale = 1.35f;
		}
		else
		{
			floorScale = 1.1f;
		}
		
		// Expects DiceRoller to have a child named Floor.
		Transform floorTransform = DiceRoller.transform.FindChild("Floor");
		
		floorTransform.localScale = new Vector3(floorScale, floorTransform.localScale.y, floorTransform.localScale.z);
	}

	void SystemRollHandler(RollConfiguration config, Action<RollResults> resultAction, object tagData)
	{
		SoundSignals.PlaySoundEffect.Dispatch("Play_dice_2_auto_roll");

		RollResults results = new RollResults
		{
			DieResults = new System.Collections.Generic.List<int>(config.NumberOfDie),
			TagData = tagData
		};

		// Non-Standard rolls with several dice repeat while the latest batch all matches, and every
		// batch stays in DieResults and TotalCount.
		do
		{
			PerformSystemDieRoll(config, results);
		} while (ShouldRollAgain(config, results));

		resultAction(results);
	}

	/// <summary>
	/// Compares only the last NumberOfDie results: with two dice and results [4,4,2,5] it compares
	/// 2 with 5 and returns false. It needs at least NumberOfDie results.
	/// </summary>
	bool ShouldRollAgain(RollConfiguration config, RollResults results)
	{
		if (config.RollType == RollType.Standard)
		{
			return false;
		}

		if (config.NumberOfDie == 1)
		{
			return false;
		}

		int index = results.DieResults.Count - config.NumberOfDie;
		int baseResult = results.DieResults[index++];

		while (index < results.DieResults.Count)
		{
			if (results.DieResults[index++] != baseResult)
			{
				return false;
			}
		}
		
		return true;
	}

	void PerformSystemDieRoll(RollConfiguration config, RollResults results)
	{
		for (int i = 0; i < config.NumberOfDie; ++i)
		{
			switch (config.DieType)
			{
				case DieType.D6:
					// The integer max is exclusive, so this yields 1 to 6.
					int result = UnityEngine.Random.Range(1, 7);
					results.DieResults.Add(result);
					results.TotalCount += result;
					break;
				default:
					throw new InvalidEnumArgumentException("Invalid DieType: " + config.DieType);
			}
		}
	}

	void VisualRollHandler(RollConfiguration config, Action<RollResults> resultAction, RollResults priorResults, object tagData)
	{
		if (Canvas != null)
		{
			Canvas.SetActive(false);
		}

		if (BlockOverlay != null)
		{
			BlockOverlay.SetActive(true);
		}
		DiceRoller.SetActive(true);
		// Returns at once; the generator spawns the dice over time in a coroutine.
		Generator.Generate(config.NumberOfDie);

		m_config = config;
		m_resultAction = resultAction;
		m_priorResults = priorResults;
		m_tagData = tagData;

		m_maxTimeForDice = Time.time + WaitFor;

		DiceRolling = true;
	}

	void EnemyVisualRollHandler(RollConfiguration config, Action<RollResults> resultAction, object tagData, bool waitForPlayerDice)
	{
		if (Canvas != null)
		{
			Canvas.SetActive(false);
		}

		if (BlockOverlay != null)
		{
			BlockOverlay.SetActive(true);
		}

		DiceRoller.SetActive(true);

		EnemyDiceGenerator.Generate(config.NumberOfDie);

		m_enemyConfig = config;
		m_enemyResultAction = resultAction;
		m_enemyTagData = tagData;

		EnemyDiceRolling = true;

		m_isWaitingForEnemyDice = true;
		m_isWaitingForPlayerDice = waitForPlayerDice;

		m_maxTimeForDice = Time.time + WaitFor;
	}

	void OnEnemyRollComplete()
	{
		EnemyDiceRolling = false;
		m_isWaitingForEnemyDice = false;

		if (!m_isWaitingForPlayerDice)
		{
			// The player side is either done or not awaited, so results can be gathered now.
			StartCoroutine(WaitForDiceToFinish());
		}
	}

	void OnRollComplete()
	{
		DiceRolling = false;
		m_isWaitingForPlayerDice = false;

		if (!m_isWaitingForEnemyDice)
		{
			StartCoroutine(WaitForDiceToFinish());
		}
	}

	IEnumerator WaitForDiceToFinish()
	{
		yield return new WaitForSeconds(DestroyDelay);

		// Enemy results are delivered before the player's.
		if (m_enemyConfig != null)
		{
			ProcessEnemyDice();
		}

		if (m_config != null)
		{
			int totalDice = Generator.CountDice();

			// A first batch wraps the generator's own DieResults list, while a reroll adds its
			// total and values onto the earlier results.
			if (m_priorResults == null)
			{
				m_priorResults = new RollResults
				{
					Configuration = m_config,
					TotalCount = totalDice,
					DieResults = Generator.DieResults,
					TagData = m_tagData
				};
			}
			else
			{
				m_priorResults.TotalCount += totalDice;
				m_priorResults.DieResults.AddRange(Generator.DieResults);
			}

			// Marks the results as partial when the combined list ends in a matching batch under a
			// non-Standard roll.
			m_priorResults.IsPartialResults = ShouldRollAgain(m_config, m_priorResults);

			m_resultAction(m_priorResults);

			m_config = null;
			m_resultAction = null;
			m_priorResults = null;
			m_tagData = null;
		}

		// The enemy generator was already cleared in ProcessEnemyDice.
		Generator.ClearAll();

		if (Canvas != null)
		{
			Canvas.SetActive(true);
		}

		if (BlockOverlay != null)
		{
			BlockOverlay.SetActive(false);
		}
		DiceRoller.SetActive(false);
	}

	void ProcessEnemyDice()
	{
		int totalDice = EnemyDiceGenerator.CountDice();

		RollResults enemyResults = new RollResults
		{
			Configuration = m_enemyConfig,
			TotalCount = totalDice,
			DieResults = EnemyDiceGenerator.DieResults,
			TagData = m_enemyTagData
		};
		
		// ClearAll gives the generator a new DieResults list, so enemyResults keeps the list
		// captured above.
		EnemyDiceGenerator.ClearAll();
		m_enemyResultAction(enemyResults);

		m_enemyConfig = null;
		m_enemyResultAction = null;
		m_enemyTagData = null;
	}
}
