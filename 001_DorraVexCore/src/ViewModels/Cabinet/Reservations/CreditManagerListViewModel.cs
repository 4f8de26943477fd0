/*
 * Shows a selectable list of credit managers for a flat and returns the chosen one to the caller.
 * Prepare stores the navigation arguments, and LoadSinglePageFeed turns them into a request. Each
 * loaded manager becomes a feed item, and the manager already named in the arguments starts out
 * selected. Closing through CloseAsync hands back the selected entity, or null when nothing is
 * selected.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Cabinet;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DorraVex.Core.ViewModels.Cabinet.Reservations
{
    public class CreditManagerListViewModel
        : SelectableFeedViewModel<SelectableFeedItemViewModel<CreditManagerEntity>>,
            IMvxViewModel<CreditManagerListArgs, CreditManagerEntity>
    {
        private readonly ICabinetManager _cabinetManager;

        private IMvxCommand _resetCommand;

        private CreditManagerListArgs _args;

        public override string Title => AppStrings.Managers;

        public IMvxCommand ResetCommand
        {
            get
            {
                return _resetCommand ?? (_resetCommand = new MvxCommand(() =>
                {
                    // Clears every selection without reloading, so a later close returns null.
                    ItemsCollection.ForEach(i => i.IsSelected = false);
                }));
            }
        }

        public CreditManagerListViewModel(ICabinetManager cabinetManager) : base(true, false)
        {
            _cabinetManager = cabinetManager;
        }

        protected override async Task<IEnumerable<SelectableFeedItemViewModel<CreditManagerEntity>>> LoadSinglePageFeed()
        {
            // Stays null when the manager list comes back null, so the method falls back to an
            // empty sequence below.
            SelectableFeedItemViewModel<CreditManagerEntity>[] creditManagerFeed = null;

            Loading = true;
            await Interceptors.ExceptionInterceptor.Intercept(async () =>
            {
                // Relies on Prepare having set _args before loading, since _args is dereferenced
                // here without a null check.
                var request = new CreditManagerListRequestDto(_args.FlatId, _args.Name, _args.Surname, _args.Phone)
                {
                    Birthday = _args.Birthday,
                    Patronymic = _args.Patronymic,
                    Sex = _args.Gender,
                };

                var managerList = await _cabinetManager.GetCreditManagerList(request);

                if (managerList == null)
                {
                    return;
                }

                creditManagerFeed = managerList
                    .Select(manager => new SelectableFeedItemViewModel<CreditManagerEntity>(
                        manager,
                        manager.FullName,
                        _args?.CreditManager?.ManagerId == manager.ManagerId))
                    .ToArray();
            });

            Loading = false;

            return creditManagerFeed ?? Enumerable.Empty<SelectableFeedItemViewModel<CreditManagerEntity>>();
        }

        public void Prepare(CreditManagerListArgs parameter)
        {
            _args = parameter;
        }

        protected override async Task CloseWithSelectedDataAsync()
        {
            // Takes the first selected item, and the caller receives null if none is selected.
            var creditManagerEntity = ItemsCollection
                .FirstOrDefault(vm => vm.IsSelected)?
                .Entity;

            await NavigationService.Close(this, creditManagerEntity);
        }

        /// <summary>
        /// Routes this close through the selection path, so the caller gets the selected result
        /// even when closing does not start from a selection.
        /// </summary>
        public override Task CloseAsync()
        {
            return CloseWithSelectedDataAsync();
        }
    }
}
