/*
 * Turns one FlatItemEntity into the strings for a flat card in search results, and navigates to
 * the complex details page on tap. Cost and FlatTypeArea are worked out once in the constructor;
 * the other strings read the entity on every access. The building type chooses the number prefix
 * and the layout of the type/area line.
 */
using DorraVex.Core.Common;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Complex;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using System.Globalization;
using System.Threading.Tasks;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class FlatItemViewModel : FeedItemViewModel<FlatItemEntity>
    {
        private readonly BuildingType _buildingType;

        public ISafeAsyncCommand ShowDetailsCommand { get; }

        public string FlatImage => Entity.FlatImage.ToString();
        public string Cost { get; private set; }
        public string FlatTypeArea { get; private set; }
        /// <summary>
        /// New buildings prefix the number with AppStrings.ApartmentShort; other types use "№".
        /// </summary>
        public string FlatNumber => $"{(_buildingType == BuildingType.New ? AppStrings.ApartmentShort : "№")} {Entity.Number}";

        /// <summary>
        /// A U+200E left-to-right mark is placed before the object title inside the quotes.
        /// </summary>
        public string ObjectBuildingFlat => $@"ЖК «{"\u200E"}{Entity.ObjectTitle}» / {Entity.CaseTitle}";

        public string DateCompletion => Entity.CompletionType;
        public string StatusColorRGB => Entity.StatusColor;

        public FlatItemViewModel(FlatItemEntity entity, BuildingType buildingType) : base(entity)
        {
            _buildingType = buildingType;
            ShowDetailsCommand = new SafeAsyncCommand(OnFlatClick);

            // TotalCost is parsed with the invariant culture and NumberStyles.Number, so
            // "4500000.50" reads as 4500000.5. A failed parse leaves priceValue at 0.
            double.TryParse(entity.TotalCost,
                NumberStyles.Number,
                CultureInfo.InvariantCulture,
                out double priceValue);

            // Zero, whether it was parsed as zero or came from a failed parse, shows the literal
            // "Бронь" label in place of a formatted price with the ruble sign.
            Cost = $"{(priceValue == 0 ? "Бронь" : string.Format(AppStrings.TotalCostFormat, priceValue.ToCostString(), Constants.RubleSymbol))}";

            var studioType = Entity.IsStudio ? AppStrings.StudioString :
                string.Format(AppStrings.RoomsFullFormat, Entity.NumRooms);

            // For new buildings the line is "type / area / floor", for example two rooms, 54.3 and
            // floor 7 give "<rooms text> / 54.3 <unit> / Этаж 7". Other types show only "floor /
            // area".
            FlatTypeArea = buildingType == BuildingType.New ?
                $"{studioType} / {entity.AreaAll} {AppStrings.AreaString} / Этаж {entity.Floor}" :
                $"Этаж {entity.Floor} / {entity.AreaAll} {AppStrings.AreaString}";
        }

        private async Task OnFlatClick()
        {
            // Entity.Id is cast to int. The flag true and PropertyType.Flat are always passed for
            // this card.
            var args = new ComplexDetailsNavigationArgs((int)Entity.Id, Entity.ObjectTitle,
                Entity.DateCompletion, Entity.NumRooms.ToString(), true, PropertyType.Flat, _buildingType);
            await NavigateTo<ComplexDetailsViewModel, ComplexDetailsNavigationArgs>(args);
        }
    }
}
