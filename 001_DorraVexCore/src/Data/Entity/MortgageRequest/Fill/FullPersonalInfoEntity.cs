/*
 * Bundles the four personal-info parts into one holder whose getter-only properties are set once
 * in the constructor.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public class FullPersonalInfoEntity
    {
        public PersonalInfoEntity PersonalInfo { get; }
        public EducationEntity Education { get; }
        public ExperienceEntity Experience { get; }
        public FamilyEntity Family { get; }

        public FullPersonalInfoEntity(PersonalInfoEntity personalInfo, EducationEntity education,
            ExperienceEntity experience, FamilyEntity family)
        {
            // Arguments are stored as given with no null checks, so any part may be null.
            PersonalInfo = personalInfo;
            Education = education;
            Experience = experience;
            Family = family;
        }
    }
}
