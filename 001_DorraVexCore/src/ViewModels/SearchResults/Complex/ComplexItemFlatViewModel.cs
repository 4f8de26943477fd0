/*
 * Shows one flat inside a floor group of a complex search result and opens that flat's details
 * page. The parent item creates it with an area title, complex title, completion date and room
 * type that are already formatted. It keeps the flat entity and reads floor, number, status,
 * colour and cost from it on each access. The details command combines those stored strings with
 * the flat id into navigation arguments.
 */
using System;

using MvvmCross.Commands;

using DorraVex.Core.Data.Entity;
using DorraVex.Core.Common;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;

using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Converters;
using Newtonsoft.Json;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class ComplexItemFlatViewModel : FeedItemViewModel
    {
        private readonly EntranceLayoutFloorEntity flat;
        private readonly string complexTitle;
        private readonly string dateCompletion;
        private readonly string roomType;

        public ComplexItemFlatViewModel(
            EntranceLayoutFloorEntity flat,
            string area,
            string complexTitle,
            string dateCompletion,
            string roomType)
        {
            this.flat = flat;
            // Area is supplied by the caller and is not read from the flat entity.
            // ComplexItemViewModel passes its own group area title, so every flat in one layout
            // group shows the same area text.
            Area = area;
            this.complexTitle = complexTitle;
            this.dateCompletion = dateCompletion;
            this.roomType = roomType;

            GoToFlatDetailsCommand = new MvxAsyncCommand(GoToFlatDetailsAsync);
        }

        public ICommand GoToFlatDetailsCommand { get;}

        public string Area { get;}

        public int Floor => this.flat.Floor;

        /// <summary>
        /// The lower-cased short apartment label is followed by a space and the flat number.
        /// </summary>
        public string Number => $"{AppStrings.ApartmentShort.ToLower()} {flat.Number}";

        public string Status => this.flat.Status;

        public string StatusColorRgb => this.flat.StatusColorRgb;

        public string TotalCostTitle
        {
            get
            {
                // A zero cost shows no price. Only StatusId "6" shows the status text in its
                // place; any other status gives an empty string. A non-zero cost is formatted with
                // TotalCostFormat, ToCostString and the ruble symbol.
                if (this.flat.TotalCost == 0)
                {
                    if (flat.StatusId == "6")
                    {
                        return this.flat.Status;
                    }

                    return string.Empty;
                }

                return string.Format(AppStrings.TotalCostFormat, this.flat.TotalCost.ToCostString(), Constants.RubleSymbol);
            }
        }

        /// <summary>
        /// The stored complex title, completion date and room type go with the flat id. Property
        /// type is always Flat and building type is always New.
        /// </summary>
        private async Task GoToFlatDetailsAsync()
        {
            var args = new ComplexDetailsNavigationArgs(
                this.flat.Id,
                this.complexTitle,
                this.dateCompletion,
                this.roomType,
                 true,
                PropertyType.Flat,
                BuildingType.New);

            await NavigateTo<ComplexDetailsViewModel, ComplexDetailsNavigationArgs>(args);
        }
    }
}
