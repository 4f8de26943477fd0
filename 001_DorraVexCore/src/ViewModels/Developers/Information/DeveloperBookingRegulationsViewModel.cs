/*
 * Shows the booking regulations of one building. Navigation passes a BuildingEntity to Prepare,
 * which keeps its Id and uses its Name as the page title. Initialize runs LoadDataCommand.
 * LoadDataAsync fetches the regulations for the stored Id, joins the Important lines into one
 * string and refills Heads. Prepare has to run before the load; otherwise _buildingId is still 0.
 */
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity.Developers;
using System;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.Interceptors;
using System.Linq;
using DorraVex.Core.Extensions;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.Developers.Information
{
    public class DeveloperBookingRegulationsViewModel : 
        BasePageModel<BuildingEntity>
    {
        private int _buildingId;
        private IDevelopersManager _developersManager;
        private string _important;
        private MvxObservableCollection<BookingRegulationHeadItemViewModel> _heads;

        public string Important
        {
            get => _important;
            set => SetProperty(ref _important, value);
        }

        public MvxObservableCollection<BookingRegulationHeadItemViewModel>  Heads
        {
            get => _heads;
            set => SetProperty(ref _heads, value);
        }

        public DeveloperBookingRegulationsViewModel(IDevelopersManager developersManager)
        {
            _developersManager = developersManager;
            // Heads is created once here and later refilled with ReplaceWith, so the same
            // collection instance stays bound.
            Heads = new MvxObservableCollection<BookingRegulationHeadItemViewModel>();

        }

        public override void Prepare(BuildingEntity building)
        {
            _buildingId = building.Id;
            Title = building.Name;
        }

        public override async Task Initialize()
        {
            await LoadDataCommand.ExecuteAsync();
        }

        public override async Task LoadDataAsync()
        {
            Loading = true;

            var result = await _developersManager.GetBookingRegulationsAsync(_buildingId);

           // A null result leaves Important and Heads as they were; Loading is still cleared
           // below.
           if (result.IsNotNull())
            {
                var heads = result.Heads.Select(h => new BookingRegulationHeadItemViewModel(h)).ToList();
                // Example: Important entries "a" and "b" become the single string "a\nb".
                Important = string.Join("\n", result.Important);
                Heads.ReplaceWith(heads);
            }


            Loading = false;
        }
    }
}
