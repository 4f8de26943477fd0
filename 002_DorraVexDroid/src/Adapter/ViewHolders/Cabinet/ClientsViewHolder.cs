/*
 * Fills a client list card. DoInit looks up four text views from the inflated layout. BindData
 * then binds them to a ClientsListItemViewModel, so the name, phone, email and letter badge follow
 * the bound item.
 */
using Android.Graphics;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.Cabinet.Clients;
using Android.Widget;

namespace DorraVex.Droid.Adapter.ViewHolders.Cabinet
{
    public class ClientsViewHolder : CardViewHolder
    {
        #region Controls

        private TextView nameLetter;
        private TextView name;
        private TextView phone;
        private TextView email;

        #endregion
        
        public ClientsViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            nameLetter = view.FindViewById<TextView>(Resource.Id.nameLetter);
            name = view.FindViewById<TextView>(Resource.Id.name);
            phone = view.FindViewById<TextView>(Resource.Id.phone);
            email = view.FindViewById<TextView>(Resource.Id.email);
        }

        public override void BindData()
        {
            base.BindData();

            // The fields used here are filled by DoInit, so the bindings must not be applied
            // before it has run.
            var set = this.CreateBindingSet<ClientsViewHolder, ClientsListItemViewModel>();
            set.Bind(nameLetter).To(vm => vm.FirstLetter);
            // This is a second binding on nameLetter: the first sets its text, and this one shows
            // the badge only for items whose IsFirst is true.
            set.Bind(nameLetter).For(v => v.BindVisible()).To(vm => vm.IsFirst);
            set.Bind(name).To(vm => vm.Name);
            set.Bind(phone).To(vm => vm.Phone);
            set.Bind(email).To(vm => vm.Email);

            set.Apply();
        }
    }
}
