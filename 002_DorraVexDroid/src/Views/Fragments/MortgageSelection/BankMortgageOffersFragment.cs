/*
 * Lists one bank's mortgage offers, each drawn as a card from item_mortgage_offers. A bindable
 * adapter shares the fragment's binding context. Its bind hook rewrites a link label in every
 * bound row with a two-coloured prompt. The first part of the prompt is dark grey and the second
 * part, naming the developer calculator, is green. The adapter is created and hooked before it is
 * attached, and the template selector is then set on the recycler view.
 */
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.MortgageSelection;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.MortgageSelection
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.cabinet_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mortgage_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(MortgageMainFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.basket_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(DorraVex.Droid.Views.Activities.Cabinet.BasketFragment))]
    public class BankMortgageOffersFragment : BaseFragmentTitled<BankMortgageOffersViewModel>
    {
        public BankMortgageOffersFragment() : base(Resource.Layout.fragment_bank_mortgage_offers)
        {
            HasSubtitleTextView = true;
        }
        
        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {   
            base.DoOnViewCreated(view, savedInstanceState);
            
            var adapter = new RecycleViewBindableAdapter(BindingContext);
            // This runs for every holder the adapter binds, so the styled text is rebuilt on each
            // bind. The position argument is not used.
            adapter.TuneHolderOnBind += (holder, position) =>
            {
                var part1 = new SpannableString("Для расчета по данной программе пройдите в ");
                var part1Color = new ForegroundColorSpan(Color.Rgb(42, 47, 53));
                // The span covers the whole part, from 0 to Length. ExclusiveExclusive keeps text
                // inserted at either edge from picking up the colour.
                part1.SetSpan(part1Color, 0, part1.Length(), SpanTypes.ExclusiveExclusive);
                var part2 = new SpannableString("Калькулятор застройщика");
                var part2Color = new ForegroundColorSpan(Color.Rgb(33, 160, 56));
                part2.SetSpan(part2Color, 0, part2.Length(), SpanTypes.ExclusiveExclusive);
                // ConcatFormatted joins the two parts and keeps each part's colour span, giving
                // one styled sequence.
                var text = TextUtils.ConcatFormatted(part1, part2);
                holder.ItemView.FindViewById<TextView>(Resource.Id.developer_calculator_link).TextFormatted = text;
            };
            
            var listView = view.FindViewById<MvxRecyclerView>(Resource.Id.mortgageOffersRecyclerView);
            listView.Adapter = adapter;
            // Only BankMortgageOfferItemViewModel is registered with the selector, so every item
            // in the bound collection is expected to be of that type.
            listView.ItemTemplateSelector = new TemplateSelector().AddElement<BankMortgageOfferItemViewModel, CardViewHolder>(Resource.Layout.item_mortgage_offers) as IMvxTemplateSelector;
        }
    }
}
