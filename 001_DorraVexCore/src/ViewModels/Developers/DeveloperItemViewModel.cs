using DorraVex.Core.Data.Entity.Developers;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Developers
{
    /// <summary>
    /// One developer in the list; a tap opens the developer's page by Id, titled with the name.
    /// </summary>
    public class DeveloperItemViewModel : SimpleTitleViewModel
    {
        public int Id { get; private set; }

        public DeveloperItemViewModel(DeveloperEntity entity) : base(entity.Name)
        {
            Id = entity.Id;
        }
    }
}
