/*
 * Collects items in two lists, acquired and not acquired, and keeps a running loot total for each.
 * Each Add call appends the item to its list and adds the item's GPV attribute times its QTY
 * attribute to the matching total.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class AcquireItemsResult
    {
        private readonly List<AdventureObject> m_acquiredItems = new List<AdventureObject>();
        private readonly List<AdventureObject> m_notAcquiredItems = new List<AdventureObject>();

        /// <summary>
        /// Returns the backing list itself, so readers see items added after they obtained it.
        /// </summary>
        public IEnumerable<AdventureObject> AcquiredItems { get { return m_acquiredItems; } }
        public IEnumerable<AdventureObject> NotAcquiredItems { get { return m_notAcquiredItems; } }

        public float AcquiredLootValue { get; private set; }
        public float NotAcquiredLootValue { get; private set; }

        public void AddAcquiredItem(AdventureObject item)
        {
            m_acquiredItems.Add(item);
            // QTY is cast to int before multiplying, so a fractional quantity is truncated: GPV
            // 2.5 with QTY 3.7 adds 2.5 * 3 = 7.5.
            AcquiredLootValue += (item.GetAttributeValueOrZero("GPV") * (int) item.GetAttributeValueOrZero("QTY"));
        }

        public void AddNotAcquiredItem(AdventureObject item)
        {
            m_notAcquiredItems.Add(item);
            NotAcquiredLootValue += (item.GetAttributeValueOrZero("GPV") * (int) item.GetAttributeValueOrZero("QTY"));
        }
    }
}
