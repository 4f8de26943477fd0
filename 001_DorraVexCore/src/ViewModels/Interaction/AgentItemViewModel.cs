using System.Linq;
using DorraVex.Core.Data.Entity.Interaction;

namespace DorraVex.Core.ViewModels.Interaction
{
    /// <summary>
    /// An agent of the black list: full name as "Last First Middle", INN and organization.
    /// </summary>
    public class AgentItemViewModel
    {
        public string FullName { get; private set; }
        public string Inn { get; private set; }
        public string Organization { get; private set; }

        public AgentItemViewModel(AgentEntity entity)
        {
            // Missing parts of the name are left out rather than shown as double spaces.
            FullName = string.Join(" ", new[] { entity.LastName, entity.Name, entity.SecondName }
                .Where(part => !string.IsNullOrWhiteSpace(part)));
            Inn = entity.INN;
            Organization = entity.Organization;
        }
    }
}
