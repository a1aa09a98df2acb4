/*
 * Common surface that DiceSystem drives for both player and enemy dice: spawn dice, read the total
 * and per-die values, clear the table, and raise RollComplete when results are ready. The base
 * methods do nothing, and CountDice returns zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DiceGeneratorBase : MonoBehaviour
{
	public UnityEvent RollComplete = new UnityEvent();
	public int CountTotal { get; set; }
	public List<int> DieResults { get; set; }

	public virtual void ClearAll()                      { }
    public virtual int CountDice()                      { return 0; }
    public virtual void Generate()                      { }
    public virtual void Generate(int numDice)           { }
    public virtual void Generate(float numDice)         { }
    public virtual IEnumerator GenerateRoutine(int numDice) { yield break; }
    public virtual void ForceDiceComplete()             { }
}
