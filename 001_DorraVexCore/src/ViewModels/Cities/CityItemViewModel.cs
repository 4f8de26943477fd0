/*
 * Wraps a city entity as a selectable list row, using the city's name as its display text and the
 * given initial selection state.
 */
using DorraVex.Core.Data.DTO.Cities;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Helpers;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Cities
{
    public class CityItemViewModel : SelectableFeedItemViewModel<CityEntity>
    {
        public CityItemViewModel(CityEntity entity, bool isSelected)
            : base(entity, entity.Name, isSelected)
        {
        }
    }
}
