/*
 * Selectable year entry for a delivery-date list, whose label is the year's digits and which
 * starts unselected. Selecting it notifies its owner through the callback passed in.
 */
using System;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    public class DeliveryDateItemViewModel : SelectableFeedItemViewModel
    {
        private readonly Action<DeliveryDateItemViewModel> selectAction;

        public DeliveryDateItemViewModel(int year, Action<DeliveryDateItemViewModel> selectAction)
            : base(year.ToString(), false)
        {
            Year = year;
            this.selectAction = selectAction;
        }

        public int Year { get; }

        protected override void Select()
        {
            base.Select();
            // Runs after the base selection, so the owner receives this item with its selection
            // already applied.
            selectAction?.Invoke(this);
        }
    }
}
