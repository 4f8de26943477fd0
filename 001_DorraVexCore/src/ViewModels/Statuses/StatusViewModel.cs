/*
 * Lets the user choose apartment statuses for a filter and returns the chosen items to the caller.
 * Prepare records the incoming selection and _pereustupkaId. LoadSinglePageFeed fetches the
 * statuses and decides which are checked: earlier choices, or everything except Bron when the
 * incoming list was empty. Ids "2" and "3" override both of those. The reset command toggles
 * between an almost-full and an empty selection. Both close commands refuse to close while nothing
 * is checked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.Statuses;
using DorraVex.Core.Commands;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace DorraVex.Core.ViewModels.Statuses
{
    public class StatusViewModel : SelectableFeedViewModel<StatusItemViewModel>, IMvxViewModel<StatusNavigationArgs, List<StatusItemViewModel>>
    {
        private readonly IStatusesManager _statusesManager;
        private bool _emptyParameter;
        private string _pereustupkaId;
        private string _resetButtonTitle;

        public ISafeAsyncCommand CloseWithSelectedDataCommand { get; }

        public ISafeAsyncCommand ButtonClickCommand { get; }

        public override string ShowResultsButtonTitle => "Применить";

        public StatusViewModel(IStatusesManager statusesManager) : base(false)
        {
            ResetCommand = new MvxCommand(Reset);
            _statusesManager = statusesManager;
            CloseWithSelectedDataCommand = new SafeAsyncCommand(CloseWithSelectedDataAsync);
            ButtonClickCommand = new SafeAsyncCommand(ButtonClick);
            ResetButtonTitle = AppStrings.Reset;
        }

        public override string Title => AppStrings.Statuses;

        public string ResetButtonTitle
        {
            get => _resetButtonTitle;
            set => SetProperty(ref _resetButtonTitle, value);
        }

        public ICommand ResetCommand { get; }

        protected override async Task<IEnumerable<StatusItemViewModel>> LoadSinglePageFeed()
        {
            // When the incoming list was empty, _emptyParameter makes every status start checked.
            // Bron is then unchecked just below.
            var statuses = (await _statusesManager.GetStatusesListAsync()).Select(status => new StatusItemViewModel(
                    status.Entity,
                    SelectedItems.Any(vm => vm.Entity == status.Entity) || _emptyParameter,
                    status.DotColorString,
                    status.Text
                )
                ).ToList();

			if (_emptyParameter)
            {
				if (statuses.Any(e => e.Entity == StatusType.Bron))
                {
					statuses.FirstOrDefault(e => e.Entity == StatusType.Bron).IsSelected = false;
				}
			}

			// Any other id, null included, matches no case and keeps the selection computed above.
			switch(_pereustupkaId)
            {
				// Id "2" checks every status except UstupkaInvestora and Bron, whatever was chosen
				// before.
				case "2":
					{
						statuses.ForEach(vm =>
						{
							if (vm.Entity != StatusType.UstupkaInvestora && vm.Entity != StatusType.Bron)
							{
								vm.IsSelected = true;
							}
							else
							{
								vm.IsSelected = false;
							}
						});
					}
					break;
				// Id "3" leaves UstupkaInvestora as the only checked status.
				case "3":
					statuses.ForEach(vm =>
					{
						if (vm.Entity != StatusType.UstupkaInvestora)
						{
							vm.IsSelected = false;
						}
						else
						{
							vm.IsSelected = true;
						}
					});
					break;
			}

			OriginalSource = statuses;
			return statuses;
        }

        private void Reset()
        {
            // The count decides the direction of the toggle. With fewer than seven checked, every
            // item except Bron is checked and the title becomes Reset. With seven or more, all
            // items are cleared and the title becomes TurnOn. For example, with four checked, one
            // press checks all but Bron.
            if (ItemsCollection.Count(item => item.IsSelected) < 7)
            {
				ResetButtonTitle = AppStrings.Reset;

                foreach (var item in ItemsCollection)
                {
                    if (item.Entity != StatusType.Bron)
                    {
                        item.IsSelected = true;
                    }
                    else
					{
						item.IsSelected = false;
					}
                }
            }
            else
			{
				ResetButtonTitle = AppStrings.TurnOn;

				foreach (var item in ItemsCollection)
				{
					item.IsSelected = false;
				}
			}
		}

        private Task ButtonClick()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_selectflatstatus_btn_Apply");
            return CloseAndReturn();
        }

		private Task CloseWithSelectedDataAsync()
		{
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_selectflatstatus_btn_Return");
            return CloseAndReturn();
		}

        /// <summary>
        /// Both close commands end here after reporting their own analytics event. An empty
        /// selection only triggers an alert, so this path never closes with an empty list.
        /// </summary>
        private async Task CloseAndReturn()
        {
            var selectedItems = ItemsCollection.Where(vm => vm.IsSelected).ToList();
			if (selectedItems.Count == 0)
			{
                await Dialog.AlertAsync("Должен быть выбран хотя бы один статус", null, "ОК");
			}
            else
			{
				await NavigationService.Close(this, selectedItems);
			}
		}

        public void Prepare(StatusNavigationArgs parameter)
        {
            Prepare(parameter.SelectedStatuses);
            _pereustupkaId = parameter.PereustupkaId;
        }

        /// <summary>
        /// This override lets an empty incoming selection be told apart from a non-empty one. It
        /// must run before LoadSinglePageFeed reads _emptyParameter.
        /// </summary>
        public override void Prepare(List<StatusItemViewModel> parameter)
        {
            _emptyParameter = parameter.Count == 0;
            SelectedItems = parameter;
        }
    }
}
