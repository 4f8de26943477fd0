using System.Threading.Tasks;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Interaction
{
    /// <summary>
    /// A page of text from the server, in HTML: here one interaction topic's.
    /// </summary>
    public class InteractionViewModel : BasePageModel<IdTitleNavigationArgs>
    {
        protected readonly IInteractionManager interactionManager;
        private int interactionId;

        public InteractionViewModel(IInteractionManager interactionManager)
        {
            this.interactionManager = interactionManager;
        }

        private string text = string.Empty;
        /// <summary>
        /// Empty, not null, until loaded, as the view renders it at once.
        /// </summary>
        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        public override void Prepare(IdTitleNavigationArgs parameter)
        {
            interactionId = parameter.Id;
            Title = parameter.Title;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();
        }

        private async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var text = await LoadTextAsync();

                InvokeOnMainThread(() => Text = text ?? string.Empty);
            });

            Loading = false;
        }

        protected virtual async Task<string> LoadTextAsync()
        {
            // A missing topic comes back blank, so the page shows no text.
            var interaction = await interactionManager.GetInteractionAsync(interactionId);
            return interaction.Text;
        }
    }
}
