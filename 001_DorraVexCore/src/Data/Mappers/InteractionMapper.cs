/*
 * Copies interaction, FAQ and agent DTOs into entities field by field. The list forms carry only
 * an identifier and a short label (Name or Question). The detail forms add the body text (Text or
 * Answer), so a caller maps list rows and a single opened item with different overloads.
 */
using DorraVex.Core.Data.DTO.Interaction;
using DorraVex.Core.Data.Entity.Interaction;

namespace DorraVex.Core.Data.Mappers
{
    public static class InteractionMapper
    {
        public static InteractionListEntity Map(this InteractionListDto dto)
        {
            return new InteractionListEntity
            {
                Id = dto.Id,
                Name = dto.Name
            };
        }

        public static InteractionEntity Map(this InteractionDto dto)
        {
            return new InteractionEntity
            {
                Id = dto.Id,
                Name = dto.Name,
                Text = dto.Text
            };
        }

        public static FaqListEntity Map(this FaqListDto dto)
        {
            return new FaqListEntity
            {
                Id = dto.Id,
                Question = dto.Question
            };
        }

        public static FaqEntity Map(this FaqDto dto)
        {
            return new FaqEntity
            {
                Id = dto.Id,
                Question = dto.Question,
                Answer = dto.Answer
            };
        }

        /// <summary>
        /// Agents are mapped without any identifier field. The entity holds only the INN, the three
        /// name parts and the organization copied from the DTO.
        /// </summary>
        public static AgentEntity Map(this AgentDto dto)
        {
            return new AgentEntity
            {
                INN = dto.INN,
                LastName = dto.LastName,
                Name = dto.Name,
                Organization = dto.Organization,
                SecondName = dto.SecondName
            };
        }
    }
}
