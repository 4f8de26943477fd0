/*
 * Turns one BookingEntity into display strings for a basket or booking row. The constructor
 * derives the rooms label, number, area, cost and location text from the entity; the other values
 * are plain copies. The Select command toggles IsSelected and, for parking and storage items only,
 * reports the change through an optional callback that BasketViewModel uses to gate sharing.
 * FlatClickCommand opens the details screen for this item's flat id.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.Common;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using DorraVex.Core.ViewModels.SearchResults.Complex;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public sealed class BookingItemViewModel : BasePageModel
    {

        private double _totalCost;
        /// <summary>
        /// Kept only to serve as Cost when the entity's total cost text is exactly "0".
        /// </summary>
        private string Status;
        private bool _isSelected;
        public int FlatId;
        public string BuildingTitle;
        public int? Bid { get; private set; }
        public string Name { get; private set; }
        public string Phone { get; private set; }
        public string CaseTitle { get; private set; }
        public string ObjectTitle { get; private set; }
        public string FlatCompletionType { get; private set; }
        public string StatusId { get; private set; }
        public string StatusColor { get; private set; }
        public string FlatNumRooms { get; private set; }
        public string FlatTotalCost { get; private set; }
        public string FlatAreaAll { get; private set; }
        public string ObjectBuildingFlat { get; private set; }
        public string DateCompletion { get; private set; }
        public bool CanDelete { get; private set; }
        public string Image { get; private set; }
        public string Cost { get; private set; }
        public string FlatNumber { get; private set; }
        public string Area { get; }
        public string FlatTypeArea { get; private set; }
        public PropertyType PropertyType { get; private set; }
        /// <summary>
        /// Empty when the parsed cost is zero, which also covers cost text that failed to parse.
        /// </summary>
        public string TotalCostTitle => _totalCost == 0 ? string.Empty : string.Format(AppStrings.TotalCostFormat, _totalCost.ToCostString(), Constants.RubleSymbol);

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public IMvxCommand FlatClickCommand => _flatClickCommand ?? (_flatClickCommand = new MvxAsyncCommand(OnFlatClickCommand));

        private IMvxCommand _flatClickCommand;

        public IMvxCommand Select => _select ?? (_select = new MvxCommand(OnSelect));

        private IMvxCommand _select;
        /// <summary>
        /// Counter callback from the basket; null when the row is created without one, as
        /// BookingViewModel does.
        /// </summary>
        private BasketViewModel.ParkingOrStorageSelected SelectedCommand;

        private async Task OnFlatClickCommand()
        {
            var args = new ComplexDetailsNavigationArgs(FlatId, ObjectTitle, DateCompletion, FlatNumRooms, true, PropertyType, BuildingType.New);

            await NavigateTo<ComplexDetailsViewModel, ComplexDetailsNavigationArgs>(args);
        }
        private void OnSelect()
        {
            IsSelected = !IsSelected;
            if (PropertyType != PropertyType.Flat && SelectedCommand.IsNotNull())
            {
                // The callback receives the inverse of the new state: true means a non-flat item
                // was just deselected, so the basket counter goes down.
                SelectedCommand.Invoke(!IsSelected);
            }
        }
        public BookingItemViewModel(BookingEntity entity, BasketViewModel.ParkingOrStorageSelected parkingOrStorageSelected = null)
        {
            // Parsed with the invariant culture, so "1500000.50" gives 1500000.5 whatever the
            // device locale; on failure TryParse leaves 0, which makes TotalCostTitle empty. This
            // must run before Cost is set below, because TotalCostTitle reads _totalCost.
            _ = Double.TryParse(entity.FlatTotalCost, System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out _totalCost);
            PropertyType = entity.PropertyType;
            FlatCompletionType = entity.FlatCompletionType;
            FlatId = entity.Id;

            if (PropertyType == PropertyType.Flat)
            {
                FlatNumRooms = entity.FlatStudio
               ? AppStrings.StudioString
               : string.Format(AppStrings.RoomsFullFormat, entity.FlatNumRooms);
            }

            // Property types other than Flat, Parking and Storage leave FlatNumRooms null, so
            // FlatTypeArea then begins with " / ".
            if (PropertyType == PropertyType.Parking)
            {
                FlatNumRooms = "Паркинг";
            }
            if (PropertyType == PropertyType.Storage)
            {
                FlatNumRooms = "Кладовая";
            }

            ObjectTitle = entity.ObjectTitle;
            // A U+200E left-to-right mark is placed right after the opening quote, before the
            // object title.
            ObjectBuildingFlat = "ЖК «\u200E" + entity.ObjectTitle + "» / " + entity.BuildingTitle;
            Status = entity.Status;
            StatusColor = entity.StatusColor;
            StatusId = entity.StatusId;
            // Compares the raw text, so only exactly "0" shows Status; "0.00" parses to zero and
            // gives an empty TotalCostTitle instead.
            Cost = (entity.FlatTotalCost == "0") ? Status : TotalCostTitle;
            FlatTypeArea = FlatNumRooms + " / " + entity.FlatAreaAll + " м2";
            if (PropertyType == PropertyType.Flat)
            {
                FlatNumber = AppStrings.ApartmentShort + " " + entity.Number;
            }
            else
            {
                FlatNumber = "№" + entity.Number;
            }

            // A missing or non-positive Bid makes the item non-deletable.
            CanDelete = entity.Bid.GetValueOrDefault() > 0;
            Image = entity.Image;
            DateCompletion = entity.DateCompletion;
            Area = entity.FlatAreaAll;
            BuildingTitle = entity.BuildingTitle;
            SelectedCommand = parkingOrStorageSelected;
        }
    }
}
