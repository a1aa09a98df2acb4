/*
 * Base for view models that keep the navigation container given at construction, which only this
 * class can set. It offers empty NavigatedTo and NavigatedAway hooks for subclasses to override.
 */
using Assets.ViewModels.Interfaces;

namespace Assets.ViewModels.CharacterCreation
{
    public abstract class NavigatableViewModel : INavigatable
    {
        protected NavigatableViewModel(INavigationContainer navigation)
        {
            this.Parent = navigation;
        }

        public INavigationContainer Parent { get; private set; }

        public virtual void NavigatedTo()
        {
        }

        public virtual void NavigatedAway()
        {
        }
    }
}
