/*
 * Shows an action sheet that lists directory entries by name and reports the picked name to a
 * callback.
 */
using System;
using MvvmCross;
using System.Collections.Generic;
using DorraVex.Core.Data.DTO.MortgageRequest.Fill;
using Acr.UserDialogs;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;

namespace DorraVex.Core.Helpers
{
    public static class DialogHelper
    {
        public static void MortgateDirectorySelectDialog(IReadOnlyList<DirectoryDto> directoryDtos, Action<string> onSelect)
        {
            // A null or empty list shows no sheet, and onSelect is never called.
            if (!directoryDtos.IsNullOrEmpty())
            {
                var options = new List<ActionSheetOption>();
                foreach (var item in directoryDtos)
                {
                    // Each option captures its own loop item, so tapping it passes that item's
                    // Name to onSelect.
                    options.Add(new ActionSheetOption(item.Name, () => onSelect.Invoke(item.Name)));
                }

                ActionSheetConfig config = new ActionSheetConfig
                {
                    Options = options,
                    Cancel = new ActionSheetOption(AppResources.Cancel, () => { })
                };

                Mvx.IoCProvider.Resolve<IUserDialogs>().ActionSheet(config);
            }
        }
    }
}
