/*
 * Masks a phone field to a template such as the default "+7 (###) ### ## ##" as the user types.
 * BeforeTextChanged records whether an edit removes characters. AfterTextChanged then either
 * resets a nearly empty field to "+7 ", or, for an insertion, rewrites the first characters into
 * the "+7 (" prefix and adds template literals at later positions. The isFormatting flag keeps the
 * watcher from reacting to its own Clear, Append and Insert calls.
 */
using System.Linq;
using Android.Text;
using Java.Lang;

namespace DorraVex.Droid.Platform.Formatter
{
    public class PhoneTextWatcher : Java.Lang.Object, ITextWatcher
    {
        private readonly string _format;
        private bool isFormatting;
        private bool isDeleting;
        private const string DefaultTextFormat = "+7 (###) ### ## ##";

        public PhoneTextWatcher(string format = DefaultTextFormat)
        {
            _format = format;
        }

        public void AfterTextChanged(IEditable s)
        {
            if (isFormatting)
                return;

            // While deleting, the mask is not rebuilt. Only a field cut below three characters is
            // reset, so the "+7 " prefix cannot be erased.
            if (isDeleting)
            {
                if (s.Length() < 3)
                {
                    isFormatting = true;
                    s.Clear();
                    s.Append("+7 ");
                    isFormatting = false;
                }
                return;
            }

            isFormatting = true;
            // This is the full text length, including prefix and separators, and it doubles as the
            // index of the next position in _format.
            var digits = s.ToString().Length;
            if (digits < _format.Length)
            {
                // For a "+7 " template, a first character of '+', '7' or '8' becomes just "+7 ".
                // Any other character starts the area code, so '9' gives "+7 (9".
                if (digits == 1)
                {
                    var fchar = s.First();
                    if (_format.StartsWith("+7 "))
                    {
                        s.Clear();
                        switch (fchar)
                        {
                            case '+':
                            case '7':
                            case '8':
                                s.Append("+7 ");
                                break;
                            default:
                                s.Append($"+7 ({fchar}");
                                break;
                        }
                    }
                }
                else if (digits == 2)
                {
                    // A second character other than '7' restarts the mask with it as the first
                    // area-code digit, so "+5" becomes "+7 (5".
                    var secondchar = s.ElementAt(digits - 1);
                    if (_format.StartsWith("+7 ") && secondchar != '7')
                    {
                        s.Clear();
                        s.Append($"+7 ({secondchar}");
                    }
                }
                else if (digits == 3)
                {
                    var threechar = s.ElementAt(digits - 1);
                    // 0x20 is a space, so the freshly written "+7 " prefix is kept. Any other
                    // third character is moved into the area code.
                    if (_format.StartsWith("+7 ") && threechar != 0x20)
                    {
                        s.Clear();
                        s.Append($"+7 ({threechar}");
                    }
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
            // An edit that replaces more characters than it adds counts as a deletion;
            // AfterTextChanged reads this flag.
            isDeleting = count > after;
        }

        public void OnTextChanged(ICharSequence s, int start, int before, int count)
        {
        }
    }
}
