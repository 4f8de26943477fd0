/*
 * Inserts separator characters from a template such as "###-###-###" into an EditText as the user
 * types. To avoid re-entry, the watcher detaches itself from the EditText while it edits and
 * attaches again afterwards, so the EditText passed in must be the one the watcher is registered
 * on. Deletions flagged in BeforeTextChanged are left unformatted.
 */
using System.Linq;
using Android.Text;
using Android.Widget;
using Java.Lang;

namespace DorraVex.Droid.Platform.Formatter
{
    public class SeparateFormatTextWatcher : Java.Lang.Object, ITextWatcher
    {
        private readonly string _format;
        private readonly EditText _editText;
        private bool isFormatting;
        private bool isDeleting;
        private const string DefaultTextFormat = "###-###-###";

        public SeparateFormatTextWatcher(EditText editText, string format = DefaultTextFormat)
        {
            _format = format;
            _editText = editText;
        }

        public void AfterTextChanged(IEditable text)
        {
            if (isFormatting || isDeleting)
                return;

            var digits = text.ToString().Length;
            if (digits < _format.Length)
            {
                _editText.RemoveTextChangedListener(this);
                // A literal at the next position is appended at once, so "123" becomes "123-".
                if (_format.ElementAt(digits) != '#')
                {
                    text.Append(_format.ElementAt(digits));
                }
                else if (digits > 0 && _format.ElementAt(digits - 1) != '#')
                {
                    var separator = _format.ElementAt(digits - 1);
                    text.Insert(digits - 1, separator.ToString());
                }
                _editText.AddTextChangedListener(this);
            }
        }

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
            isDeleting = count > after;
        }

        public void OnTextChanged(ICharSequence s, int start, int before, int count)
        {
        }
    }
}
