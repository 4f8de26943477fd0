/*
 * Navigation argument types for the cabinet screens: a flat reservation, a credit-manager list,
 * and two multi-select pickers. Values set in a constructor are read-only. On
 * CreditManagerListArgs, the optional personal details and the chosen manager can be filled in
 * after construction.
 */
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using System.Collections.Generic;

namespace DorraVex.Core.ViewModels.NavigationArgs.Cabinet
{
    public class ReservationFlatNavArgs
    {
        public int FlatId { get; }

        public bool IsAvailableOnlineBooking { get; }

        public bool LoadSavedData { get; }

        /// <summary>
        /// loadSavedData defaults to false, so a caller must pass true to get saved data loaded.
        /// </summary>
        public ReservationFlatNavArgs(int flatId, bool isAvailableOnlineBooking, bool loadSavedData = false)
        {
            FlatId = flatId;
            IsAvailableOnlineBooking = isAvailableOnlineBooking;
            LoadSavedData = loadSavedData;
        }
    }

    public class CreditManagerListArgs
    {
        public CreditManagerListArgs(int flatId, string name, string surname, string phone)
        {
            FlatId = flatId;
            Name = name;
            Surname = surname;
            Phone = phone;
        }

        public int FlatId { get; }

        public string Name { get; }

        public string Surname { get; }

        public string Phone { get; }

        public string Patronymic { get; set; }

        public string Birthday { get; set; }

        public string Gender { get; set; }

        public CreditManagerEntity CreditManager { get; set; }
    }

    public class SelectStagesNavArgs
    {
        /// <summary>
        /// These public fields hold the caller's list instance itself, so changes made through
        /// either reference are seen by both.
        /// </summary>
        public List<StageItemViewModel> SelectedItems;
        public string StageName;

        public SelectStagesNavArgs(List<StageItemViewModel> selectedItems, string stageName)
        {
            SelectedItems = selectedItems;
            StageName = stageName;
        }
    }

    public class SelectOptionsNavArgs
    {
        /// <summary>
        /// Same holding rule as SelectStagesNavArgs, applied to plain option strings.
        /// </summary>
        public List<string> SelectedItems;
        public string OptionName;

        public SelectOptionsNavArgs(List<string> selectedItems, string optionName)
        {
            SelectedItems = selectedItems;
            OptionName = optionName;
        }
    }

}
