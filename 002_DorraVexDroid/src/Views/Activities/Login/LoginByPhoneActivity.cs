/*
 * Signs in by phone number. DoOnCreate looks up the views and attaches the phone text watcher and
 * the clear handler. DoBind ties those views to LoginViewModel's description, phone text,
 * clear-button visibility, code request and the skip, partner and trial commands. DoOnDestroy
 * detaches the clear handler. The fields are filled in DoOnCreate and then read by DoBind and the
 * click handler, so the lookups must happen first.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using DorraVex.Core.ViewModels.Login;
using DorraVex.Droid.Converters;
using DorraVex.Droid.Platform.Formatter;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Login
{
    /// <summary>
    /// The sign-in screen for LoginViewModel. The number is typed into a "+7 (###) ### ## ##"
    /// mask, the form LoginViewModel prefills; the calculator opened by "skip" is placed in its
    /// fragment_container.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    public class LoginByPhoneActivity : BaseActivity<LoginViewModel>
    {
        /// <summary>
        /// What the phone field falls back to when cleared, so the prefix cannot be lost.
        /// </summary>
        private const string PhonePrefix = "+7 ";

        /// <summary>
        /// Set by the lookups in DoOnCreate; null until then.
        /// </summary>
        private EditText _phoneEditText;
        private View _clearButton;
        private TextView _descriptionTextView;
        private Button _receiveCodeButton;
        private View _skipButton;
        private View _becomePartnerButton;
        private View _trialButton;

        public LoginByPhoneActivity() : base(Resource.Layout.activity_login_by_phone)
        {
        }

        protected override void DoOnCreate(Bundle bundle)
        {
            base.DoOnCreate(bundle);

            _phoneEditText = FindViewById<EditText>(Resource.Id.login_phone_edit_text);
            _clearButton = FindViewById(Resource.Id.login_clear_button);
            _descriptionTextView = FindViewById<TextView>(Resource.Id.login_description_text_view);
            _receiveCodeButton = FindViewById<Button>(Resource.Id.login_receive_code_button);
            _skipButton = FindViewById(Resource.Id.login_skip_button);
            _becomePartnerButton = FindViewById(Resource.Id.login_become_partner_button);
            _trialButton = FindViewById(Resource.Id.login_trial_button);

            // Every change to the field, typed or set in code, passes through this watcher.
            _phoneEditText.AddTextChangedListener(new PhoneTextWatcher());
            // Paired with the -= in DoOnDestroy.
            _clearButton.Click += OnClearButtonClick;
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<LoginByPhoneActivity, LoginViewModel>();
            set.Bind(_descriptionTextView).For(v => v.Text).To(vm => vm.Description);
            // LoginData holds the field's text as shown, so the clear button's visibility below is
            // worked out from that same text.
            set.Bind(_phoneEditText).For(v => v.Text).To(vm => vm.LoginData);
            // The clear button shows only once more than the bare prefix is typed.
            set.Bind(_clearButton).For(v => v.Visibility).To(vm => vm.LoginData).WithConversion(PhoneInputToVisibilityConverter.Instance);
            set.Bind(_receiveCodeButton).For(v => v.BindClick()).To(vm => vm.ReceiveCodeCommand);
            // The button can be tapped only while CanReceiveCode is true; its command is bound on
            // the line above.
            set.Bind(_receiveCodeButton).For(v => v.Enabled).To(vm => vm.CanReceiveCode);
            set.Bind(_skipButton).For(v => v.BindClick()).To(vm => vm.SkipCommand);
            set.Bind(_becomePartnerButton).For(v => v.BindClick()).To(vm => vm.BecomePartnerCommand);
            set.Bind(_trialButton).For(v => v.BindClick()).To(vm => vm.TrialCommand);
            // Nothing is bound until Apply runs.
            set.Apply();
        }

        protected override void DoOnDestroy()
        {
            // Removed before the base teardown, so the button no longer calls into this activity.
            _clearButton.Click -= OnClearButtonClick;

            base.DoOnDestroy();
        }

        private void OnClearButtonClick(object sender, EventArgs e)
        {
            // Setting Text notifies the watcher and the binding as typing does, so LoginData
            // becomes "+7 " and the clear button hides.
            _phoneEditText.Text = PhonePrefix;
            // PhonePrefix.Length is 3, so the caret lands after the space and the next digit
            // follows the prefix.
            _phoneEditText.SetSelection(PhonePrefix.Length);
        }
    }
}
