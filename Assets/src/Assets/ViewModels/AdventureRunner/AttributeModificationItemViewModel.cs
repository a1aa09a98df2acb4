/*
 * Holds one character attribute being adjusted during an upgrade, with increase and decrease
 * commands whose enabling and effect depend on two caller-supplied functions that receive a cost.
 * Cost is ten times Value and is recomputed after every change. MinValue is the floor above which
 * decreasing is enabled: Commit moves the floor up to the current value, and Reset returns Value
 * to it.
 */
using System;

using NortaTec.Adventures.Data.AdventureModels;

using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
    public class AttributeModificationItemViewModel : IDisposable
    {
        #region Construction

        public AttributeModificationItemViewModel(
            Character character,
            AdventureAttribute attribute,
            Func<float, bool> CanUpgradeAttributeFunc,
            Func<float, bool> CanUpgradeAttributePeekFunc)
        {
            m_character = character;

            Key = attribute.Key;
            Value = attribute.Value;
            MinValue = Value;
            // Example: an attribute of 12 costs 120 to raise, and after one increase Value is 13
            // and Cost is 130.
            Cost = Value * 10;

            CanUpgradeAttribute = CanUpgradeAttributeFunc;
            CanUpgradeAttributePeek = CanUpgradeAttributePeekFunc;

            IncreaseCommand = new Command("Increase", IncreaseAttribute, CanIncreaseAttribute);
            DecreaseCommand = new Command("Decrease", DecreaseAttribute, CanDecreaseAttribute);
        }

        #endregion Construction

        #region Fields

        private readonly Character m_character;

        #endregion Fields

        #region Properties

        public AdventureObject Item { get; private set; }

        public string Key { get; private set; }

        public float Value { get; private set; }

        public float MinValue { get; private set; }

        public float Cost { get; private set; }

        public Command IncreaseCommand { get; private set; }

        public Command DecreaseCommand { get; private set; }

        public Func<float, bool> CanUpgradeAttribute { get; private set; }

        public Func<float, bool> CanUpgradeAttributePeek { get; private set; }

        #endregion Properties

        #region Command Handlers

        /// <summary>
        /// The enabled check goes through the peek function, while executing the increase goes
        /// through CanUpgradeAttribute instead.
        /// </summary>
        public bool CanIncreaseAttribute()
        {
            return CanUpgradeAttributePeek(Cost);
        }

        public bool CanDecreaseAttribute()
        {
            // Decrease is enabled only above the floor set at construction or by the last Commit.
            return Value > MinValue;
        }

        private void IncreaseAttribute()
        {
            if (CanUpgradeAttribute(Cost))
            {
                Value += 1;
                Cost = Value * 10;
            }
        }

        private void DecreaseAttribute()
        {
            if (Value >= MinValue)
            {
                if (CanUpgradeAttribute( (10- Cost)))
                {
                    Value -= 1;
                    Cost = Value * 10;
                }
            }
        }

        public void Reset()
        {
            // Returns to the floor and recomputes Cost from it, e.g. back to 12 and 120.
            Value = MinValue;
            Cost = Value * 10;
        }

        public void Commit()
        {
            // After Commit, Reset and the decrease check use the new value as their floor.
            MinValue = Value;
        }

        #endregion Command Handlers

        public void Dispose()
        {
        }
    }
}
