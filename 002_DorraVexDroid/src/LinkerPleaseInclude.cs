/*
 * Keeps Android widget, MvvmCross, dialog and PDF viewer members in the linked app by naming them
 * in ordinary code. Each overload takes one type and touches the events, properties or methods
 * that bindings reach only by name, so static analysis sees a use of each. Every handler both
 * reads and writes its property, which keeps the getter and the setter. The methods are
 * independent: no state is shared and no call order matters.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using MvvmCross.Plugin.Messenger;
using Acr.UserDialogs;
using MvvmCross.Binding.BindingContext;
using AndroidX.AppCompat.Widget;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.IoC;
using PDFViewAndroid;

namespace DorraVex.Droid
{
	/// <summary>
	/// This class is never actually execute, but when Xamarin linking is enabled it does how to ensure types and properties
	/// are preserved in the deployed app
	/// It is never executed because of this code:
	/// if (Include)
	/// {
	///    new LinkerPleaseInclude();
	/// }
	/// </summary>
	public class LinkerPleaseInclude
	{
		public void Include(Button button)
		{
			// Appending an empty string reads and then assigns Text, so both accessors of the
			// property are kept along with the Click event.
			button.Click += (s, e) => button.Text = button.Text + "";
			button.LongClick += (s, e) => button.ContentDescription = button.ContentDescription + "";
		}

		public void Include(CheckBox checkBox)
		{
			// Negating Checked inside the CheckedChange handler uses the getter and the setter of
			// Checked in one expression.
			checkBox.CheckedChange += (sender, args) => checkBox.Checked = !checkBox.Checked;
		}

		public void Include(Switch @switch)
		{
			@switch.CheckedChange += (sender, args) => @switch.Checked = !@switch.Checked;
		}

		public void Include(View view)
		{
			view.Click += (sender, e) => view.ContentDescription = view.ContentDescription + "";
			view.LongClick += (sender, e) => view.ContentDescription = view.ContentDescription + "";
		}

		public void Include(TextView text)
		{
			text.AfterTextChanged += (sender, args) => text.Text = text.Text + "";
			// Hint is touched outside the handler, so its accessors are kept even if
			// AfterTextChanged is never raised.
			text.Hint = text.Hint + "";
		}

		public void Include(CheckedTextView text)
		{
			text.AfterTextChanged += (sender, args) => text.Text = text.Text + "";
			text.Hint = text.Hint + "";
		}

		public void Include(CompoundButton cb)
		{
			cb.CheckedChange += (sender, args) => cb.Checked = !cb.Checked;
		}

		public void Include(SeekBar sb)
		{
			// Progress and Max are both read and written, covering the two SeekBar properties a
			// binding is likely to target.
			sb.ProgressChanged += (sender, args) => sb.Progress = sb.Progress + 1;
			sb.Max = sb.Max - 1;
		}

		public void Include(RadioGroup radioGroup)
		{
			// Passing args.CheckedId to Check keeps the event-args property and the Check method
			// together.
			radioGroup.CheckedChange += (sender, args) => radioGroup.Check(args.CheckedId);
		}

		public void Include(RadioButton radioButton)
		{
			radioButton.CheckedChange += (sender, args) => radioButton.Checked = args.IsChecked;
		}

		public void Include(RatingBar ratingBar)
		{
			// Adding 0.0f keeps the expression a float read of Rating followed by a write back to
			// it.
			ratingBar.RatingBarChange += (sender, args) => ratingBar.Rating = 0.0f + ratingBar.Rating;
		}

		public void Include(Activity act)
		{
			act.Title = act.Title + "";
		}

		public void Include(INotifyCollectionChanged changed)
		{
			changed.CollectionChanged += (s, e) =>
			{
				// Formatting the five event-args properties reads each getter; the resulting
				// string is discarded.
				var test = string.Format("{0}{1}{2}{3}{4}", e.Action, e.NewItems, e.NewStartingIndex, e.OldItems,
					e.OldStartingIndex);
			};
		}

		public void Include(ICommand command)
		{
			command.CanExecuteChanged += (s, e) =>
			{
				// CanExecute and Execute are both named here, as command bindings call both.
				if (command.CanExecute(null))
					command.Execute(null);
			};
		}

		public void Include(MvxPropertyInjector injector)
		{
			// Calling the parameterless constructor keeps it for IoC construction by reflection.
			injector = new MvxPropertyInjector();
		}

		public void Include(INotifyPropertyChanged changed)
		{
			changed.PropertyChanged += (sender, e) =>
			{
				var test = e.PropertyName;
			};
		}

		public void Include(MvxTaskBasedBindingContext context)
		{
			context.Dispose();
			// Keeps both Dispose and the parameterless constructor of the binding context.
			new MvxTaskBasedBindingContext().Dispose();
		}

		public void Include(IUserDialogs dialogs)
		{
			// A single Alert call keeps that overload of IUserDialogs.
			dialogs.Alert("");
		}

		public void Include(AppCompatButton btn)
		{
			btn.Click += (o, e) => { };
			btn.LongClick += (s, e) => btn.ContentDescription = btn.ContentDescription + "";
		}

		public void Include(PDFView view)
		{
			// The chained FromFile, FromAsset and Show calls keep each of those three PDFView
			// methods.
			view.FromFile(string.Empty).FromAsset(string.Empty).Show();
		}
	}
}
