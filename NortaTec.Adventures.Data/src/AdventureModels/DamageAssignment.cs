/*
 * Collects damage per damage type for one target. DamageTypes supplies the integer keys.
 * TotalDamage stays stale until CalculateTotalDamage runs.
 */
using System.Collections.Generic;
using System.Linq;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class DamageAssignment
	{
		public AdventureObject Target { get; set; }
		public int TotalDamage { get; private set; }
		public bool IsDead { get; set; }
		public Dictionary<int, int> DamageByType { get; private set; }

		public DamageAssignment()
		{
			DamageByType = new Dictionary<int, int>();
		}

		public void ApplyDamage(int damageType, int amount)
		{
			// Assigns rather than adds, so ApplyDamage(1, 5) followed by ApplyDamage(1, 3) leaves
			// 3 for that type.
			DamageByType[damageType] = amount;
		}

		public int GetDamageOfType(int damageType)
		{
			int damageAmount = 0;
			// A type never applied reads as 0.
			DamageByType.TryGetValue(damageType, out damageAmount);
			return damageAmount;
		}

		public void CalculateTotalDamage()
		{
			TotalDamage = DamageByType.Values.Sum();
		}
	}

	public static class DamageTypes
	{
		public static readonly int Physical = 1;
		public static readonly int Armor = 2;
		public static readonly int Spite = 3;
	}
}
