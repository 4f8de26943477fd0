using FluentValidation;
using DorraVex.Core.Resources;

namespace DorraVex.Core.Helpers.Validation.MortgageRequest
{
    /// <summary>
    /// Checks the passport series (4 digits), number (6 digits) and subdivision code (6 digits),
    /// then the personal tax number (12 digits) and the insurance number (11 digits). The two flags
    /// make the tax and insurance numbers required; when a flag is off, an empty value passes but a
    /// filled one must still be well formed.
    /// </summary>
    public class PassportInformationValidator : AbstractValidator<PassportInformation>
    {
        public PassportInformationValidator(bool isInnRequired, bool isSnilsRequired)
        {
            // Each field reports only its first failure, e.g. an empty series is "not given"
            // rather than also "wrong length".
            RuleLevelCascadeMode = CascadeMode.Stop;

            // "4012" and "40 12" both pass.
            RuleFor(passport => passport.SerialNumber)
                .NotEmpty().WithMessage(AppStrings.PassportSeriesNotSpecified)
                .Matches(@"^\d{2}\s?\d{2}$").WithMessage(AppStrings.PassportSeriesWrongFormat);

            RuleFor(passport => passport.PasportNumber)
                .NotEmpty().WithMessage(AppStrings.PassportNumberNotSpecified)
                .Matches(@"^\d{6}$").WithMessage(AppStrings.PassportNumberWrongFormat);

            RuleFor(passport => passport.Code)
                .NotEmpty().WithMessage(AppStrings.SubdivisionCodeNotSpecified)
                .Matches(@"^\d{6}$").WithMessage(AppStrings.SubdivisionCodeWrongFormat);

            if (isInnRequired)
            {
                RuleFor(passport => passport.Inn)
                    .NotEmpty().WithMessage(AppStrings.InnNotSpecified);
            }

            RuleFor(passport => passport.Inn)
                .Matches(@"^\d{12}$").WithMessage(AppStrings.InnWrongFormat)
                .When(passport => !string.IsNullOrEmpty(passport.Inn));

            if (isSnilsRequired)
            {
                RuleFor(passport => passport.Snils)
                    .NotEmpty().WithMessage(AppStrings.SnilsNotSpecified);
            }

            // "12345678901" and "123456789 01" both pass.
            RuleFor(passport => passport.Snils)
                .Matches(@"^\d{9}\s?\d{2}$").WithMessage(AppStrings.SnilsWrongFormat)
                .When(passport => !string.IsNullOrEmpty(passport.Snils));
        }
    }
}
