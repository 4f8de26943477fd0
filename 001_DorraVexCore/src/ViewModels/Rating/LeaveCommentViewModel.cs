using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Idea;

namespace DorraVex.Core.ViewModels.Rating
{
    /// <summary>
    /// Opened after a low rating: the agent's comment is sent as an idea together with the
    /// rating's stars.
    /// </summary>
    public class LeaveCommentViewModel : IdeaViewModel, IMvxViewModel<int>
    {
        private int stars = -1;

        public LeaveCommentViewModel(IInteractionManager interactionManager) : base(interactionManager)
        {
        }

        public override string Title => AppStrings.YourComment;

        protected override int Stars => stars;

        public void Prepare(int parameter)
        {
            stars = parameter;
        }
    }
}
