/*
 * Loads the finishing details ordered for one flat and shows them as two lists, a list of finishes
 * and a list of descriptions; tapping a finish opens a photo page. Prepare copies the flat,
 * building and object ids from the navigation args, so it has to run before Initialize. Initialize
 * runs the base LoadDataCommand. LoadDataAsync, overridden here, fetches by flat id and refills
 * both collections in place. OpenFinish later reads the building and object ids together with the
 * current FinishItems.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.NavigationArgs.Object;
using DorraVex.Core.ViewModels.SearchResults.Object;
using System.Linq;
using System.Threading.Tasks;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class FinishAdditionalOrderViewModel : BasePageModel<FinishAdditionalOrderNavArgs>
    {
        private readonly ISearchObjectsManager _searchObjectsManager;

        /// <summary>
        /// Set only in Prepare. _flatId keys the data request; _buildingId and _objectId are read
        /// only when a finish is opened.
        /// </summary>
        private int _flatId;
        private string _buildingId;
        private int _objectId;

        private string _text;
        private MvxObservableCollection<FinishDescriptionItemViewModel> _finishDescriptionsItems;
        private MvxObservableCollection<FinishItemViewModel> _finishItems;

        public override string Title => AppStrings.FinishAdditionalOrderString;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public MvxObservableCollection<FinishDescriptionItemViewModel> FinishDescriptionsItems
        {
            get => _finishDescriptionsItems;
            set => SetProperty(ref _finishDescriptionsItems, value);
        }

        public MvxObservableCollection<FinishItemViewModel> FinishItems
        {
            get => _finishItems;
            set => SetProperty(ref _finishItems, value);
        }

        public FinishAdditionalOrderViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;

            // Both collections are created once here and later refilled with ReplaceWith, so
            // bindings keep pointing at the same instances.
            FinishItems = new MvxObservableCollection<FinishItemViewModel>();
            FinishDescriptionsItems = new MvxObservableCollection<FinishDescriptionItemViewModel>();
        }

        IMvxCommand<FinishItemViewModel> _openFinishCommand;

        public IMvxCommand<FinishItemViewModel> OpenFinishCommand => _openFinishCommand ??
                    (_openFinishCommand = new MvxAsyncCommand<FinishItemViewModel>(OpenFinish));

        Task OpenFinish(FinishItemViewModel item)
        {
            // _buildingId is kept as a string. If it does not parse, TryParse leaves buildId at 0
            // and the navigation still goes ahead with BuildingId 0.
            int.TryParse(_buildingId, out var buildId);
            return NavigateTo<ObjectPhotosViewModel, ObjectPhotosNavArgs>(new ObjectPhotosNavArgs
            {
                Title = item.PhotoTitle,
                Subtitle = AppStrings.FinishString,
                Id = _objectId,
                BuildingId = buildId,
                FinishingsList = FinishItems.ToList(),
                IsProgress = false
            });
        }

        public override void Prepare(FinishAdditionalOrderNavArgs parameter)
        {
            _flatId = parameter.FlatId;
            _buildingId = parameter.BuildingId;
            _objectId = parameter.ObjectId;
        }

        public override Task Initialize()
        {
            return LoadDataCommand.ExecuteAsync();
        }
        public override async Task LoadDataAsync()
        {
            Loading = true;

            var entityDetails = await _searchObjectsManager.GetFinishAdditionalOrderAsync(_flatId);

            // Alerts only when the result is null or both lists are empty. If just one list is
            // empty, the code carries on and that collection is emptied.
            if (entityDetails.IsNull() ||
                (!entityDetails.Descriptions.Any() && !entityDetails.Finishings.Any()))
            {
                Dialog.Alert("Нет данных.");
                Loading = false;
                return;
            }

            // Finishes are grouped by Title, one item per distinct title, using the first entry's
            // photo. For example, entries titled A, A, B give two items, and A shows the photo of
            // the first A.
            var finishings = entityDetails.Finishings
                .GroupBy(item => item.Title)
                .Select(gr => new FinishItemViewModel(gr.Key, gr.First().Photo));

            // Every description starts expanded.
            var descriptions = entityDetails.Descriptions.Select(d => new FinishDescriptionItemViewModel(d.Title, d.Description) { IsExpand = true });

            FinishItems.ReplaceWith(finishings);
            FinishDescriptionsItems.ReplaceWith(descriptions);

            Loading = false;
        }
    }
}
