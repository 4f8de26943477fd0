/*
 * Computes the two badges of a filter panel from the saved filter settings for one building type:
 * the number of active filter groups and the number of chosen statuses. The constructor reads the
 * settings once, counts the groups and subscribes to StatusListChangedMessage.
 * SaveSelectedStatuses writes the statuses back, updates this panel's badge and publishes the
 * change. Other panels then update in OnStatusListChanged, and the Sender check stops a panel
 * reacting to its own message. A status count of exactly 7 hides the status badge.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Settings;
using DorraVex.Core.Extensions;
using DorraVex.Core.Providers.Preferences;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.Abstractions;
using System;
using System.Linq;
using System.Collections.Generic;
using DorraVex.Core.ViewModels.Statuses;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class FilterPanelViewModel : SimpleViewModel
    {
        private readonly BuildingType _buildingType;

        private string _numberOfFilters;
        private string _numberOfStatuses;
        private bool _showNumberOfStatuses;
        private bool _showNumberOfFilters;
        /// <summary>
        /// Holds the subscription made in the constructor. MvvmCross ties a subscription's lifetime
        /// to its token, so the token is kept in a field.
        /// </summary>
        private MvxSubscriptionToken _statusListChangedToken;

        public string NumberOfFilters
        {
            get => _numberOfFilters;
            set => SetProperty(ref _numberOfFilters, value);
        }

        public string NumberOfStatuses
        {
            get => _numberOfStatuses;
            set => SetProperty(ref _numberOfStatuses, value);
        }

        public bool ShowNumberOfStatuses
        {
            get => _showNumberOfStatuses;
            set => SetProperty(ref _showNumberOfStatuses, value);
        }

        public bool ShowNumberOfFilters
        {
            get => _showNumberOfFilters;
            set => SetProperty(ref _showNumberOfFilters, value);
        }

        public MvxAsyncCommand OpenStatusesCmd { get; }

        protected IPreferencesProvider PreferencesProvider { get; }
        FilterSettings filterSettings { get; set; }

        /// <summary>
        /// Resolved from the container on every read, not cached.
        /// </summary>
        private IMvxMessenger MvxMessenger => Mvx.IoCProvider.Resolve<IMvxMessenger>();

        public FilterPanelViewModel(BuildingType buildingType)
        {
            _buildingType = buildingType;
            _statusListChangedToken = MvxMessenger.Subscribe<StatusListChangedMessage>(OnStatusListChanged);

            // This counts filter groups, not values. PriceFrom 100 with PriceTo 0 plus two regions
            // gives 2, and three metro stations still add only 1.
            int count = 0;

            PreferencesProvider = Mvx.IoCProvider.Resolve<IPreferencesProvider>();
            filterSettings = PreferencesProvider.GetFilterSettings(buildingType);

            if (!filterSettings.MortgageSelection.IsNullOrDefault())
            {
                count++;
            }
            // In each range, 0 means unset, so a range counts once when either bound is positive.
            if (filterSettings.AreaFrom > 0 || filterSettings.AreaTo > 0)
            {
                count++;
            }
            if (filterSettings.AreaMeterCostFrom > 0 || filterSettings.AreaMeterCostTo > 0)
            {
                count++;
            }
            if (filterSettings.KitchenAreaFrom > 0 || filterSettings.KitchenAreaTo > 0)
            {
                count++;
            }
            if (filterSettings.DeliveryDates != null)
            {
                count++;
            }
            if (filterSettings.Developers.IsNotNull() && filterSettings.Developers.Count > 0)
            {
                count++;
            }
            if (filterSettings.LifeComplexes.IsNotNull() && filterSettings.LifeComplexes.Count > 0)
            {
                count++;
            }
            if (filterSettings.MapArea != null)
            {
                count++;
            }
            if (filterSettings.Metro.IsNotNull() && filterSettings.Metro.Count > 0)
            {
                count++;
            }
            if (filterSettings.MoreFiltersTypes.IsNotNull() && filterSettings.MoreFiltersTypes.Count > 0)
            {
                count++;
            }
            if (filterSettings.PriceFrom > 0 || filterSettings.PriceTo > 0)
            {
                count++;
            }
            if (filterSettings.Regions.IsNotNull() && filterSettings.Regions.Count > 0)
            {
                count++;
            }
            if (filterSettings.RoomCounters.IsNotNull() && filterSettings.RoomCounters.Count > 0)
            {
                count++;
            }

            // TermsOfDelivery and KeysDate count only when they are present and not in their
            // default state.
            if (filterSettings.TermsOfDelivery != null && !filterSettings.TermsOfDelivery.IsDefault)
            {
                count++;
            }

            if (filterSettings.MetroMovementType.IsNotNullNorEmpty())
            {
                count++;
            }

            if (filterSettings.UniqueAdvantages.IsNotNullNorEmpty())
            {
                count++;
            }

            if (filterSettings.Pereustupka != null)
            {
                count++;
            }

            if (filterSettings.Location != null)
            {
                count++;
            }

            if (filterSettings.Finishes.IsNotNullNorEmpty())
            {
                count++;
            }

            // Only the lower bound of ceiling height is checked.
            if (filterSettings.CeilingHeightFrom > 0)
            {
                count++;
            }

            // The floor range and the floor filter list together count as one group.
            if (filterSettings.FloorFrom > 0 || filterSettings.FloorTo > 0 || filterSettings.FloorFilters.IsNotNullNorEmpty())
            {
                count++;
            }

            // Only the upper limit on floors in the building is checked, and any non-zero value
            // counts.
            if (filterSettings.FloorsInBuildingTo != 0)
            {
                count++;
            }

            if (filterSettings.KeysDate != null && !filterSettings.KeysDate.IsDefault)
            {
                count++;
            }

            // The badge text is a string for binding and is hidden when no group is active.
            NumberOfFilters = count.ToString();
            ShowNumberOfFilters = count != 0;

            int statusCount = filterSettings.StatusesTypes.IsNullOrEmpty() ? 0 : filterSettings.StatusesTypes.Count;

            // Here a count of 0 or exactly 7 hides the status badge. Any other count, such as 3,
            // shows it.
            if (statusCount != 7 && statusCount > 0)
            {
                NumberOfStatuses = statusCount.ToString();
                ShowNumberOfStatuses = true;
            }
            else
            {
                ShowNumberOfStatuses = false;
            }
        }

        public List<StatusType> GetSelectedStatusesTypes()
        {
            // Re-reads from the provider instead of using the filterSettings loaded in the
            // constructor.
            var filterSettings = PreferencesProvider.GetFilterSettings(_buildingType);
            if (!filterSettings.StatusesTypes.IsNullOrEmpty())
            {
                return filterSettings.StatusesTypes;
            }

            // A null or empty stored list gives a new empty list, so callers never receive null.
            return new List<StatusType>();
        }

        public void SaveSelectedStatuses(List<StatusItemViewModel> selectedStatuses)
        {
            var settings = PreferencesProvider.GetFilterSettings(_buildingType);

            // An existing non-empty list is refilled in place. Otherwise a new list is assigned.
            // In both cases it holds each item's Entity in order.
            if (settings.StatusesTypes.IsNotNullNorEmpty())
            {
                settings.StatusesTypes.ReplaceWith(selectedStatuses.Select(vm => vm.Entity).ToList());
            }
            else
            {
                settings.StatusesTypes = selectedStatuses.Select(vm => vm.Entity).ToList();
            }

            PreferencesProvider.SaveFilterSettings(settings, _buildingType, true);

            int count = settings.StatusesTypes.IsNullOrEmpty() ? 0 : settings.StatusesTypes.Count;
            // After a save, any count other than 7 shows the badge, so an empty selection shows
            // "0".
            if (count != 7)
            {
                NumberOfStatuses = count.ToString();
                ShowNumberOfStatuses = true;
            }
            else
            {
                ShowNumberOfStatuses = false;
            }

            // The message carries this panel as Sender, so only other subscribers update their
            // badges from it.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new StatusListChangedMessage(this, settings.StatusesTypes, _buildingType));
        }

        /// <summary>
        /// Applies the same badge rule as after a save, without writing any settings.
        /// </summary>
        void UpdateNumberOfStatuses()
        {
            var settings = PreferencesProvider.GetFilterSettings(_buildingType);

            int count = settings.StatusesTypes.IsNullOrEmpty() ? 0 : settings.StatusesTypes.Count;
            if (count != 7)
            {
                NumberOfStatuses = count.ToString();
                ShowNumberOfStatuses = true;
            }
            else
            {
                ShowNumberOfStatuses = false;
            }

            // A null stored list is published as an empty one, so handlers can read Count.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new StatusListChangedMessage(this, settings.StatusesTypes ?? new List<StatusType>(), _buildingType));
        }

        private void OnStatusListChanged(StatusListChangedMessage obj)
        {
            // The sending panel has already set its badge before publishing, so its own message is
            // ignored.
            if (obj.Sender != this)
            {
                // Any other count, including 0, is shown as the badge text. Exactly 7 hides it.
                if (obj.StatusTypes.Count != 7)
                {
                    NumberOfStatuses = obj.StatusTypes.Count.ToString();
                    ShowNumberOfStatuses = true;
                }
                else
                {
                    ShowNumberOfStatuses = false;
                }
            }
        }
    }
}
