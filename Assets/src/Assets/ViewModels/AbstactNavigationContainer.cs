using System;
using System.Collections.Generic;
using Assets.ViewModels.Interfaces;

namespace Assets.ViewModels
{
	/// <summary>
	/// Abstract Navigation Class for controlling simple Navigation paradigms.
	/// </summary>
	public class AbstactNavigationContainer : INavigationContainer, INavigatable
	{
		/// <summary>
		/// Navigation history in a stack.
		/// </summary>
		protected readonly Stack<Object> NavigationStack = new Stack<Object>();

		/// <summary>
		/// Parent navigation container, used to reach the top root view model.
		/// </summary>
		public INavigationContainer Parent { get; protected set; }

		/// <summary>
		/// Sets or returns the current Details View.
		/// </summary>
		public Object DetailsView { get; protected set; }

		public virtual void GoBack()
		{
			DetailsView = NavigationStack.Count > 0 ? NavigationStack.Pop() : null;
		}

		public virtual void GoForward(Object viewModel)
		{
			var activeNavigatable = DetailsView as INavigatable;
			if (activeNavigatable != null)
			{
				activeNavigatable.NavigatedAway();
			}

			if (DetailsView != null) NavigationStack.Push(DetailsView);
			DetailsView = viewModel;

			activeNavigatable = DetailsView as INavigatable;
			if (activeNavigatable != null)
			{
				activeNavigatable.NavigatedTo();
			}
		}

		public virtual void NavigatedTo()
		{
			NavigationStack.Clear();
			DetailsView = null;
		}

		public virtual void NavigatedAway()
		{ }

	}
}
