/*
 * A single expandable FAQ entry holding a title, answer and id. Clicking toggles IsExpanded and
 * then calls whichever FAQViewModel callback matches the new state, passing itself so the owner
 * can react. Expand and Hide do the same, but only when the state actually changes, so repeated
 * calls never invoke a callback twice.
 */
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.MortgageSection.FAQ
{
	public class FAQItemViewModel : MvxViewModel, IExpandableListItem
	{
		bool isExpanded;
		ICommand _clickCommand;

		public FAQItemViewModel(string answer, string title, int id, 
			FAQViewModel.ShowSectionDetailsAsync showSectionDetailsCommand,
			FAQViewModel.HideSectionDetailsAsync hideSectionDetailsCommand)
		{
			Title = title;
			Answer = answer;
			Id = id;
			ShowSectionDetailsCommand = showSectionDetailsCommand;
			HideSectionDetailsCommand = hideSectionDetailsCommand;

		}
		public string Title { get; }
		public string Answer { get; }
		public int Id { get; }

		public bool IsExpanded {
			get => isExpanded;
			set => SetProperty(ref isExpanded, value);
		}

		public FAQViewModel.ShowSectionDetailsAsync ShowSectionDetailsCommand { get; }
		public FAQViewModel.HideSectionDetailsAsync HideSectionDetailsCommand { get; }

		/// <summary>
		/// Created on first read and then cached, so every binding shares one command instance.
		/// </summary>
		public ICommand ClickCommand => _clickCommand ?? (_clickCommand = new MvxCommand(OnClick));

		void OnClick()
		{
			// The flag is flipped before the callback runs, so the callback sees the item already
			// in its new state.
			IsExpanded = !IsExpanded;
			if (IsExpanded)
			{
				ShowSectionDetailsCommand(this);
			}
			else
			{
				HideSectionDetailsCommand(this);
			}
		}

		public void Expand()
		{
			if (!IsExpanded)
			{ 
				IsExpanded = true;
				ShowSectionDetailsCommand(this);
			}
		}

		public void Hide()
		{
			if (IsExpanded)
			{
				IsExpanded = false;
				HideSectionDetailsCommand(this);
			}
		}
	}
}
