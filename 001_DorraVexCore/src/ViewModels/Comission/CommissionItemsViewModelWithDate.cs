/*
 * Groups commission list rows with a date label. The date defaults to an empty string when none is
 * given.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using MvvmCross;
using DorraVex.Core.Services.Dialogs;

namespace DorraVex.Core.ViewModels.Comission
{
    public class CommissionItemsViewModelWithDate
    {
        public string Date { get; set; }

        public IEnumerable<CommissionListItemViewModel> Items { get; set; }

        /// <summary>
        /// The given sequence is stored as passed, so the caller's enumerable becomes Items
        /// directly.
        /// </summary>
        public CommissionItemsViewModelWithDate(IEnumerable<CommissionListItemViewModel> item, string date = "")
        {
            Date = date;
            Items = item;
        }
    }
}
