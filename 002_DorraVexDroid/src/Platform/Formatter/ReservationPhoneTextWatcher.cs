/*
 * Masks a phone field to a template such as "7 (###) ### ## ##", using the same steps as the
 * plus-sign variant but without its prefix checks past the second character. Any edit flagged in
 * BeforeTextChanged as a deletion is left untouched, so nothing is restored on delete. On
 * insertion, the first two characters are rewritten into the "7 (" prefix, and later template
 * literals are appended or inserted. isFormatting blocks re-entry from the watcher's own edits.
 */
using System;
using System.Linq;
using Android.Text;
using Java.Lang;

namespace DorraVex.Droid.Platform.Formatter
{
    public class ReservationPhoneTextWatcher : Java.Lang.Object, ITextWatcher
    {
        private readonly string _format;
        private bool isFormatting;
        private bool isDeleting;
        private const string DefaultTextFormat = "7 (###) ### ## ##";

        public ReservationPhoneTextWatcher(string format = DefaultTextFormat)
        {
            _format = format;
        }

        public void AfterTextChanged(IEditable s)
        {
            if (isFormatting || isDeleting) return;

            isFormatting = true;
            var digits = s.ToString().Length;
            if (digits < _format.Length)
            {
                if (digits == 1)
                {
                    // A first character of '+', '7' or '8' becomes "7 ". Any other character
                    // starts the area code, so '4' gives "7 (4".
                    var fchar = s.First();
                    if (_format.StartsWith("7"))
                    {
                        s.Clear();
                        switch (fchar)
                        {
                            case '+':
                            case '7':
                            case '8':
                                s.Append("7 ");
                                break;
                            default:
                                s.Append($"7 ({fchar}");
                                break;
                        }
                    }
                }
                else if (digits == 2)
                {
                    // The second character is taken as the first area-code digit with no check of
                    // the format or of the character itself.
                    var secondchar = s.ElementAt(digits - 1);
                    s.Clear();
                    s.Append($"7 ({secondchar}");
                }
                else if (_format.ElementAt(digits) != '#')
                {
                    s.Append(_format.ElementAt(digits));
                }
                else if (_format.ElementAt(digits - 1) != '#')
                {
                    s.Insert(digits - 1, _format, digits - 1, digits);
                }
            }

            isFormatting = false;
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
