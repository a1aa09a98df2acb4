/*
 * Result of a death check: whether the object is dead and why; Monster.DeadCheck sets only IsDead.
 */
using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
    // Header: {IsDead, DeathReason}
    public class DeathData
    {
        public Boolean IsDead { get; set; }
        public String DeathReason { get; set; }
    }
}
