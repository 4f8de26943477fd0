/*
 * Collects mortgage selection inputs and marks invalid fields by swapping their background
 * drawable. DoOnCreate finds the four edit texts and stores them in fields. DoBind connects four
 * write-only error properties to the view model's error strings. Each error setter dereferences
 * its stored field, so DoOnCreate must assign the fields before any binding value arrives. The
 * initial and monthly payment fields also move the caret to the end after every text change.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.MortgageSelection;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Fragments.MortgageSelection
{
    [Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, Theme = "@style/AppTheme", WindowSoftInputMode = SoftInput.AdjustPan)]
    public class MortgageSelectionActivity : BaseActivityTitled<MortgageSelectionViewModel>
    {
        /// <summary>
        /// These fields are assigned in DoOnCreate and used by the error setters. They stay null
        /// until then.
        /// </summary>
        TextInputEditText _initialPaymentEditText;
        TextInputEditText _monthlyPaymentEditText;
        TextInputEditText _creditTermEditText;
        TextInputEditText _rateEditText;

        /// <summary>
        /// A null or empty error restores background_input_edit, and any other text switches to
        /// background_field_error. The message text itself is never displayed here.
        /// </summary>
        public string InitialPaymentError
        {
            set => _initialPaymentEditText.SetBackgroundResource(value.IsNullOrEmpty() 
                ? Resource.Drawable.background_input_edit 
                : Resource.Drawable.background_field_error);
        }
        
        public string MonthlyPaymentError
        {
            set => _monthlyPaymentEditText.SetBackgroundResource(value.IsNullOrEmpty()
                ? Resource.Drawable.background_input_edit
                : Resource.Drawable.background_field_error);
        }
        
        public string CreditTermError
        {
            set => _creditTermEditText.SetBackgroundResource(value.IsNullOrEmpty()
                ? Resource.Drawable.background_input_edit
                : Resource.Drawable.background_field_error);
        }
        
        public string RateError
        {
            set => _rateEditText.SetBackgroundResource(value.IsNullOrEmpty()
                ? Resource.Drawable.background_input_edit
                : Resource.Drawable.background_field_error);
        }

        public MortgageSelectionActivity() : base(Resource.Layout.activity_mortgage_selection)
        {
        }
        
        #region Lifecycle
        
        protected override void DoOnCreate(Bundle bundle)
        {
            base.DoOnCreate(bundle);

            _initialPaymentEditText = FindViewById<TextInputEditText>(Resource.Id.initialPaymentEditText);
            // After each change the caret is placed after the last character. For example, text
            // changed from "12" to "123" leaves the selection at index 3. The credit term and rate
            // fields get no such handler.
            _initialPaymentEditText.TextChanged += (s, e) => {
                _initialPaymentEditText.SetSelection((_initialPaymentEditText as EditText).Text.Length);
            };
            
            _monthlyPaymentEditText = FindViewById<TextInputEditText>(Resource.Id.monthlyPaymentEditText);
            _monthlyPaymentEditText.TextChanged += (s, e) => {
                _monthlyPaymentEditText.SetSelection((_monthlyPaymentEditText as EditText).Text.Length);
            };
            
            _creditTermEditText = FindViewById<TextInputEditText>(Resource.Id.creditTermEditText);            
            _rateEditText = FindViewById<TextInputEditText>(Resource.Id.interestRateEditText);
        }
        
        protected override void DoBind()
        {
            base.DoBind();
            
            using var set = CreateBindingSet();
            // Each binding targets this activity's own property by name, so a changed view-model
            // error string runs the matching setter above.
            set.Bind().For(nameof(InitialPaymentError)).To(vm => vm.InitialPaymentError);
            set.Bind().For(nameof(MonthlyPaymentError)).To(vm => vm.MonthlyPaymentError);
            set.Bind().For(nameof(CreditTermError)).To(vm => vm.CreditTermError);
            set.Bind().For(nameof(RateError)).To(vm => vm.RateError);
        }
        
        #endregion
    }
}
