/*
 * Enumerations shared by the adventure data model: attribute value kinds, how an adventure ended
 * or stands, event and combat phases, dice and roll setups, and how a modifier combines with a
 * value.
 */
namespace NortaTec.Adventures.Data.AdventureEnums {
	public enum AdventureAttributeValueType {
		Integer,
		Float,
		Flag
	}

	public enum AdventureCompletedReason {
		Abandoned,
		Died,
		Survived,
		Lost,
		Won
	}

	public enum AdventureEventState {
		NotStarted,
		Started,
		Complete
	}

	public enum BundleType {
		Invalid,
		Gems,
		Hearts,
		Vanity
	}

	public enum CombatState {
		NotStarted,
		InitializeRound,
		EnemyAttack,
		PlayerAttack,
		CompleteRound,
		Completed
	}

	public enum CompleteAdventureStatus {
		Died,
		Failed,
		Success,
		InProgress
	}

	public enum DieType {
		D6
	}

	public enum ModifierMode {
		Additive,
		Subtract,
		Multiply,
		Absolute,
		Reset,
		Division
	}

	public enum RollType {
		Standard,
		ARO
	}
}
