/*
 * Holds the display values of one commission row: developer, category, formatted percent and an
 * optional note that the info command shows in a bottom sheet. The header and single flags decide
 * whether the percent is shown.
 */
using System.Globalization;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Dialogs;

namespace DorraVex.Core.ViewModels.Comission
{
    public class CommissionListItemViewModel : MvxViewModel
    {
        #region Properties

        public string Developer { get; }

        public string Percent { get; }

        public string Info { get; }

        public bool ShowInfoIcon => Info.IsNotNullNorEmpty();

        public bool IsSetlGroup => Developer.Contains("Setl") || Developer.Contains("Сэтл");

        public string CategoryName { get; }

        public MvxCommand InfoCmd { get; }
        
        public bool IsHeader { get; }
        
        public bool IsSingle { get; }
        
        /// <summary>
        /// The percent is hidden only on header rows that are not single; a single header still
        /// shows it.
        /// </summary>
        public bool ShowPercent => IsSingle || !IsHeader;

        #endregion

        #region ctor

        public CommissionListItemViewModel(string developer, string category, double percent, string info, bool isHeader, bool isSingle)
        {
            Developer = developer;
            CategoryName = category;
            // The en-US culture fixes the decimal point, so 2.5 becomes "2.5 %" whatever the
            // device culture.
            Percent = percent.ToString(new CultureInfo("en-US")) + " %";
            Info = info;
            IsHeader = isHeader;
            IsSingle = isSingle;
            
            InfoCmd = new MvxCommand(() => Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowInfoBottomSheet(AppStrings.Note, Info));
        }

        #endregion
    }
}
