/*
 * Modal picker that hands a MapAreaEntity back to its caller. Prepare sets the starting area,
 * SetMapAreaCommand replaces it, and DoneCommand closes with it as the result. Turning edit mode
 * off clears the area. CloseAsync, and a missing connection at start, close with null instead.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Maps
{
    public class SelectMapAreaViewModel : BasePageModel,
                                          IMvxViewModel<MapAreaEntity, MapAreaEntity>
    {
        private MapAreaEntity mapAreaEntity;
        private bool isEdit;

        public SelectMapAreaViewModel()
        {
            DoneCommand = new SafeAsyncCommand(DoneAsync);
            RightButtonClickCommand = new MvxCommand(RightButtonClick);
            SetMapAreaCommand = new MvxCommand<MapAreaEntity>(SetMapArea);
        }

        public ISafeAsyncCommand DoneCommand { get; }

        public IMvxCommand RightButtonClickCommand { get; }

        public IMvxCommand<MapAreaEntity> SetMapAreaCommand { get; }

        public override string Title => AppStrings.MapAreaString;

        public string DoneButtonTitle => AppStrings.ReadyString;

        public bool IsEdit
        {
            get => isEdit;
            set
            {
                isEdit = value;

                // Leaving edit mode discards the selected area, so Done after toggling off returns
                // null until a new area is set.
                if (!isEdit)
                {
                    mapAreaEntity = null;
                }

                RaisePropertyChanged(nameof(IsEdit));
            }
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public async override Task Initialize()
        {
            await base.Initialize();

            // Without a connection the screen closes through CloseAsync after the alert, so the
            // caller gets null.
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.CloseWithAlert(
                    AppStrings.NoInternetConnectionMessage,
                    CloseAsync);
            }
            else
            {
                await LoadDataCommand.ExecuteAsync();
            }
        }

        public override async Task CloseAsync()
        {
            // Overridden to close with a null result, so the caller receives no area.
            await NavigationService.Close<MapAreaEntity>(this, null);
        }

        public void Prepare(MapAreaEntity parameter)
        {
            mapAreaEntity = parameter;
        }

        private void SetMapArea(MapAreaEntity obj)
        {
            mapAreaEntity = obj;
        }

        private async Task DoneAsync()
        {
            // Returns whatever mapAreaEntity holds at that moment: the prepared area, the last one
            // set, or null after edit mode was turned off.
            await NavigationService.Close(this, mapAreaEntity);
        }

        private void RightButtonClick()
        {
            IsEdit = !IsEdit;
        }
    }
}
