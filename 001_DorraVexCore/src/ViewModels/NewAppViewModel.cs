/*
 * Shows a banner for another app. Prepare copies the title, description, store links and
 * close-button flag from a NewAppDto into bindable state, GoToNewAppCommand opens the link for the
 * current platform, and CloseAsync closes the page with a null result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels
{
    /// <summary>
    /// Implementing IMvxViewModel&lt;NewAppDto, object&gt; lets the caller await a result, which is
    /// delivered through CloseCompletionSource.
    /// </summary>
    public class NewAppViewModel : BasePageModel<NewAppDto>, IMvxViewModel<NewAppDto, object>
    {
        private string _iosUrl;
        private string _androidUrl;
        private bool _showCloseButton;
        private string _newAppTitle;
        private string _newAppDescription;
        private IMvxCommand _goToNewAppCommand;

        public bool ShowCloseButton
        {
            get => _showCloseButton;
            set => SetProperty(ref _showCloseButton, value);
        }

        public string NewAppTitle
        {
            get => _newAppTitle;
            set => SetProperty(ref _newAppTitle, value);
        }

        public string NewAppDescription
        {
            get => _newAppDescription;
            set => SetProperty(ref _newAppDescription, value);
        }

        public IMvxCommand GoToNewAppCommand
        {
            get => _goToNewAppCommand ?? (_goToNewAppCommand = new MvxCommand(GoToNewApp));
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override void Prepare(NewAppDto dto)
        {
            // A DTO with no CanCloseBanner value shows the close button.
            ShowCloseButton = dto.CanCloseBanner.GetValueOrDefault(true);
            NewAppTitle = dto.Title;
            NewAppDescription = dto.Description;
            _iosUrl = dto.IosUrl;
            _androidUrl = dto.AndroidUrl;
        }

        /// <summary>
        /// Android opens the Android link, and every other platform opens the iOS link.
        /// </summary>
        private void GoToNewApp()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                Browser.OpenAsync(_androidUrl);
                return;
            }

            Browser.OpenAsync(_iosUrl);
        }

        public override async Task CloseAsync()
        {
            await NavigationService.Close<object>(this, null);
        }
    }
}
