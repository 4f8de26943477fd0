/*
 * Fetches cities from the cities service and maps each one through CityMapper into a read-only
 * list. A null response or a null city list gives an empty list instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Rest.Cities;

namespace DorraVex.Core.Data.Managers.Cities
{
    public class CitiesManager : ICitiesManager
    {
        /// <summary>
        /// Set once in the constructor and used for every fetch. The manager keeps no other state.
        /// </summary>
        private readonly ICitiesService citiesService;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:DorraVex.Core.Data.Managers.Cities.CitiesManager"/> class.
        /// </summary>
        /// <param name="citiesService">Cities service.</param>
        public CitiesManager(ICitiesService citiesService)
        {
            this.citiesService = citiesService;
        }

        /// <summary>
        /// Gets the cities async.
        /// </summary>
        /// <returns>The cities async.</returns>
        public async Task<IReadOnlyList<CityEntity>> GetCitiesAsync()
        {
            var response = await citiesService.GetCitiesAsync();

            if (response == null)
            {
				return new List<CityEntity>();
            }
            
            // ToList runs the mapping right away and keeps the order, so three service cities give
            // a three-item list in the same order.
            return response.Result.Cities == null 
                ? new List<CityEntity>() 
                : response.Result.Cities.Select(entity => CityMapper.Map(entity)).ToList();
        }
    }
}
