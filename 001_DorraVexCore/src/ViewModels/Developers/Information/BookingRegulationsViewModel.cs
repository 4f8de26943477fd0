/*
 * Turns a booking-regulations entity tree into a matching tree of view models: regulations hold
 * heads, each head holds subheads, and each subhead holds info items. Each constructor copies its
 * scalar fields and builds its child list by mapping the entity's children through the next
 * level's constructor. One top-level construction therefore builds the whole tree at once. Only
 * the leaf info items derive from SimpleExpandableViewModel; the other levels are plain objects
 * with settable properties.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity.Developers;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Extensions;
using System.ComponentModel;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Developers.Information
{
    public class BookingRegulationItemViewModel 
    {
        public List<BookingRegulationHeadItemViewModel> Heads { get; set; }

        public List<string> Important { get; set; }

        public BookingRegulationItemViewModel(BookingRegulationsEntity entity)
        {
            Important = entity.Important;
            // entity.Heads must not be null, because LINQ's Select throws ArgumentNullException on
            // a null source. The same rule holds for SubHeads and BookingRegulationInfoes in the
            // levels below.
            Heads = entity.Heads.Select(h => new BookingRegulationHeadItemViewModel(h)).ToList();
        }
    }

    public class BookingRegulationHeadItemViewModel
    {
        public string Header { get; set; }

        public List<BookingRegulationSubHeadItemViewModel> SubHeads { get; set; }

        public BookingRegulationHeadItemViewModel(BookingRegulationHeadEntity entity)
        {
            Header = entity.Header;
            SubHeads = entity.SubHeads.Select(sh => new BookingRegulationSubHeadItemViewModel(sh)).ToList();
        }
    }

    public class BookingRegulationSubHeadItemViewModel
    {
        public string SubHeader { get; set; }

        public List<BookingRegulationInfoItemViewModel> BookingRegulationInfoes { get; set; }

        public BookingRegulationSubHeadItemViewModel(BookingRegulationSubHeadEntity entity)
        {
            SubHeader = entity.SubHeader;
            BookingRegulationInfoes = entity.BookingRegulationInfoes.Select(i => new BookingRegulationInfoItemViewModel(i)).ToList();
        }
    }

    public class BookingRegulationInfoItemViewModel : SimpleExpandableViewModel
    {
        public string Title { get; set; }

        public string Value { get; set; }

        public string Description { get; set; }

        public BookingRegulationInfoItemViewModel(BookingRegulationInfoEntity entity)
        {
            Title = entity.Title;
            Value = entity.Value;
            Description = entity.Description;
        }
    }
}
