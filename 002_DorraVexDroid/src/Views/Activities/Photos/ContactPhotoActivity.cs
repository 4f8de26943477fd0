/*
 * Shows a contact's photos in a horizontal strip that moves one photo at a time, with a close
 * button. DoOnCreate finds the views and configures the list. DoBind then binds the list's items
 * and the close click to the view model, using the fields that DoOnCreate assigns, so it depends
 * on DoOnCreate having run first.
 */
using Android.App;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using DorraVex.Core.ViewModels.Contacts;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Abstractions;
using DorraVex.Droid.Views.Controls;

namespace DorraVex.Droid.Views.Activities.Photos
{
    [Activity(ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class ContactPhotoActivity : BaseActivity<ContactPhotoViewModel>
    {
        private global::Android.Widget.ImageView closeImageView;
        private CustomRecyclerView recyclerView;
        private LinearLayoutManager layoutManager;

        public ContactPhotoActivity() : base(Resource.Layout.activity_contact_photo) { }

        protected override void DoOnCreate(global::Android.OS.Bundle bundle)
        {
            base.DoOnCreate(bundle);

            this.closeImageView = FindViewById<global::Android.Widget.ImageView>(Resource.Id.imageview_close);
            this.recyclerView = FindViewById<CustomRecyclerView>(Resource.Id.recyclerview);
            // The adapter receives the activity's binding context, which it uses to bind the item
            // views it creates.
            this.recyclerView.Adapter = new RecycleViewBindableAdapter(this.BindingContext);
            this.layoutManager = new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false);
            this.recyclerView.SetLayoutManager(this.layoutManager);

            // PagerSnapHelper makes each fling settle on a single item, so the horizontal list
            // behaves like a pager.
            var snapHelper = new PagerSnapHelper();
            snapHelper.AttachToRecyclerView(this.recyclerView);

            // Items of type ContactPhotoItemViewModel are inflated from item_contact_photo and
            // held by ContactPhotoViewHolder; an item of any other type has no registered template
            // here.
            this.recyclerView.ItemTemplateSelector = new TemplateSelector()
                .AddElement<ContactPhotoItemViewModel, ContactPhotoViewHolder>(Resource.Layout.item_contact_photo);
        }

        protected override void DoBind()
        {
            base.DoBind();
            var bindingSet = this.CreateBindingSet<ContactPhotoActivity, ContactPhotoViewModel>();

            bindingSet.Bind(this.recyclerView).For(v => v.ItemsSource).To(vm => vm.Items);
            bindingSet.Bind(this.closeImageView).For(v => v.BindClick()).To(vm => vm.CloseCommand);
            
            // None of the bindings declared above take effect until Apply runs.
            bindingSet.Apply();
        }
    }
}
