using System;
using NortaTec.Core.Signals;

/// <summary>
/// Wraps a value and records the previous value, when it was last set and when it last changed. It
/// can also dispatch a signal when the value changes.
/// </summary>
public class TrackedValue<T>
{
    private Signal<T> m_changeSignal;

    public TrackedValue()
        : this(default(T))
    {
    }

    public TrackedValue(T initialValue)
    {
        CurrentValue = initialValue;
        LastValue = CurrentValue;

        LastUpdated = DateTime.Now;
        LastModified = LastUpdated;
    }

    public T LastValue { get; private set; }

    public T CurrentValue { get; private set; }

    public DateTime LastModified { get; private set; }

    public DateTime LastUpdated { get; private set; }

    public TrackedValue<T> SetChangeSignal(Signal<T> changeSignal)
    {
        m_changeSignal = changeSignal;

        return this;
    }

    /// <summary>
    /// Returns whether the value changed. LastUpdated moves on every call, but LastModified moves
    /// only on a change. For example, when holding 3, Update(3) returns false, while Update(5) sets
    /// LastValue to 3 and CurrentValue to 5 and dispatches 5.
    /// </summary>
    public bool Update(T newValue)
    {
        LastUpdated = DateTime.Now;
        // Test if the value changed
        if (Equals(CurrentValue, newValue))
        {
            return false;
        }

        LastValue = CurrentValue;
        CurrentValue = newValue;
        LastModified = LastUpdated;

        if (m_changeSignal != null)
        {
            m_changeSignal.Dispatch(CurrentValue);
        }

        return true;
    }
}
