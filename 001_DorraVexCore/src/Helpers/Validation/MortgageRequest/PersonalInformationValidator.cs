using System.Linq;
using FluentValidation;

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

            RuleFor(person => person.Name).NotEmpty().WithMessage("Имя");
            RuleFor(person => person.Surname).NotEmpty().WithMessage("Фамилия");
            RuleFor(person => person.Patronymic).NotEmpty().WithMessage("Отчество");
            // The phone field starts as the "7 " prefix, which is not empty but still not a number.
            RuleFor(person => person.Phone)
                .NotEmpty().WithMessage("Телефон")
                .Must(phone => phone.Count(char.IsDigit) == PhoneDigitsCount).WithMessage("Телефон");
            RuleFor(person => person.Birthday).NotEmpty().WithMessage("Дата рождения");
            RuleFor(person => person.PaymentForm).NotEmpty().WithMessage("Форма оплаты");
            RuleFor(person => person.Gender).NotEmpty().WithMessage("Пол");
        }
    }
}
