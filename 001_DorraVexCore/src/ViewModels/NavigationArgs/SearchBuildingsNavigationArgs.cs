using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// What the sign-in found for the main screen: the user's profile and the city resolved from
    /// it, which is null when no city matched.
    /// </summary>
    public class SearchBuildingsNavigationArgs
    {
        public UserInfoEntity UserInfoEntity { get; set; }

        public CityEntity CityEntity { get; set; }
    }
}
