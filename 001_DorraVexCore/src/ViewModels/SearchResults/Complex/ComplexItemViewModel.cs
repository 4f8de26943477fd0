/*
 * Describes one layout or flat card in a complex search feed. It can be built from a recent-flat
 * record, from a layout group with its flats, or from a single layout flat. Every path fills
 * EntranceFloorGroupEntity, EntranceLayoutGroupEntity and the life-block entity, and the display
 * properties read them. Layout-group construction also turns the group's flats into
 * ComplexItemFlatViewModel items and groups them by floor into FloorGroups. The isRecent flag,
 * building type and property type choose how the titles and flat number are worded. They also set
 * the arguments that ShowDetailsCommand passes when it navigates to the details page.
 */
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Recents;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Resources;
using DorraVex.Core.Extensions;
using DorraVex.Core.Commands;
using System;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using DorraVex.Core.Common;
using System.Threading.Tasks;
using DorraVex.Core.ViewModels.Abstractions;
using System.Windows.Input;
using MvvmCross.Commands;
using System.Linq;
using MvvmCross.ViewModels;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class ComplexItemViewModel : FeedItemViewModel
    {
        private readonly LifeBlockEntity lifeBlockEntity;
        private readonly RecentFlatEntity recentFlatEntity;
        /// <summary>
        /// Only the recent-flat constructor sets this flag. It switches FlatsAndCostTitle and
        /// RoomTypeAndAreaTitle to their recent-record wording.
        /// </summary>
        private bool isRecent;
        /// <summary>
        /// Only the single-flat constructor sets this field. The other constructors leave the enum
        /// default. The value affects FlatNumber and the property type sent to the details page.
        /// </summary>
        private PropertyType PropertyType;

        /// <summary>
        /// The layout-group constructor with a building type and the single-flat constructor set
        /// this field. Otherwise it stays at the enum default, which changes FlatNumber and the
        /// navigation arguments.
        /// </summary>
        private BuildingType _buildingType;

        public ComplexItemViewModel()
        {
            // Every other constructor chains here so that FloorGroups is never null, even when no
            // flats are grouped.
            FloorGroups = new MvxObservableCollection<ComplexItemFloorGroupViewModel>();
        }

        public ComplexItemViewModel(RecentFlatEntity recentFlatEntity) : this()
        {
            // A recent flat has no floor group, so one is made from it; the floor number goes into
            // FloorPosition.
            this.EntranceFloorGroupEntity = new EntranceFloorGroupEntity
            {
                Id = recentFlatEntity.ObjectId,
                AreaAll = recentFlatEntity.AreaAll,
                Image = recentFlatEntity.Image,
                Number = recentFlatEntity.Number,
                RoomType = recentFlatEntity.NumRooms,
                FloorPosition = recentFlatEntity.Floor.ToString(),
                TotalCost = recentFlatEntity.TotalCost,
                TotalCostBase = recentFlatEntity.TotalCostBase,
                StatusId = recentFlatEntity.StatusId,
                StatusColorRgb = recentFlatEntity.StatusColor,
                Status = recentFlatEntity.Status
            };

            this.EntranceLayoutGroupEntity = new EntranceLayoutGroupEntity
            {
                AreaAll = recentFlatEntity.AreaAll,
                RoomType = recentFlatEntity.NumRooms,
                LayoutImage = recentFlatEntity.FloorImage
            };

            // The life block is built from the recent record. CostMax takes TotalCost and CostMin
            // takes TotalCostBase, and AreaAllMax is what ProduceAreaTitle shows for recent items.
            this.lifeBlockEntity = new LifeBlockEntity
            {
                LifeBlockId = recentFlatEntity.Id,
                NewObjectId = recentFlatEntity.ObjectId,
                DevHeader = recentFlatEntity.DevHeader,
                ComplexTitle = recentFlatEntity.BuildingTitle,
                AreaName = recentFlatEntity.ObjectTitle,
                CostMax = recentFlatEntity.TotalCost,
                CostMin = recentFlatEntity.TotalCostBase,
                AreaAllMax = recentFlatEntity.AreaAll,
                DateCompletion = recentFlatEntity.DateCompletion,
                CompletionType = recentFlatEntity.CompletionType
            };

            this.isRecent = true;
            // This constructor leaves FloorGroups empty. It also leaves building type and property
            // type at their defaults.
            this.ShowDetailsCommand = new SafeAsyncCommand(ShowDetailsAsync);
            this.recentFlatEntity = recentFlatEntity;
        }

        public ComplexItemViewModel(
            EntranceFloorGroupEntity entranceFloorGroupEntity,
            EntranceLayoutGroupEntity entranceLayoutGroupEntity,
            LifeBlockEntity lifeBlockEntity,
            BuildingType buildingType = BuildingType.New) : this()
        {
            // Both entities must be assigned before the flat projection below. AreaAllTitle reads
            // EntranceFloorGroupEntity, and the room type comes from EntranceLayoutGroupEntity.
            EntranceFloorGroupEntity = entranceFloorGroupEntity;
            EntranceLayoutGroupEntity = entranceLayoutGroupEntity;
            this.lifeBlockEntity = lifeBlockEntity;

            this._buildingType = buildingType;


            // A null layout group or null Flats list gives an empty array instead of failing. Once
            // flats exist, lifeBlockEntity is read for each one, so it must not be null then.
            var flats = entranceLayoutGroupEntity?.Flats?
                            .Select(flat => new ComplexItemFlatViewModel(
                                flat,
                            this.AreaAllTitle,
                            lifeBlockEntity.ComplexTitle,
                            lifeBlockEntity.DateCompletion,
                            this.EntranceLayoutGroupEntity.RoomType))
                            .ToArray()
                        ?? Array.Empty<ComplexItemFlatViewModel>();

            // GroupBy keeps the order in which each floor first appears. Flats on floors 3, 5, 3
            // give a group for floor 3 with two flats, then a group for floor 5 with one.
            var floorGroups = flats
                                .GroupBy(group => group.Floor)
                                .Select(group => new ComplexItemFloorGroupViewModel(
                                    group.Key,
                                    group.ToArray()))
                               .ToArray();

            FloorGroups.ReplaceWith(floorGroups);
            this.ShowDetailsCommand = new SafeAsyncCommand(ShowDetailsAsync);
        }

        /// <summary>
        /// Builds the flats and floor groups the same way as the constructor above. It does not set
        /// a building type, so _buildingType stays at the enum default.
        /// </summary>
        public ComplexItemViewModel(
            EntranceFloorGroupEntity entranceFloorGroupEntity,
            EntranceLayoutGroupEntity entranceLayoutGroupEntity,
            LifeBlockEntity lifeBlockEntity,
            int number) : this()
        {
            EntranceFloorGroupEntity = entranceFloorGroupEntity;
            EntranceLayoutGroupEntity = entranceLayoutGroupEntity;
            this.lifeBlockEntity = lifeBlockEntity;

            var flats = entranceLayoutGroupEntity?.Flats?
                            .Select(flat => new ComplexItemFlatViewModel(
                                flat,
                                AreaAllTitle,
                                lifeBlockEntity.ComplexTitle,
                                lifeBlockEntity.DateCompletion,
                                EntranceLayoutGroupEntity.RoomType))
                            .ToArray()
                        ?? Array.Empty<ComplexItemFlatViewModel>();

            var floorGroups = flats
                .GroupBy(group => group.Floor)
                .Select(group => new ComplexItemFloorGroupViewModel(
                    group.Key,
                    group.ToArray()))
                .ToArray();

            FloorGroups.ReplaceWith(floorGroups);
            this.ShowDetailsCommand = new SafeAsyncCommand(ShowDetailsAsync);
        }

        /// <summary>
        /// Builds a card for one flat. The floor number is stored in FloorId, not FloorPosition, so
        /// FloorPosition is null and FloorPositionInt is 0. The layout group has no Flats, so
        /// FloorGroups stays empty and FlatsAndCostTitle is empty.
        /// </summary>
        public ComplexItemViewModel(
            EntranceLayoutFlatEntity entranceLayoutFlatEntity,
            LifeBlockEntity lifeBlockEntity,
            PropertyType propertyType = PropertyType.Flat,
            BuildingType buildingType = BuildingType.New) : this()
        {
            this._buildingType = buildingType;
            this.lifeBlockEntity = lifeBlockEntity;
            EntranceFloorGroupEntity = new EntranceFloorGroupEntity
            {
                AreaAll = entranceLayoutFlatEntity.AreaAll,
                Number = entranceLayoutFlatEntity.Number.ToString(),
                RoomType = entranceLayoutFlatEntity.RoomType,
                TotalCost = entranceLayoutFlatEntity.TotalCost,
                TotalCostBase = entranceLayoutFlatEntity.TotalCostBase,
                StatusId = entranceLayoutFlatEntity.StatusId,
                StatusColorRgb = entranceLayoutFlatEntity.StatusColorRgb,
                Status = entranceLayoutFlatEntity.Status,
                FloorId = entranceLayoutFlatEntity.Floor.ToString(),
                Id = entranceLayoutFlatEntity.Id.ToString()
            };
            EntranceLayoutGroupEntity = new EntranceLayoutGroupEntity
            {
                AreaAll = entranceLayoutFlatEntity.AreaAll,
                RoomType = entranceLayoutFlatEntity.RoomType,
                EntranceName = entranceLayoutFlatEntity.EntranceName
            };
            this.PropertyType = propertyType;
            ShowDetailsCommand = new SafeAsyncCommand(ShowDetailsAsync);
        }

        #region Commands

        public ISafeAsyncCommand ShowDetailsCommand { get; }

        #endregion

        #region Parameters

        public LifeBlockEntity LifeBlockEntity => this.lifeBlockEntity;

        public EntranceFloorGroupEntity EntranceFloorGroupEntity { get; }

        public EntranceLayoutGroupEntity EntranceLayoutGroupEntity { get; }

        public MvxObservableCollection<ComplexItemFloorGroupViewModel> FloorGroups { get; }

        public string FloorPosition => this.EntranceFloorGroupEntity.FloorPosition;
        /// <summary>
        /// A missing or non-numeric floor position gives 0. For example, "7" gives 7 and null gives
        /// 0.
        /// </summary>
        public int FloorPositionInt => int.TryParse(FloorPosition, out var n) ? n : 0;

        public string RoomType => this.EntranceFloorGroupEntity.RoomType;

        public double AreaAll => this.EntranceFloorGroupEntity.AreaAll;

        public double TotalCost => this.EntranceFloorGroupEntity.TotalCost;

        public double TotalCostBase => this.EntranceFloorGroupEntity.TotalCostBase;

        /// <summary>
        /// A null life block gives an empty string instead of throwing.
        /// </summary>
        public string CompletionType => this.lifeBlockEntity?.CompletionType.ToString() ?? string.Empty;

        public string Number => this.EntranceFloorGroupEntity.Number;

        /// <summary>
        /// New-building flats get the short apartment label, and other new-building property types
        /// get "№". Any non-new building type gets the "Пом." prefix, whatever the property type.
        /// For example, number 12 as a New Flat reads as the apartment label followed by 12.
        /// </summary>
        public string FlatNumber => this._buildingType == BuildingType.New
            ? this.PropertyType == PropertyType.Flat ? $"{AppStrings.ApartmentShort} {this.EntranceFloorGroupEntity.Number}" : $"№{this.EntranceFloorGroupEntity.Number}"
            : $"Пом. {this.EntranceFloorGroupEntity.Number}";

        public string LayoutImage => this.EntranceLayoutGroupEntity.LayoutImage;

        /// <summary>
        /// The double is written with the current culture and followed by " м²", so the decimal
        /// separator depends on that culture.
        /// </summary>
        public string AreaAllTitle => $"{this.AreaAll} м²";

        public string Image => this.EntranceFloorGroupEntity.Image;

        public string ApartmentStatus => this.EntranceFloorGroupEntity.Status;

        public string ApartmentStatusColorRgb => this.EntranceFloorGroupEntity.StatusColorRgb;

        public string TotalCostTitle
        {
            get
            {
                // A zero cost shows a status instead of a price, but only for StatusId "6" or "1".
                // This accepts one more status than the flat-level title in
                // ComplexItemFlatViewModel.
                if (this.TotalCost == 0)
                {
                    if (this.EntranceFloorGroupEntity.StatusId == "6" ||
                        this.EntranceFloorGroupEntity.StatusId == "1")
                    {
                        return this.EntranceFloorGroupEntity.Status;
                    }

                    return string.Empty;
                }

                return string.Format(AppStrings.TotalCostFormat, this.TotalCost.ToCostString(), Constants.RubleSymbol);
            }
        }

        public string RoomTypeAndAreaTitle => ProduceAreaTitle();

        public string FlatsAndCostTitle
        {
            get
            {
                // Recent items have no flat list, so the area name and complex title are shown as
                // "area / complex".
                if (this.isRecent)
                {
                    return this.lifeBlockEntity.AreaName + " / " + this.lifeBlockEntity.ComplexTitle;
                }

                if (this.EntranceLayoutGroupEntity.Flats.IsNullOrEmpty())
                {
                    return string.Empty;
                }

                var flatsCount = this.EntranceLayoutGroupEntity.Flats.Count;

                // With a single flat the count and this item's own TotalCost are shown. With
                // several, the lowest flat cost is shown. For example, costs of 5,000,000,
                // 4,200,000 and 6,000,000 give count 3 and 4,200,000.
                if (flatsCount == 1)
                {
                    return string.Format(AppStrings.FlatAndCostFormat, flatsCount, this.TotalCost.ToCostString());
                }

                var minCost = this.EntranceLayoutGroupEntity.Flats.Min(x => x.TotalCost);

                return string.Format(AppStrings.FlatsAndCostFormat, flatsCount, minCost.ToCostString());
            }
        }

        #endregion

        #region Methods

        private async Task ShowDetailsAsync()
        {
            // When the floor-group id is missing or not an integer, the command finishes without
            // navigating and without any message.
            if (int.TryParse(this.EntranceFloorGroupEntity.Id, out var objectId))
            {
                // The room type comes from the layout group, not the floor group. The building
                // type and property type are the ones stored by whichever constructor was used.
                var args = new ComplexDetailsNavigationArgs(
                    objectId,
                    this.lifeBlockEntity.ComplexTitle,
                    this.lifeBlockEntity.DateCompletion,
                    this.EntranceLayoutGroupEntity.RoomType,
                    true,
                    this.PropertyType,
                    _buildingType
                );

                await NavigateTo<ComplexDetailsViewModel, ComplexDetailsNavigationArgs>(args);
            }
        }

        private string ProduceAreaTitle()
        {
            // The room type "C" is shown with the studio string. Any other value, including null,
            // is placed into RoomsFullFormat.
            var roomType = RoomType == "C" ?
                            AppStrings.StudioString :
                            string.Format(AppStrings.RoomsFullFormat, RoomType);

            if (this.isRecent)
            {
                // Recent items use the life block's AreaAllMax, which the recent constructor
                // copies from the record's area. The "м²" follows it with no space.
                return $"{roomType} / {this.lifeBlockEntity.AreaAllMax}м²";
            }

            var areaTitle = roomType + ", " + this.AreaAllTitle;

            return areaTitle;
        }

        #endregion
    }
}
