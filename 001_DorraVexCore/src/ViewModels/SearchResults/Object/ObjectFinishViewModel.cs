/*
 * Loads and shows the ready-made finishes of one object. Prepare sets ObjectId. A caller then
 * invokes LoadContentIfNeeded, which checks connectivity, fetches the finishings, and fills
 * Description, HasFinishings and Items. The optional callback is told when loading starts and
 * ends. Selecting an item opens the photo viewer over every finish photo at that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Photos;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
	public class ObjectFinishViewModel : BasePageModel, IObjectPageViewModel, IMvxViewModel<int>
	{
		#region Delegates

		public delegate Task ItemSelectedAsync(int index);

		#endregion

		#region Fields

		/// <summary>
		/// Set only after a load that the interceptor reports as successful and that was not cut
		/// short offline, so failed or offline attempts run again on the next call.
		/// </summary>
		bool _loaded;

		readonly ISearchObjectsManager _searchObjectsManager;

		public int ObjectId;
		bool selected;
		bool hasFinishings;
		MvxObservableCollection<FinishItemViewModel> items;
		string description;

		#endregion

		#region Properties

		public override string Title => AppStrings.Finishing.ToUpper();

		public ObjectPageType Type => ObjectPageType.Finish;

		public bool Selected
		{
			get => selected;
			set => SetProperty(ref selected, value);
		}

		public bool HasFinishings
		{
			get => hasFinishings;
			set => SetProperty(ref hasFinishings, value);
		}

		public MvxObservableCollection<FinishItemViewModel> Items
		{
			get => items;
			set => SetProperty(ref items, value);
		}

		public string Description
		{
			get => description;
			set => SetProperty(ref description, value);
		}

		#endregion

		#region Constructor
		public ObjectFinishViewModel(ISearchObjectsManager searchObjectsManager)
		{
			_searchObjectsManager = searchObjectsManager;
		}

		#endregion

		#region Methods

		async Task ItemSelectedAsyncMethod(int index)
		{
			// An index of -1 means nothing is selected, so no navigation happens.
			if (index == -1) return;

			var photoUrls = Items.ToList().Select(photoItem => photoItem.ImageUrl).ToList();

			var vm = new PhotoDetailsNavigationArgs(index, false, false, null, null, null, PropertyType.Flat, photoUrls.ToArray());

			await NavigateTo<Photos.PhotoDetailsViewModel, PhotoDetailsNavigationArgs>(vm);
		}

		/// <summary>
		/// Being async void, this cannot be awaited, so the action callback is the caller's only
		/// signal of progress: it is invoked with true before the load and false after it.
		/// </summary>
		public async void LoadContentIfNeeded(ObjectEntity objectEntity, Action<bool> action = null)
		{
			if (_loaded)
			{
				return;
			}

			action?.Invoke(true);

			var offline = false;
			_loaded = await ExceptionInterceptor.Intercept(async () =>
			{
				// Offline the lambda returns normally, so the offline flag is what keeps _loaded
				// false.
				if (Connectivity.NetworkAccess.HasConnection() is false)
				{
					offline = true;
					await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
					return;
				}

				var finishings = await _searchObjectsManager.GetObjectFinishingsAsync(ObjectId);

				// With no finishings an alert is shown and Items, Description and HasFinishings
				// keep their previous values.
				if (finishings.IsNull())
				{
					await Dialog.AlertWithDelayAsync("У этого корпуса нет готовых отделок");

					return;
				}

				var viewModels = new List<FinishItemViewModel>();

				//--> Описание
				if (finishings?.Description.IsNotNull() == true)
				{
					Description = finishings?.Description;
				}

				if (finishings?.Finishings.IsNotNullNorEmpty() == true)
				{
					HasFinishings = true;
					viewModels.AddRange(finishings.Finishings.Select(item => new FinishItemViewModel(item.Title, item.Photo)));
				}
				else
				{
					// SetProperty does not notify when the value is unchanged, so the explicit
					// raise makes sure the view sees false even if it was already false.
					HasFinishings = false;

					await RaisePropertyChanged(nameof(HasFinishings));
				}

				//--> Update ui
				InvokeOnMainThread(() => Items = new MvxObservableCollection<FinishItemViewModel>(viewModels), true);
			}) && !offline;

			action?.Invoke(false);
		}

		public void Prepare(int parameter)
		{
			ObjectId = parameter;
		}

		#endregion
	}
}
