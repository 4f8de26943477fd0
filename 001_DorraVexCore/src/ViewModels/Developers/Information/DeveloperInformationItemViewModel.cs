/*
 * Wraps an InformationEntity as a titled row. Name becomes the base title, and Id, which callers
 * branch on, is read-only outside this class.
 */
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.Data.Entity.Developers;

namespace DorraVex.Core.ViewModels.Developers.Information
{
    public sealed class DeveloperInformationItemViewModel : SimpleTitleViewModel
    {
        public int Id { get; private set; }

        public string Description { get; set; }

        public DeveloperInformationItemViewModel(InformationEntity entity) : base(entity.Name)
        {
            Id = entity.Id;
            Description = entity.Description;
        }
    }
}
