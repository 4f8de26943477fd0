/*
 * Wraps a flat deal entity for display, passing its ids and titles through and building one
 * address label.
 */
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Entity.Cabinet;
using MvvmCross;

namespace DorraVex.Core.ViewModels.Cabinet.Deals.Deal
{
    public class DealFlatItemViewModel
    {
        private FlatDealEntity _entity;

        public string ObjectTitle => _entity.ObjectTitle;
        public string BuildingTitle => _entity.BuildingTitle;
        /// <summary>
        /// Joins object, building and unit number; e.g. "A", "B", 12 gives "A, B, м/м 12" for
        /// parking, and any other type gets the "кв." prefix.
        /// </summary>
        public string BuildingFlat => _entity.PropertyType == PropertyType.Parking ?
            _entity.ObjectTitle + ", " + _entity.BuildingTitle + ", м/м " + _entity.FlatNumber :
            _entity.ObjectTitle + ", " + _entity.BuildingTitle + ", кв. " + _entity.FlatNumber;
        public int ObjectId => _entity.ObjectId;
        public int BuildingId => _entity.BuildingId;
        public int FlatId => _entity.FlatId;
        public PropertyType PropertyType => _entity.PropertyType;

        public DealFlatItemViewModel(FlatDealEntity entity)
        {
            // No null check, so a null entity fails only when a property is read.
            _entity = entity;
        }
    }
}
