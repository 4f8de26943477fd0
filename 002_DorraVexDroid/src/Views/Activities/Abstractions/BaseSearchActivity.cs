using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Droid.Views.Activities.Abstractions
{
    /// <summary>
    /// Titled activity with a search field bound to the view model's QueryString; the keyboard's
    /// search key runs SearchCommand and the clear button CleanQueryCommand.
    /// </summary>
    public abstract class BaseSearchActivity<TViewModel> : BaseActivityTitled<TViewModel>
        where TViewModel : BasePageModel, ISearchViewModel
    {
        private EditText _searchEditText;
        private View _clearButton;

        protected BaseSearchActivity(int resourceId) : base(resourceId)
        {
        }

        protected override void DoOnCreate(Bundle bundle)
        {
            base.DoOnCreate(bundle);

            _searchEditText = FindViewById<EditText>(Resource.Id.search_et);
            _clearButton = FindViewById(Resource.Id.search_clear_button);

            _searchEditText.EditorAction += OnSearchEditorAction;
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<BaseSearchActivity<TViewModel>, TViewModel>();
            set.Bind(_searchEditText).For(v => v.Text).To(vm => vm.QueryString);
            set.Bind(_clearButton).For(v => v.BindClick()).To(vm => vm.CleanQueryCommand);
            set.Apply();
        }

        protected override void DoOnDestroy()
        {
            _searchEditText.EditorAction -= OnSearchEditorAction;

            base.DoOnDestroy();
        }

        private void OnSearchEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Other actions, such as Enter on a hardware keyboard, are left to the field.
            e.Handled = e.ActionId == ImeAction.Search;
            if (e.Handled)
            {
                ExecuteCommand(vm => vm.SearchCommand);
            }
        }
    }
}
