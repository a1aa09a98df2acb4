namespace Assets.ViewModels.Interfaces
{
    /// <summary>
    /// A view model told when a navigation container shows it and when it leaves it.
    /// </summary>
    public interface INavigatable
    {
        INavigationContainer Parent { get; }

        void NavigatedTo();

        void NavigatedAway();
    }
}
