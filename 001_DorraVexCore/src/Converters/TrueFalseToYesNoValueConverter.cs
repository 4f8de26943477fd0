using DorraVex.Core.Resources;

namespace DorraVex.Core.Converters
{
    /// <summary>
    /// Shows a flag as the answer "Да" or "Нет".
    /// </summary>
    public class TrueFalseToYesNoValueConverter : BaseValueConverter<bool, string>
    {
        public TrueFalseToYesNoValueConverter() : base(Convert) { }

        private static string Convert(bool value)
        {
            return value ? AppStrings.Yes : AppStrings.No;
        }
    }
}
