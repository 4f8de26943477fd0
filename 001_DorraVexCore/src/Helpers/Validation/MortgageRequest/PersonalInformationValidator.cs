using System.Linq;
using FluentValidation;
using DorraVex.Core.Resources;

namespace DorraVex.Core.Helpers.Validation.MortgageRequest
{
    /// <summary>
    /// Every field is required. Each message names the missing field, so that callers can either
    /// show the first one or list them all after "укажите следующие данные клиента".
    /// </summary>
    public class PersonalInformationValidator : AbstractValidator<PersonalInformation>
    {
        /// <summary>
        /// A full Russian number: 7 and ten more digits, e.g. "7 (912) 345 67 89".
        /// </summary>
        private const int PhoneDigitsCount = 11;

        public PersonalInformationValidator()
        {
            RuleLevelCascadeMode = CascadeMode.Stop;

            RuleFor(person => person.Name).NotEmpty().WithMessage(AppStrings.FirstNameString);
            RuleFor(person => person.Surname).NotEmpty().WithMessage(AppStrings.SurnameString);
            RuleFor(person => person.Patronymic).NotEmpty().WithMessage(AppStrings.PatronymicString);
            // The phone field starts as the "7 " prefix, which is not empty but still not a number.
            RuleFor(person => person.Phone)
                .NotEmpty().WithMessage(AppStrings.PhoneString)
                .Must(phone => phone.Count(char.IsDigit) == PhoneDigitsCount).WithMessage(AppStrings.PhoneString);
            RuleFor(person => person.Birthday).NotEmpty().WithMessage(AppStrings.BirthdayString);
            RuleFor(person => person.PaymentForm).NotEmpty().WithMessage(AppStrings.PaymentFormString);
            RuleFor(person => person.Gender).NotEmpty().WithMessage(AppStrings.Gender);
        }
    }
}
