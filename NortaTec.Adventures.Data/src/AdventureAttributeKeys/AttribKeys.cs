/*
 * Defines the short string keys under which character and item attributes are stored. They cover
 * ability scores, dice and adds, level and point totals, wealth and item values, equipment and
 * wear slots, and inventory sizing.
 */
namespace NortaTec.Adventures.Data.AdventureAttributeKeys
{
	/// <summary>
	/// Attribute keys the character rules read; the data's attribute definitions use the same keys.
	/// </summary>
	public static class AttribKeys
	{
		/// <summary>
		/// Rule code compares these exact strings against the data, so changing a value changes
		/// which attribute the code reads.
		/// </summary>
		public const string STRENGTH = "STR";
		public const string CONSTITUTION = "CON";
		public const string ADDS = "ADDS";
		public const string DICE = "DICE";
		public const string HITS = "HITS";
		public const string LEVEL = "LVL";
		public const string LEVEL_POINTS = "LVLPTS";
		public const string ADVENTURE_POINTS = "AP";
		public const string WEALTH = "GOLD";
		/// <summary>
		/// UnAcquireItemsEventProcessor writes the literal "QTY" instead of this constant, so the
		/// two spellings must stay equal.
		/// </summary>
		public const string QUANTITY = "QTY";
		public const string GP_VALUE = "GPV";
		public const string COIN = "COIN";
		public const string TREASURE = "TREAS";
		public const string WEAPON = "WEPN";
		public const string EQUIPPABLE = "EQUIP";
		public const string EQUIPPED = "EQUIPD";
		public const string STACK_SIZE = "STACKSIZE";
		public const string INVENTORY_BASE_SIZE = "INVBASESIZE";
		/// <summary>
		/// Each inventory size has its own key: base, maximum, current and slots are stored and
		/// read as separate values.
		/// </summary>
		public const string INVENTORY_MAX_SIZE = "INVMAXSIZE";
		public const string INVENTORY_CURRENT_SIZE = "INVCURRSIZE";
		public const string INVENTORY_SLOTS = "INVSLOTS";
		public const string TWO_HANDED = "TWOHAND";
		public const string ONLY_ONE_HAND = "ONEHAND";
		public const string IS_COMPLETE_SET = "FULLSET";
		public const string WEAR_ON_HEAD = "HEAD";
		public const string WEAR_ON_TORSO = "TORSO";
		public const string WEAR_ON_LEGS = "LEGS";
		public const string WEAR_ON_FEET = "FEET";
		public const string WEAR_ON_HANDS = "HANDS";
		public const string BACKPACK = "BACKPACK";
		public const string ACCESSORY = "ACCESSORY";
	}
}
