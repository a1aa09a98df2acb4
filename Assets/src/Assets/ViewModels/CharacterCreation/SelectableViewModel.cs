/*
 * Base for list entries. Select passes the entry to the owner's callback, which sets IsSelected,
 * and subclasses may override Select to refuse selection.
 */
using System;

namespace Assets.ViewModels.CharacterCreation
{
	public class SelectableViewModel<T>
	{
		public bool IsSelected { get; set; }

		public T Data { get; protected set; }

		protected Action<SelectableViewModel<T>> OnSelectedAction;

		public SelectableViewModel(T data, Action<SelectableViewModel<T>> onSelectedAction)
		{
			Data = data;
			OnSelectedAction = onSelectedAction;
		}

		public virtual void UpdateData(T data)
		{
			Data = data;
		}

		public virtual void Select()
		{
			OnSelectedAction(this);
		}
	}
}
