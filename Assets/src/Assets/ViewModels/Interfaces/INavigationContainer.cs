namespace Assets.ViewModels.Interfaces
{
    /// <summary>
    /// A view model holding a stack of child views: GoForward shows a new one, GoBack the previous one.
    /// </summary>
    public interface INavigationContainer
    {
        void GoBack();

        void GoForward(object viewModel);
    }
}
