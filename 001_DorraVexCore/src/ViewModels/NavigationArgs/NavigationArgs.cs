/*
 * Shared navigation argument types for the sort, status, web view, update info, region, metro and
 * technical-detail screens. Most are plain settable holders, while the web view args fix their
 * main values in the constructor.
 */
using DorraVex.Core.Data.DTO.Updates;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.MortgageRequest;
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using DorraVex.Core.ViewModels.Regions;
using DorraVex.Core.ViewModels.Statuses;

using DorraVex.Core.ViewModels.SearchResults.Sort;
using DorraVex.Core.ViewModels.SearchResults.Object;
using System.Collections.Generic;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    public class SortNavigationArgs
    {
        /// <summary>
        /// Public fields rather than properties, so callers assign them directly after
        /// construction.
        /// </summary>
        public SortItemViewModel SelectedItem;
        public int SortType;
    }

    public class StatusNavigationArgs
    {
        public List<StatusItemViewModel> SelectedStatuses { get; set; }

        public string PereustupkaId { get; set; }
    }

    public class WebViewNavigationArgs
    {
        /// <summary>
        /// preZoom defaults to 1 and canShare to false, and canShare is exposed as CanShareLink.
        /// </summary>
        public WebViewNavigationArgs(string title, string url, float preZoom = 1, bool canShare = false)
        {
            Title = title;
            Url = url;
            PreZoom = preZoom;
            CanShareLink = canShare;
        }
        public string Title { get; }
        public string Url { get; }
        public float PreZoom { get; }
        public bool CanShareLink { get; }
        /// <summary>
        /// Defaults to true, so following other links stays allowed unless a caller turns it off.
        /// Subtitle and DontHideToolbar start as null and false.
        /// </summary>
        public bool CanNavigateOtherLinks { get; set; } = true;
        public string Subtitle { get; set; }
        public bool DontHideToolbar { get; set; }
    }

    public class UpdateInfoNavigationArgs
    {
        /// <summary>
        /// Bundles the search args, the update payload and a close flag into a single navigation
        /// parameter.
        /// </summary>
        public SearchBuildingsNavigationArgs SearchBuildingsArgs { get; set; }
        public UpdateDto UpdateInfo { get; set; }
        public bool CloseAfterShow { get; set; }
    }

    public class SelectRegionsNavigationArgs
    {
        /// <summary>
        /// The selected regions are passed together with a city id. SelectMetroNavigationArgs does
        /// the same for metro items.
        /// </summary>
        public int CityId { get; set; }
        public List<RegionItemViewModel> SelectedRegions { get; set; }
    }

    public class SelectMetroNavigationArgs
    {
        public int CityId { get; set; }

        public List<MetroItemViewModel> SelectedMetro { get; set; }
    }

    public class TechnicalDetailsArgs
    {
        public int BuildingId { get; set; }

        /// <summary>
        /// Technical description rows as name/value pairs for the given building id.
        /// </summary>
        public IEnumerable<NameValuePair> TechnicalDescription { get; set; }
    }
}
