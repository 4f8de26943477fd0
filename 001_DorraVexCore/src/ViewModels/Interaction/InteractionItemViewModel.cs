using DorraVex.Core.Data.Entity.Interaction;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Interaction
{
    /// <summary>
    /// One topic of the interaction list; a tap opens its text by Id.
    /// </summary>
    public class InteractionItemViewModel : SimpleTitleViewModel
    {
        public int Id { get; private set; }

        public InteractionItemViewModel(InteractionListEntity entity) : base(entity.Name)
        {
            Id = entity.Id;
        }
    }
}
