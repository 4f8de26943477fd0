using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;
using DorraVex.Core.Resources;

namespace DorraVex.Droid.Views.Controls.BottomSheets
{
    /// <summary>
    /// Adds or edits a change of the mortgage schedule in a month: either an early payment, which
    /// shortens the term or lowers the payment, or a new rate. Add hands returnResult the month,
    /// the payment (0 for a new rate), the rate (0 for a payment), whether the term is shortened
    /// and false; Delete, shown when the month already has a change, hands the change as it was
    /// and true. A rate or payment of -1 means the month has no change yet.
    /// </summary>
    public class AddEarlyMortgagePaymentSheet : BottomSheetDialog
    {
        private const string DateFormat = "MM.yyyy";

        private readonly DateTime _initialDate;
        private readonly Action<DateTime, int, float, bool, bool> _returnResult;
        private readonly float _rate;
        private readonly int _payment;
        private readonly bool _isMinTerm;
        private DateTime _date;

        private TextView _dateTextView;
        private RadioButton _paymentTypeRadioButton;
        private RadioButton _rateTypeRadioButton;
        private View _paymentLayout;
        private View _rateLayout;
        private EditText _paymentEditText;
        private EditText _rateEditText;
        private RadioButton _minTermRadioButton;
        private RadioButton _minPaymentRadioButton;
        private Button _addButton;

        public AddEarlyMortgagePaymentSheet(Context context, int themeResId, DateTime date,
            Action<DateTime, int, float, bool, bool> returnResult, float rate, int payment, bool isMinTerm)
            : base(context, themeResId)
        {
            _initialDate = date;
            _date = date;
            _returnResult = returnResult;
            _rate = rate;
            _payment = payment;
            _isMinTerm = isMinTerm;
        }

        /// <summary>
        /// A positive rate with no payment is a rate change, as the schedule's rows read it.
        /// </summary>
        private bool IsRateChange => _rate > 0 && _payment == 0;

        private bool HasChange => _rate >= 0 || _payment >= 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.bottom_sheet_add_early_mortgage_payment);

            FindViewById<TextView>(Resource.Id.early_payment_date_label_text_view).Text = AppStrings.PaymentDateString;
            _dateTextView = FindViewById<TextView>(Resource.Id.early_payment_date_text_view);
            _dateTextView.Click += DateClick;

            _paymentTypeRadioButton = FindViewById<RadioButton>(Resource.Id.early_payment_type_payment_radio_button);
            _rateTypeRadioButton = FindViewById<RadioButton>(Resource.Id.early_payment_type_rate_radio_button);
            _paymentLayout = FindViewById(Resource.Id.early_payment_payment_layout);
            _rateLayout = FindViewById(Resource.Id.early_payment_rate_layout);

            _paymentEditText = FindViewById<EditText>(Resource.Id.early_payment_payment_edit_text);
            FromToBottomSheet.SetNumber(_paymentEditText, _payment, true);
            _paymentEditText.TextChanged += (s, e) => UpdateView();

            _rateEditText = FindViewById<EditText>(Resource.Id.early_payment_rate_edit_text);
            _rateEditText.Text = _rate > 0 ? _rate.ToString(CultureInfo.InvariantCulture) : string.Empty;
            _rateEditText.TextChanged += (s, e) => UpdateView();

            _minTermRadioButton = FindViewById<RadioButton>(Resource.Id.early_payment_min_term_radio_button);
            _minPaymentRadioButton = FindViewById<RadioButton>(Resource.Id.early_payment_min_payment_radio_button);
            _minTermRadioButton.Checked = _isMinTerm;
            _minPaymentRadioButton.Checked = !_isMinTerm;

            _paymentTypeRadioButton.Checked = !IsRateChange;
            _rateTypeRadioButton.Checked = IsRateChange;
            _paymentTypeRadioButton.CheckedChange += (s, e) => UpdateView();

            _addButton = FindViewById<Button>(Resource.Id.early_payment_add_button);
            _addButton.Click += AddClick;

            var deleteButton = FindViewById(Resource.Id.early_payment_delete_button);
            deleteButton.Visibility = HasChange ? ViewStates.Visible : ViewStates.Gone;
            deleteButton.Click += DeleteClick;

            UpdateView();
        }

        /// <summary>
        /// Shows the fields of the kind of change chosen; Add is enabled once its amount is above 0.
        /// </summary>
        private void UpdateView()
        {
            var isPayment = _paymentTypeRadioButton.Checked;

            _dateTextView.Text = _date.ToString(DateFormat);
            _paymentLayout.Visibility = isPayment ? ViewStates.Visible : ViewStates.Gone;
            _rateLayout.Visibility = isPayment ? ViewStates.Gone : ViewStates.Visible;
            _addButton.Enabled = isPayment
                ? FromToBottomSheet.ParseNumber(_paymentEditText.Text) > 0
                : ParseRate(_rateEditText.Text) > 0;
        }

        /// <summary>
        /// Only the month counts; Android months are zero-based, so it is passed as Month - 1.
        /// </summary>
        private void DateClick(object sender, EventArgs e)
        {
            new DatePickerDialog(Context, (s, args) =>
            {
                _date = args.Date;
                UpdateView();
            }, _date.Year, _date.Month - 1, _date.Day).Show();
        }

        private void AddClick(object sender, EventArgs e)
        {
            Dismiss();

            if (_paymentTypeRadioButton.Checked)
            {
                _returnResult?.Invoke(_date, FromToBottomSheet.ParseNumber(_paymentEditText.Text), 0f, _minTermRadioButton.Checked, false);
            }
            else
            {
                _returnResult?.Invoke(_date, 0, ParseRate(_rateEditText.Text), false, false);
            }
        }

        /// <summary>
        /// The change is removed under the month it was opened for.
        /// </summary>
        private void DeleteClick(object sender, EventArgs e)
        {
            Dismiss();
            _returnResult?.Invoke(_initialDate, _payment, _rate, _isMinTerm, true);
        }

        /// <summary>
        /// Either decimal separator is accepted, so "7,5" and "7.5" both give 7.5; anything else
        /// gives 0.
        /// </summary>
        private static float ParseRate(string text)
        {
            return float.TryParse((text ?? string.Empty).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var rate)
                ? rate
                : 0f;
        }
    }
}
