/*
 * Runs the step where rolled values are placed on prime attributes. It builds a pool of selectable
 * values from the creation engine and one slot model per prime attribute. A value reaches a slot
 * either by selecting it and tapping the slot or by a drag that calls the transfer callback; any
 * value the slot held returns to the pool as a new unselected entry. A CurrentValue of 0 marks an
 * empty slot, and every change recomputes AllValuesAssigned, which together with the drag flag
 * gates auto-assign and continue. GoForward writes the slots into the engine's character before
 * asking the engine to complete the step.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Assets.Signals;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;

namespace Assets.ViewModels.CharacterCreation
{
    public class AssignPrimeAttributesViewModel : NavigatableViewModel
    {
        private readonly ICharacterCreationEngine m_creationEngine;
        /// <summary>
        /// Holds the one pool entry marked selected, or null. OnSelectedAction keeps the two in
        /// step, and every assignment resets it.
        /// </summary>
        private SelectableViewModel<int> m_currentlySelectedValue;


        public AssignPrimeAttributesViewModel(INavigationContainer navigation, ICharacterCreationEngine creationEngine): base(navigation)
        {
            // The handlers ignore the dragged object, so any drag reported on these signals
            // toggles IsPlacingAttribute.
            ViewSignals.DragStarted.AddWeakListener(DragStartedHandler);
            ViewSignals.DragEnded.AddWeakListener(DragEndedHandler);

            Title = "Assign each value to a specific attribute by dragging it. You can also tap Auto Assign below to assign all your attributes.";
            m_creationEngine = creationEngine;
            AvailableValues = new ObservableCollection<SelectableViewModel<int>>(
                    creationEngine.AvailableValues.Select(
                            t => new SelectableViewModel<int>(t, OnSelectedAction)));
            BuildAssignAttrributes();
        }


        public string Title { get; private set; }
        public string AttributeDescription { get; private set; }
        public ObservableCollection<SelectableViewModel<int>> AvailableValues { get; private set; }
        public List<AssignAttributeViewModel> AssignAttributes { get; private set; }
        public bool IsPlacingAttribute { get; private set; }

        /// <summary>
        /// While a drag is in progress both flags are false; otherwise exactly one is true,
        /// depending on AllValuesAssigned.
        /// </summary>
        public bool CanAutoAssign { get { return !IsPlacingAttribute && !AllValuesAssigned; } }
        public bool CanContinue  { get { return !IsPlacingAttribute && AllValuesAssigned; } }
        public bool AllValuesAssigned { get; private set; }

        private void DragStartedHandler(object draggedObject)
        {
            IsPlacingAttribute = true;
        }


        private void DragEndedHandler(object draggedObject)
        {
            IsPlacingAttribute = false;
        }


        private void OnSelectedAction(SelectableViewModel<int> selectableViewModel)
        {
            // Tapping the selected value deselects it. Tapping another value first clears every
            // selection, so at most one value is selected at a time.
            if (selectableViewModel.IsSelected) {
                selectableViewModel.IsSelected = false;
                m_currentlySelectedValue = null;
            }
            else {
                foreach (var availableValue in AvailableValues) {
                    availableValue.IsSelected = false;
                }
                selectableViewModel.IsSelected = true;
                m_currentlySelectedValue = selectableViewModel;
            }
        }


        private void BuildAssignAttrributes()
        {
            // The engine's required count only sets the initial capacity; the slots themselves
            // come one per prime attribute.
            AssignAttributes = new List<AssignAttributeViewModel>(m_creationEngine.NumberOfRequiredValues);
            foreach (var attribute in m_creationEngine.PrimeAttributes) {
                AssignAttributes.Add(new AssignAttributeViewModel(attribute,
                                                                  OnAssignToAction,
                                                                  OnTransferAssignedAttributeAction,
                                                                  OnHoverOver));
            }
            AllValuesAssigned = false;
        }


        
        /// <summary>
        /// Raised by a slot's IsHoveredOver setter only when the flag changes; leaving a slot
        /// blanks the description.
        /// </summary>
        private void OnHoverOver(bool isHovered, AdventureAttributeDefinition attribute)
        {
            if (isHovered) {
                AttributeDescription = attribute.FullDescription;
            }
            else {
                AttributeDescription = string.Empty;
            }
            
        }


        private void OnAssignToAction(AssignAttributeViewModel assignAttributeViewModel)
        {
            // With a value selected, the slot's old value (if any) goes back to the pool, and the
            // selected entry leaves the pool and takes the slot. For example, pool [12, 9] with 12
            // selected, dropped on a slot holding 7, becomes pool [9, 7] with the slot at 12.
            if (m_currentlySelectedValue != null) {
                SelectableViewModel<int> currentValueCopy = null;
                if (assignAttributeViewModel.CurrentValue != 0) {
                    // put it back in available values
                    currentValueCopy = new SelectableViewModel<int>(assignAttributeViewModel.CurrentValue,
                                                                    OnSelectedAction) {IsSelected = false};
                    AvailableValues.Add(currentValueCopy);
                }


                assignAttributeViewModel.CurrentValue = m_currentlySelectedValue.Data;
                AvailableValues.Remove(m_currentlySelectedValue);
                m_currentlySelectedValue.IsSelected = false;
                m_currentlySelectedValue = null;

                // Assignment is complete once no slot holds 0; the title changes only when that
                // point is reached.
                AllValuesAssigned = AssignAttributes.TrueForAll(t => t.CurrentValue != 0);
                if (AllValuesAssigned) {
                    Title = "When you're done assigning attributes, choose a Kindred.";
                }
            }
            else {
                // With nothing selected, tapping a filled slot empties it. When ShouldBeCleared
                // has been set by AssignToAndClear, the old value is dropped rather than returned
                // to the pool.
                if (assignAttributeViewModel.CurrentValue != 0) {
                    if (!assignAttributeViewModel.ShouldBeCleared) {
                        SelectableViewModel<int> currentValueCopy = null;
                        currentValueCopy = new SelectableViewModel<int>(assignAttributeViewModel.CurrentValue,
                                                                        OnSelectedAction) {IsSelected = false};
                        AvailableValues.Add(currentValueCopy);
                    }
                    assignAttributeViewModel.CurrentValue = 0;
                    m_currentlySelectedValue = null;
                    AllValuesAssigned = false;
                    Title =
                        "Assign each number to a specific attribute.";
                }
            }
        }


        /// <summary>
        /// Used for drops: the slot's old value returns to the pool, and newValue is written
        /// straight into the slot.
        /// </summary>
        public void OnTransferAssignedAttributeAction(AssignAttributeViewModel assignAttributeViewModel, int newValue)
        {
            SelectableViewModel<int> currentValueCopy = null;
            if (assignAttributeViewModel.CurrentValue != 0) {
                // put it back in available values
                currentValueCopy = new SelectableViewModel<int>(assignAttributeViewModel.CurrentValue,
                                                                OnSelectedAction) {IsSelected = false};
                AvailableValues.Add(currentValueCopy);
            }


            assignAttributeViewModel.CurrentValue = newValue;
            m_currentlySelectedValue = null;

            AllValuesAssigned = AssignAttributes.TrueForAll(t => t.CurrentValue != 0);
            if (AllValuesAssigned) {
                Title = "When you're done assigning attributes, choose a Kindred.";
            }
        }


        public void AutoAssign()
        {
            // The largest values are placed first, in the fixed attribute order below. For
            // example, with Strength and Luck empty and pool [9, 14, 11], Strength gets 14 and
            // Luck gets 11, leaving 9 in the pool.
            var orderedValues =
                    AvailableValues.OrderByDescending(t => t.Data).ToList();
            var i = 0;
            var attributes = new List<string>()
                             {
                                     "Strength",
                                     "Constitution",
                                     "Dexterity",
                                     "Luck",
                                     "Charisma",
                                     "Intelligence",
                             };
            foreach (var attrName in attributes) {
                var attr = AssignAttributes.Find(t => t.Name == attrName);
                // Slots that are already filled keep their values and take nothing from the
                // ordered list.
                if (attr.CurrentValue == 0) {
                    var value = orderedValues.ElementAt(i++);
                    attr.CurrentValue = value.Data;
                    AvailableValues.Remove(value);
                }
            }

            AllValuesAssigned = AssignAttributes.TrueForAll(t => t.CurrentValue != 0);
            if (AllValuesAssigned) {
                Title = "When you're done assigning attributes, choose a Kindred.";
            }
        }


        public void GoForward()
        {
            // Every slot value, including any 0, is written to the engine's character before the
            // step is checked.
            foreach (var assignedAttribute in AssignAttributes) {
                m_creationEngine.Character.SetAttribute(assignedAttribute.Attribute,
                                                        assignedAttribute.CurrentValue);
            }
            // Navigation to the race choice happens only if the engine accepts the step; otherwise
            // the screen stays.
            if (m_creationEngine.CompleteCurrentStep()) {
                Parent.GoForward(new ChooseRaceViewModel(Parent, m_creationEngine));
            }
        }


        public void GoBack()
        {
            // Likewise, the parent goes back only when the engine has moved to its previous step.
            if (m_creationEngine.GotoPreviousStep()) {
                Parent.GoBack();
            }
        }
    }


    /// <summary>
    /// One slot for a prime attribute. It holds the assigned value and forwards taps, drops and
    /// hover changes to the owning screen's callbacks.
    /// </summary>
    public class AssignAttributeViewModel
    {
        private bool m_isHoveredOver;
        private readonly System.Action<AssignAttributeViewModel> m_onAssignToAction;
        private readonly System.Action<AssignAttributeViewModel, int> m_onTransferAssignedAttributeAction;
        private readonly System.Action<bool, AdventureAttributeDefinition> m_onHoverAction;


        public AssignAttributeViewModel(AdventureAttributeDefinition attribute,
                                        System.Action<AssignAttributeViewModel> onAssignToAction,
                                        System.Action<AssignAttributeViewModel, int> onTransferAssignedAttributeAction, 
                                        System.Action<bool, AdventureAttributeDefinition> onHoverAction)
        {
            Attribute = attribute;
            m_onAssignToAction = onAssignToAction;
            m_onTransferAssignedAttributeAction = onTransferAssignedAttributeAction;
            m_onHoverAction = onHoverAction;
        }


        public AdventureAttributeDefinition Attribute { get; private set; }
        public string Key { get { return Attribute.Key; } }
        public string Name { get { return Attribute.Name; } }
        public int CurrentValue { get; set; }
        /// <summary>
        /// Read by the owning screen's tap handler, and set by AssignTo or AssignToAndClear just
        /// before they invoke that handler.
        /// </summary>
        public bool ShouldBeCleared { get; set; }
        public bool IsHoveredOver
        {
            get { return m_isHoveredOver; }
            set {
                // Firing only on a change stops repeated hover events from re-sending the same
                // state.
                if (m_isHoveredOver != value) {
                    m_isHoveredOver = value;
                    if (m_onHoverAction != null) {
                        m_onHoverAction.Invoke(m_isHoveredOver, Attribute);
                    }
                }
            }
        }


        public void AssignTo()
        {
            ShouldBeCleared = false;
            m_onAssignToAction.Invoke(this);
        }


        public void AssignToAndClear()
        {
            ShouldBeCleared = true;
            m_onAssignToAction.Invoke(this);
        }

        public void TransferAssignedAttribute(int newValue)
        {
            m_onTransferAssignedAttributeAction.Invoke(this, newValue);
        }
    }
}
