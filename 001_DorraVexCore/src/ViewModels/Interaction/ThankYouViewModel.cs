using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Interaction
{
    /// <summary>
    /// Shown after a question is sent; the agent leaves it with CloseCommand.
    /// </summary>
    public class ThankYouViewModel : BasePageModel
    {
        public override string Title => "Спасибо!";

        public string Text => "Ваш вопрос отправлен. Мы ответим вам в ближайшее время.";
    }
}
