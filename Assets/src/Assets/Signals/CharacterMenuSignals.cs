/*
 * Static signals for character menu actions; Edit and Delete carry the Character concerned, and
 * any code may listen or dispatch.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;

namespace Assets.Signals
{
    public static class CharacterMenuSignals
    {
        public static Signal ViewAll =new Signal();
        public static Signal Create = new Signal();
        public static Signal<Character> Edit = new Signal<Character>();
        public static Signal<Character> Delete = new Signal<Character>();
    }
}
