using System.Threading.Tasks;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.Interaction
{
    /// <summary>
    /// The company's showrooms: a text page like a topic's, opened without arguments.
    /// </summary>
    public class ShowroomsViewModel : InteractionViewModel
    {
        public ShowroomsViewModel(IInteractionManager interactionManager) : base(interactionManager)
        {
        }

        public override string Title => AppStrings.ShowroomsTitle;

        protected override Task<string> LoadTextAsync()
        {
            return interactionManager.GetShowrooms();
        }
    }
}
