using System;
using DorraVex.Core.Converters;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// One room count of the rooms filter. Its text is the short room count ("С", "1" ... "4+"),
    /// with "Е" added for euro layouts; a tap toggles it and then reports it to the owner.
    /// </summary>
    public class RoomCounterItemViewModel : SelectableFeedItemViewModel
    {
        private readonly Action<RoomCounterItemViewModel> clickAction;
        private bool isEuroType;

        public RoomCounterItemViewModel(RoomCounter roomCounter, bool isEuroType, Action<RoomCounterItemViewModel> clickAction)
            : base(GetText(roomCounter, isEuroType))
        {
            RoomCounter = roomCounter;
            this.isEuroType = isEuroType;
            this.clickAction = clickAction;
        }

        public RoomCounter RoomCounter { get; }

        public bool IsEuroType
        {
            get => isEuroType;
            set
            {
                if (SetProperty(ref isEuroType, value))
                {
                    Text = GetText(RoomCounter, value);
                }
            }
        }

        /// <summary>
        /// The selection changes first, so the owner sees the new state.
        /// </summary>
        protected override void Select()
        {
            base.Select();
            clickAction?.Invoke(this);
        }

        /// <summary>
        /// A studio has no euro form, so it keeps its plain text.
        /// </summary>
        private static string GetText(RoomCounter roomCounter, bool isEuroType)
        {
            var text = RoomCounterToStringConverter.Convert(roomCounter);
            return isEuroType && roomCounter != RoomCounter.Studio ? text + AppStrings.EuroRoomSuffix : text;
        }
    }
}
