/*
 * Shows a building's technical description as name/value pairs. Prepare uses the pairs passed in
 * the navigation args when there are any, and otherwise marks that they must be fetched.
 * Initialize then calls LoadDataAsync, which fetches by building id only in that case. The manager
 * is resolved from the IoC container each time data is loaded.
 */
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;
using MvvmCross;
using DorraVex.Core.Data.Managers.SearchObjects;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.Resources;
using DorraVex.Core.Extensions;
using DorraVex.Core.Data.DTO.SearchResult;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
    public class TechnicalDescriptionViewModel : BasePageModel, IMvxViewModel<TechnicalDetailsArgs>
    {
        readonly ISearchObjectsManager _searchObjectsManager;

        int _buidingId;

        bool _needToLoad;

        public override string Title => AppStrings.TechnicalDescription;

        MvxObservableCollection<NameValuePair> items;
        public MvxObservableCollection<NameValuePair> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public void Prepare(TechnicalDetailsArgs parameter)
        {
            _buidingId = parameter.BuildingId;

            if (parameter.TechnicalDescription.IsNotNullNorEmpty())
            {
                Items = new MvxObservableCollection<NameValuePair>(parameter.TechnicalDescription);
                _needToLoad = false;
            }
            else
            {
                // Reached when the args carry a null or empty description; Items stays unset until
                // the fetch completes.
                _needToLoad = true;
            }
        }

        public override Task Initialize()
        {
            return LoadDataAsync();
        }

        public override async Task LoadDataAsync()
        {
            // When the data came with the navigation args, any later reload returns at once.
            if (!_needToLoad)
            {
                return;
            }

            Loading = true;
            try
            {
                var techDescDto = await Mvx.IoCProvider.Resolve<ISearchObjectsManager>()
                                                       .GetTechnicalDescription(_buidingId);

                // A response with a null Array leaves Items unchanged, so it may stay null. An
                // exception from the request still propagates to the caller.
                if (techDescDto.Array != null)
                {
                    Items = new MvxObservableCollection<NameValuePair>(techDescDto.Array);
                }
            }
            finally
            {
                // Reached even if the request throws, so Loading is always cleared.
                Loading = false;
            }
        }

    }
}
