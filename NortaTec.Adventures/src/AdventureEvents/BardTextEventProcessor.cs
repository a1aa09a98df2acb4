/*
 * Produces narrator text for an event. AdventureExpression.EvaluateStringReplace first evaluates
 * the expressions in the text. Then each <<key>> marker that has an entry in the event's
 * Replacements is swapped for a value picked at random from that key's list. The event is reset,
 * and a result carrying the text and the next event id is returned.
 */
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using System;

namespace NortaTec.Adventures.AdventureEvents
{
	public class BardTextEventProcessor : AdventureEventProcessor<BardTextEvent>
	{
		public override IAdventureEventResult Process(BardTextEvent adventureEvent, IAdventureContext context)
		{
			string resultText = AdventureExpression.EvaluateStringReplace(adventureEvent.Text, context);
			
			resultText = PerformReplacements(resultText, adventureEvent);
			
			adventureEvent.Reset();
			
			return new BardTextEventResult()
			{
				BardText = resultText,
				EventId = adventureEvent.Id,
				NextEventId = adventureEvent.NextEventId,
				NextRoomId = ""
			};
		}
		
		private string PerformReplacements(string text, BardTextEvent adventureEvent)
		{
			if(string.IsNullOrEmpty(text)) return text;
			
			bool done = false;
			int scanIndex = 0;
			
			while(!done)
			{
				int startIndex = text.IndexOf("<<", scanIndex);
				if(startIndex >= 0)
				{
					int endIndex = text.IndexOf(">>", startIndex);
					if(endIndex >= 0)
					{
						// For "A<<x>>B", startIndex is 1 and endIndex is 4, so the key is
						// Substring(3, 1), which is "x".
						string key = text.Substring(startIndex + 2, endIndex - startIndex - 2);
						System.Collections.Generic.List<string> replacementValues;
						if(adventureEvent.Replacements.TryGetValue(key, out replacementValues))
						{
							string selectedValue = replacementValues[Rnd.Next(replacementValues.Count)];
							text = text.Substring(0, startIndex) + selectedValue + text.Substring(endIndex + 2);
						}
						// Scanning resumes two characters past the marker's start, so a marker
						// with no matching key is left in the text and passed over.
						scanIndex = startIndex + 2;
					}
					else
					{
						// An unclosed << ends the scan and leaves the rest of the text unchanged.
						done = true;
					}
				}
				else
				{
					done = true;
				}
			}
			
			return text;
		}
		
		
		/// <summary>
		/// A single generator shared by every instance of this processor.
		/// </summary>
		private static System.Random Rnd = new System.Random();
	}
}
