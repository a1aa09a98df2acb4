/*
 * Describes a store bundle: its store id, display text, real and gem prices, the hearts and gems
 * it grants, and its BundleType.
 */
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class BundleItemModel
	{
		public string StoreItemId { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }

		public int RealCost { get; set; }
		public int GemCost { get; set; }
		public int HeartsIncluded { get; set; }
		public int GemsIncluded { get; set; }

		public BundleType BundleType { get; set; }
	}
}
