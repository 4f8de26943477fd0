/*
 * Drives a two-row booking picker. Row 1 opens a life-complex chooser. Row 2 opens a building
 * chooser for the chosen complex, then the booking regulations page for the chosen building. The
 * chosen complex is kept in selectedObject between taps, and LoadContentIfNeeded rebuilds both
 * rows from it, putting the complex title into row 1's description. Row 2 does nothing until a
 * complex has been chosen, so the complex must be picked before the building.
 */
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels.NavigationArgs;
using System.Threading.Tasks;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Data.Entity.Developers;
using System;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.Developers.Information
{
    public class DeveloperBookingListViewModel : DeveloperInformationListViewModel
    {
        /// <summary>
        /// Null until the first choice. It is passed back to the chooser, which marks the matching
        /// complex as selected.
        /// </summary>
        private ObjectItemViewModel selectedObject;

        /// <summary>
        /// Kept from the constructor's title and sent to both choosers as their subtitle.
        /// </summary>
        private string developerTitle;

        public override PageType Type => PageType.Booking;

        public override string Title => AppStrings.BookingRules.ToUpper();


        /// <summary>
        /// Branches on the row Id. The only Ids that LoadContentIfNeeded creates are 1 and 2.
        /// </summary>
        protected override async Task OnSelectionChangedExecute(DeveloperInformationItemViewModel item)
        {
            if (item.Id == 1)
            {
                var result = await NavigationService.Navigate<SelectDeveloperLifeComplexViewModel, ObjectBookingNavigationArgs, ObjectItemViewModel>(
                    new ObjectBookingNavigationArgs
                    {
                        Object = selectedObject,
                        DeveloperId = id,
                        DeveloperTitle = developerTitle
                    });

                // A null result, or a result equal by != to the current choice, leaves both the
                // choice and the rows unchanged. Only a different complex triggers a rebuild.
                if (result != null && result != selectedObject)
                {
                    selectedObject = result;
                    await LoadContentIfNeeded();
                }
            }

            if (item.Id == 2)
            {
                // With no complex chosen this tap is ignored, because the building chooser needs
                // the complex Id.
                if (selectedObject.IsNotNull())
                {
                    var buildingChoose = await NavigationService.Navigate<SelectBuildingViewModel, BuildingsNavigationArgs, Data.Entity.BuildingEntity>(
                        new BuildingsNavigationArgs
                        {
                            LifeComplexId = selectedObject.Id,
                            Subtitle = developerTitle
                        });

                    if (buildingChoose.IsNotNull())
                    {
                        // Waits half a second after the building chooser returns before opening
                        // the regulations page.
                        await Task.Delay(500);
                        await NavigationService.Navigate<DeveloperBookingRegulationsViewModel, Data.Entity.BuildingEntity>(buildingChoose);
                    }
                }
            }
        }

        public DeveloperBookingListViewModel(IDevelopersManager developersManager, int id, string title)
            : base(developersManager, id, title)
        {
            // The base class also receives the title. The id it receives is sent to the complex
            // chooser as DeveloperId.
            developerTitle = title;
        }

        /// <summary>
        /// Replaces Items with a new collection on every call instead of editing the existing rows.
        /// </summary>
        public override async Task LoadContentIfNeeded()
        {
            Loading = true;

            string itemsName = selectedObject?.Title;

            Items = new MvxObservableCollection<DeveloperInformationItemViewModel>();

            // Example: after a complex titled "A" is chosen, row 1 shows "A" as its description;
            // with no title the description is an empty string, and row 2's description stays
            // empty either way.
            var section = new InformationEntity
            {
                Id = 1,
                Name = "Выберите ЖК",
                Description = itemsName.IsNullOrEmpty() ? "" : itemsName
            };
            var section2 = new InformationEntity
            {
                Id = 2,
                Name = "Выберите корпус",
                Description = ""
            };

            var item = new DeveloperInformationItemViewModel(section);
            var item2 = new DeveloperInformationItemViewModel(section2);

            Items.Add(item);
            Items.Add(item2);

            Loading = false;
        }
    }
}
