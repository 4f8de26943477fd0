using FluentValidation;
using DorraVex.Core.Resources;

namespace DorraVex.Core.Helpers.Validation.MortgageRequest
{
    /// <summary>
    /// The e-mail must be given and look like name@domain.zone. Validation stops at the first
    /// failed rule, so an empty e-mail gives one message.
    /// </summary>
    public class EmailValidator : AbstractValidator<EmailObject>
    {
        private const string EmailPattern = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

        public EmailValidator()
        {
            RuleLevelCascadeMode = CascadeMode.Stop;

            RuleFor(emailObject => emailObject.Email)
                .NotEmpty().WithMessage(AppStrings.EmailNotSpecified)
                .Matches(EmailPattern).WithMessage(AppStrings.EmailWrongFormat);
        }
    }
}
