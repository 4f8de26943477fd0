/*
 * Rewrites the text of an Android editable as a grouped whole number after each edit. Spaces are
 * stripped, the rest is parsed as a decimal, and the value is written back with a space between
 * each group of three digits. A guard flag stops the watcher from reformatting its own Clear and
 * Append calls.
 */
using System.Globalization;
using Android.Runtime;
using Android.Text;
using Java.Lang;

namespace DorraVex.Droid.Platform.Formatter
{
    public class NumberTextWatcher : Java.Lang.Object, ITextWatcher
    {
        private readonly NumberFormatInfo _nfi;
        /// <summary>
        /// The pattern has no fractional part, so, for example, 1234567 is written as "1 234 567",
        /// and zero still shows as "0".
        /// </summary>
        private const string _defaultTextFormat = "###,###,###,###,##0";
        private bool _isFormatting = false;

        public NumberTextWatcher()
        {
            _nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            _nfi.NumberGroupSeparator = " ";
            _nfi.NumberDecimalSeparator = ",";
        }
        
        public void AfterTextChanged(IEditable s)
        {
            if (_isFormatting)
                return;

            // Parsing uses the current culture rather than _nfi. Text that fails to parse is left
            // as typed.
            if (decimal.TryParse(s.ToString().Replace(" ", string.Empty), out var price))
            {
                _isFormatting = true;
                s.Clear();
                s.Append(price.ToString(_defaultTextFormat, _nfi));
                _isFormatting = false;
            }
        }

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
        }

        public void OnTextChanged(ICharSequence s, int start, int before, int count)
        {
        }
    }
}
