/*
 * Presents one commercial block. The constructor builds exactly one
 * FlatParametersCommercialItemViewModel from the block's cost and area bounds and exposes it as
 * FlatstParams. The other members pass block, area and subway text through; the command comes from
 * the owner.
 */
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using System.Collections.Generic;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class LifeBlockCommercialItemViewModel : FeedItemViewModel<LifeBlockCommercialEntity>
    {
        public LifeBlockCommercialItemViewModel(LifeBlockCommercialEntity entity, ISafeAsyncCommand showSectionDetailsCommand)
            : base(entity)
        {
            ShowSectionDetailsCommand = showSectionDetailsCommand;
            var flatsCommercials = new List<FlatParametersCommercialItemViewModel>();
            var commercialParams = new FlatCommercialParamsEnity
            {
                CostMin = entity.CostMin,
                AreaAllMax = entity.AreaAllMax,
                Count = int.Parse(entity.Count),
                AreaAllMin = entity.AreaAllMin,
                CostMax = entity.CostMax
            };

            flatsCommercials.Add(new FlatParametersCommercialItemViewModel(commercialParams));
            FlatstParams = flatsCommercials;
        }

        public IEnumerable<FlatParametersCommercialItemViewModel> FlatstParams { get; }

        public ISafeAsyncCommand ShowSectionDetailsCommand { get; }

        public string LifeBlockId => Entity.LifeBlockId;

        public string ComplexTitle => Entity.Title;

        public string AreaName => Entity.Area;

        public string SubwayStationName => Entity.SubwayStationName;

        /// <summary>
        /// Joins the distance and the movement text with a single space.
        /// </summary>
        public string SubwayDistancePresentation => $"{SubwayDistance} {MovementItem}";

        public string SubwayDistance => Entity.SubwayDistance;

        public string MovementItem => Entity.MovementItem;

        public string MovementTypeName => Entity.MovementTypeName;

        public string Count => Entity.Count;

        /// <summary>
        /// AppResources.Plot, then a space, then the area name.
        /// </summary>
        public string BlockName => AppResources.Plot + " " + Entity.Area;
    }
}
