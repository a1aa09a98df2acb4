/*
 * Describes a saving roll that needs player input. Its level sets a ToHit value, its roll
 * configuration defaults to two D6 with the ARO roll type, and success and failure each lead to
 * their own next event.
 */
using System;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureUtils;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public class SavingRollEvent : InputRequiredAdventureEvent {
		public static int MinimumNeeded	= 4;

		[IgnoreDataMember]
		public int ToHit {
			// Rises by five per level from 15, so Level 0 gives 15 and Level 2 gives 25; being
			// derived, it is kept out of serialized data.
			get { return 15 + (Level * 5); }
		}

		public int Level { get; set; }
		public string Attribute { get; set; }

		public string ResultTarget { get; set; }
		public string ResultAttribute { get; set; }

		public int SuccessEventId { get; set; }
		public int FailEventId { get; set; }

		[IgnoreDataMember]
		public static readonly RollConfiguration DefaultRollConfiguration = new RollConfiguration {
			NumberOfDie = 2,
			DieType = DieType.D6,
			RollType = RollType.ARO
		};

		public RollConfiguration RollConfiguration { get; set; }

		public RollResults RollResults {
			get;
			set;
		}
		public int ReRollAttempts { get; set; }


		public SavingRollEvent() {
			RollConfiguration = DefaultRollConfiguration;
		}

		/// <summary>
		/// RollResults and ReRollAttempts are not copied, so a clone starts without any roll state.
		/// </summary>
		public override AdventureEvent Clone() {
			var clone = new SavingRollEvent {
				Level				= Level,
				Attribute			= Attribute,
				ResultTarget		= ResultTarget,
				ResultAttribute		= ResultAttribute,
				SuccessEventId		= SuccessEventId,
				FailEventId			= FailEventId,
				RollConfiguration	= RollConfiguration
			};
			CloneTo(clone);
			return clone;
		}

		public override void Reset() {
			RollResults = null;
		}
	}
}
