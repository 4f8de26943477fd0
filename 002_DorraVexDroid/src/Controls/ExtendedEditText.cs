/*
 * Clears focus from this EditText when Back reaches it before the input method, then lets the key
 * go on to its normal handling.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace DorraVex.Droid.Controls
{
	public class ExtendedEditText : EditText
	{
		public ExtendedEditText(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		public ExtendedEditText(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
		{
		}

		public ExtendedEditText(Context context) : base(context)
		{
		}

		public override bool OnKeyPreIme([GeneratedEnum] Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Back)
			{
				ClearFocus();
			}

			return base.OnKeyPreIme(keyCode, e);
		}
	}
}
