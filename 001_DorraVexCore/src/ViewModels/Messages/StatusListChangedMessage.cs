/*
 * Messenger message pairing a list of status types with the building type they apply to. The list
 * is kept by reference, so later changes to it are visible to subscribers.
 */
using System.Collections.Generic;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.ViewModels.Messages
{
    public class StatusListChangedMessage : MvxMessage
    {
        public StatusListChangedMessage(object sender, List<StatusType> statusTypes, BuildingType buildingType)
            : base(sender)
        {
            StatusTypes = statusTypes;
            BuildingType = buildingType;
        }

        public List<StatusType> StatusTypes { get; }
        public BuildingType BuildingType { get; }
    }
}
