/*
 * Base for single-choice pickers over entities that can be marked as default. A subclass supplies
 * the entities through LoadIdNameDefaultableItems, and LoadDataAsync wraps each one in a
 * selectable row. Prepare passes in the previous choice and must run before loading. If that
 * choice is null, the default entity is preselected; otherwise the matching entity is. Closing
 * with a selection returns the chosen entity, while CloseAsync returns the previous one unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity.Abstract;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    public abstract class IdNameDefaultableSelectViewModel<IdNameDefault> : SelectableFeedViewModel<SelectableFeedItemViewModel<IdNameDefault>>, IMvxViewModel<IdNameDefault, IdNameDefault>
        where IdNameDefault : IdNameDefaultableEntity
    {
        protected ISearchObjectsManager _searchObjectsManager;
        /// <summary>
        /// A static field in a generic class exists once per constructed type, so each entity type
        /// is loaded once and later pickers reuse it. An empty result is loaded again next time.
        /// </summary>
        static List<IdNameDefault> _cach;

        private IdNameDefault _preveusSelectedKeysDate;
        /// <summary>
        /// Maps each row back to its entity for the lookups when preselecting and closing.
        /// </summary>
        private Dictionary<SelectableFeedItemViewModel, IdNameDefault> _keysDateEntityDictionary;

        protected abstract Task<List<IdNameDefault>> LoadIdNameDefaultableItems();

        public IdNameDefaultableSelectViewModel(ISearchObjectsManager searchObjectsManager)
        : base(isSingleItemSelectable: true)
        {
            _searchObjectsManager = searchObjectsManager;
            _keysDateEntityDictionary = new Dictionary<SelectableFeedItemViewModel, IdNameDefault>();
        }

        public override string Title => Resources.AppStrings.KeysDateString;

        /// <summary>
        /// Загружает данные
        /// </summary>
        public override async Task LoadDataAsync()
        {
            // Show Loader
            Loading = true;

            // Create select view models
            if (_cach.IsNullOrEmpty())
            {
                _cach = await LoadIdNameDefaultableItems();
            }

            // Rows are appended to ItemsCollection, and nothing is cleared first.
            foreach (var item in _cach)
            {
                var selectItem = new SelectableFeedItemViewModel<IdNameDefault>(item, item.Name);
                _keysDateEntityDictionary[selectItem] = item;
                ItemsCollection.Add(selectItem);
            }

            if (_preveusSelectedKeysDate is null)
            {
                var selectedByDefault = ItemsCollection.FirstOrDefault(i => i.Entity.IsDefault);
                if (selectedByDefault != null) selectedByDefault.IsSelected = true;
            }
            else
            {
                // Matching uses the entity's Equals. First throws if no cached entity equals the
                // one passed to Prepare.
                var selected = ItemsCollection
                                .First(i => _keysDateEntityDictionary[i].Equals(_preveusSelectedKeysDate));
                selected.IsSelected = true;
            }

            // Hide Loader
            Loading = false;
        }

        public void Prepare(IdNameDefault parameter)
        {
            _preveusSelectedKeysDate = parameter;
        }

        protected override async Task CloseWithSelectedDataAsync()
        {
            // Get selected object
            var selectedViewModel = ItemsCollection.Where(vm => vm.IsSelected).First();
            await NavigationService.Close<IdNameDefault>(this, _keysDateEntityDictionary[selectedViewModel]);
        }

        public override async Task CloseAsync()
        {
            // Cancelling returns the value given to Prepare, which is null if Prepare received
            // null.
            await NavigationService.Close<IdNameDefault>(this, _preveusSelectedKeysDate);
        }
    }
}
