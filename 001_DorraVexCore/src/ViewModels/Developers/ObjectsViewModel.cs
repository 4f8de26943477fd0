/*
 * Lets the user pick complexes for the developer filter and returns the picked set on close.
 * Initialize loads every complex for the current city into allComplexes, marks the ones in the
 * incoming selection, and shows that list. Typing into QueryString runs a debounced server
 * autocompletion whose results replace the shown list. Search results are new item instances, so
 * toggles are copied to the item with the same Id in allComplexes, and only allComplexes supplies
 * the result of Apply or of closing. The search path shares searchCTS, the stopwatch and
 * lastQueryTime across calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.LifeComplexes;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Developers
{
    /// <summary>
    /// A selectable row for one complex. It keeps the entity's Id, used for every match in this
    /// file and in DevelopersViewModel, and its Name as Title.
    /// </summary>
    public class ObjectItemViewModel : SelectableFeedItemViewModel
    {
        public int Id { get; private set; }
        public string Title { get; private set; }

        /// <summary>
        /// The item starts unselected, and both factory methods below set IsSelected through an
        /// object initializer right after construction.
        /// </summary>
        public ObjectItemViewModel(LifeComplexEntity entity) : base(entity.Name, false)
        {
            Id = entity.Id;
            Title = entity.Name;
        }
    }

    public class ObjectsViewModel : BasePageModel, IMvxViewModel<ObjectsNavigationArgs, IEnumerable<ObjectItemViewModel>>, ISearchViewModel
    {
        #region Fields
        private readonly ILifeComplexesManager lifeComplexesManager;

        /// <summary>
        /// Milliseconds. This is both the window in which a new keystroke cancels the pending
        /// search and the delay every search waits before calling the server.
        /// </summary>
        private const int SearchDelay = 512;

        /// <summary>
        /// Started in the constructor and never reset, so ElapsedMilliseconds gives a steadily
        /// increasing clock for measuring the gap between searches.
        /// </summary>
        private readonly Stopwatch stopwatch = new Stopwatch();
        private readonly ISearchObjectsManager searchObjectsManager;
        /// <summary>
        /// Shared by all searches started inside one debounce window, and replaced only when a new
        /// keystroke arrives within SearchDelay of the previous one.
        /// </summary>
        private CancellationTokenSource searchCTS = new CancellationTokenSource();
        private long lastQueryTime;

        private string _queryString;

        /// <summary>
        /// The full list for the city and the single source of selection state. It stays null until
        /// LoadData succeeds, hence the null checks everywhere it is read.
        /// </summary>
        private List<ObjectItemViewModel> allComplexes;

        /// <summary>
        /// Selection passed in by the caller. It is only read, to pre-mark items that have no entry
        /// in allComplexes yet.
        /// </summary>
        private IEnumerable<ObjectItemViewModel> selectedObjects;
        #endregion

        public ObjectsViewModel(
            ILifeComplexesManager lifeComplexesManager,
            ISearchObjectsManager searchObejctsManager)
        {
            this.lifeComplexesManager = lifeComplexesManager;
            searchObjectsManager = searchObejctsManager;

            stopwatch.Start();

            // Created up front so OnResetExecute and the search's ReplaceWith have a collection to
            // work on before LoadData finishes.
            Objects = new MvxObservableCollection<ObjectItemViewModel>();
        }

        #region Properties

        public override string Title => AppStrings.Object;

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        #region Commands
        private IMvxCommand<ObjectItemViewModel> selectionChangedCommand;
        public IMvxCommand<ObjectItemViewModel> SelectionChangedCommand => selectionChangedCommand ??=
            new MvxCommand<ObjectItemViewModel>(OnSelectionChangedExecute);

        private IMvxCommand applyCommand;
        public IMvxCommand ApplyCommand => applyCommand ??=
            new MvxAsyncCommand(OnApplyExecute);

        private IMvxCommand resetCommand;
        public IMvxCommand ResetCommand => resetCommand ??=
            new MvxCommand(OnResetExecute);

        private IMvxCommand searchCommand;
        public IMvxCommand SearchCommand => searchCommand ??=
            new MvxCommand(OnSearchExecute);

        private IMvxCommand cleanQueryCommand;
        public IMvxCommand CleanQueryCommand => cleanQueryCommand ??=
            new MvxCommand(OnCleanQueryExecute);

        #endregion

        #region Query
        public string QueryString
        {
            get => _queryString;
            set
            {
                // Every assignment, including one from the view's binding, starts a search, so
                // each keystroke goes through the debounce in OnSearchExecute.
                SetProperty(ref _queryString, value);
                OnSearchExecute();
            }
        }
        #endregion

        #region Collections
        private MvxObservableCollection<ObjectItemViewModel> objects;
        public MvxObservableCollection<ObjectItemViewModel> Objects
        {
            get => objects;
            set => SetProperty(ref objects, value);
        }
        #endregion
        #endregion

        #region Navigation functions
        public void Prepare(ObjectsNavigationArgs parameter)
        {
            selectedObjects = parameter.Objects;
        }
        #endregion

        #region Lifecycle functions
        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();
        }

        public override Task CloseAsync()
        {
            // Closing by back navigation returns the same set as Apply, so the caller sees the
            // current picks either way. The result is null if the list never loaded.
            return NavigationService.Close(this, allComplexes?.Where(obj => obj.IsSelected));
        }
        #endregion

        #region Commands implementation
        #region Complexes
        private void OnSelectionChangedExecute(ObjectItemViewModel item)
        {
            // Toggles the tapped instance. When it came from the full list, it is the same object
            // found in allComplexes, so the copy below changes nothing.
            item.IsSelected = !item.IsSelected;

            // A search result whose Id has no entry in allComplexes keeps its own toggle, but that
            // toggle is not part of the returned set.
            var complex = allComplexes?.FirstOrDefault(complex => complex.Id == item.Id);
            if (complex != null)
                complex.IsSelected = item.IsSelected;
        }

        private async Task OnApplyExecute()
        {
            await NavigationService.Close(this, allComplexes?.Where(obj => obj.IsSelected));
        }

        private void OnResetExecute()
        {
            foreach (var selectableObject in Objects)
                selectableObject.IsSelected = false;

            // Both lists are cleared because the shown items may be separate search instances that
            // would otherwise still show as selected.
            foreach (var selectableObject in allComplexes ?? new List<ObjectItemViewModel>())
                selectableObject.IsSelected = false;
        }
        #endregion

        #region Search
        private void OnSearchExecute()
        {
            // Runs on every QueryString change, so being offline brings up the alert on each
            // keystroke, before the empty-query check.
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");

                return;
            }

            // An empty query does not restore the full list; that is done by CleanQueryCommand.
            if (string.IsNullOrEmpty(QueryString))
                return;

            if (searchCTS != null)
            {
                // For example, keystrokes at 100 ms and 300 ms differ by 200, which is under 512,
                // so the first token is cancelled and its delay ends early; only the second search
                // reaches the server, around 812 ms. Keystrokes at 100 ms and 900 ms keep the same
                // source, and the first search has already passed its delay by then.
                if ((stopwatch.ElapsedMilliseconds - lastQueryTime) < SearchDelay)
                {
                    searchCTS.Cancel();
                    searchCTS.Dispose();

                    searchCTS = new CancellationTokenSource();
                }

                // Updated on every non-empty query whether or not a cancel happened, so the window
                // is always measured from the latest keystroke.
                lastQueryTime = stopwatch.ElapsedMilliseconds;
            }

            // The token also ends the delay, so a cancelled search never reaches the server.
            var token = searchCTS.Token;
            Task.Run(async () =>
            {
                await Task.Delay(SearchDelay, token);

                await ExceptionInterceptor.Intercept(async () =>
                {
                    // Lowercased once here so the staleness check after the await compares against
                    // the same form.
                    var query = QueryString.ToLower();

                    var cityId = AppSettings.CityObject?.Id ?? 1;
                    var complexes = await searchObjectsManager.GetAutocompletionWithTypeAsync(query, cityId, AutocompletionEntityType.Object);
                    // Drops the response if a newer keystroke cancelled this token or the text
                    // changed during the request, so a slow older reply cannot overwrite a newer
                    // result list.
                    if (token.IsCancellationRequested || query != QueryString?.ToLower())
                        return;

                    var searchItems = complexes.IsNullOrEmpty()
                        ? new List<ObjectItemViewModel>()
                        : complexes.Select(SetupItem).ToList();

                    // Replaces the contents of the existing collection rather than assigning a new
                    // one, unlike SetItems.
                    await MainThread.InvokeOnMainThreadAsync(() => Objects.ReplaceWith(searchItems));
                });
            }, searchCTS.Token);
        }

        private void OnCleanQueryExecute()
        {
            // Shows the full list again as a new collection. The items are the allComplexes
            // instances, so their current selection shows.
            SetItems(allComplexes ?? new List<ObjectItemViewModel>());
        }
        #endregion
        #endregion

        #region Supportive functions
        private ObjectItemViewModel SetupItem(AutocompletionEntity autocompletionEntity)
        {
            // Builds a LifeComplexEntity from the autocompletion hit so the ObjectItemViewModel
            // constructor can be reused. Only Id and Name are copied.
            var lifeComplex = new LifeComplexEntity
            {
                Id = autocompletionEntity.Id,
                Name = autocompletionEntity.Name
            };
            // Takes the current state from allComplexes, falling back to the selection on entry.
            var item = new ObjectItemViewModel(lifeComplex)
            {
                IsSelected = allComplexes?.FirstOrDefault(obj => obj.Id == autocompletionEntity.Id)?.IsSelected
                    ?? (selectedObjects != null && selectedObjects.Any(obj => obj.Id == autocompletionEntity.Id))
            };
            return item;
        }
        private async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }
                var cityId = AppSettings.CityObject?.Id ?? 1;
                var complexes = await lifeComplexesManager.GetLifeComplexesAsync(cityId, false);

                // Replaced on each successful load. A null or empty response gives an empty list,
                // so Apply then returns an empty set rather than null.
                allComplexes = complexes.IsNullOrEmpty()
                    ? new List<ObjectItemViewModel>()
                    : complexes.Select(SetupItemInit).ToList();

                SetItems(allComplexes);
            });

            Loading = false;
        }

        private ObjectItemViewModel SetupItemInit(LifeComplexEntity lifeComplex)
        {
            var item = new ObjectItemViewModel(lifeComplex)
            {
                IsSelected = selectedObjects != null && selectedObjects.Any(obj => obj.Id == lifeComplex.Id)
            };
            return item;
        }

        private void SetItems(IEnumerable<ObjectItemViewModel> items)
        {
            // The collection copies the items off the main thread, and only the property
            // assignment, which raises the change notification, is sent to the main thread.
            var objs = new MvxObservableCollection<ObjectItemViewModel>(items);
            InvokeOnMainThread(() => Objects = objs);
        }
        #endregion
    }
}
