/*
 * Signals of the PlayFab session: login finished, inventory reloaded.
 */
using NortaTec.Core.Signals;

public static class PlayFabSignals
{
    public static Signal LoginComplete = new Signal();
    public static Signal InventoryUpdated = new Signal();
}
