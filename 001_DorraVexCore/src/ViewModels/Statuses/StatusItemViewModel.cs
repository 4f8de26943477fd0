/*
 * Represents one selectable status entry whose dot colour is kept as a comma-separated "R,G,B"
 * string and converted to a Color on demand.
 */
using System;
using System.Drawing;
using System.Linq;
using MvvmCross.Navigation;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.RatingService;
using DorraVex.Core.ViewModels.Abstractions;
using MvvmCross;

namespace DorraVex.Core.ViewModels.Statuses
{
    public class StatusItemViewModel : SelectableFeedItemViewModel<StatusType>
    {
        public string DotColorString { get; set; }
        public Color DotColor => GetColor();

        public StatusItemViewModel(StatusType statusesType, bool isSelected, string color, string title) :
            base(statusesType, title, isSelected)
        {
            DotColorString = color;
        }

        /// <summary>
        /// Builds the status type from a numeric id via ToStatusType instead of taking it directly.
        /// </summary>
        public StatusItemViewModel(bool isSelected, string color, string title, int id) :
            base(id.ToStatusType(), title, isSelected)
        {
            DotColorString = color;
        }
        
        /// <summary>
        /// "255,128,0" yields Color.FromArgb(255, 128, 0) with full opacity. Parts after the third
        /// are ignored, a non-numeric part makes int.Parse throw, and fewer than three parts fail
        /// on indexing.
        /// </summary>
        private Color GetColor()
        {
            var color = DotColorString.Split(',').Select(t => int.Parse(t)).ToArray();
            return Color.FromArgb(color[0], color[1], color[2]);
        }
    }
}
