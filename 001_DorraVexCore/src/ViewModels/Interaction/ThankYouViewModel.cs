using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.Interaction
{
    /// <summary>
    /// Shown after a question is sent; the agent leaves it with CloseCommand.
    /// </summary>
    public class ThankYouViewModel : BasePageModel
    {
        public override string Title => AppStrings.ThankYouTitle;

        public string Text => AppStrings.QuestionSentMessage;
    }
}
