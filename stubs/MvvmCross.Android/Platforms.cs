// Stand-in for MvvmCross's Android platform (MvvmCross.Platforms.Android.*): setup, application,
// activities and fragments, binding context, presenter and presentation attributes, as the Droid
// code calls them. Declarations only, for the Droid code's compile; nothing here runs.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Views
{
    public interface IMvxView : IMvxBindingContextOwner
    {
        object DataContext { get; set; }
        IMvxViewModel ViewModel { get; set; }
    }

    public interface IMvxViewsContainer
    {
        Type GetViewType(Type viewModelType);
    }
}

namespace MvvmCross.ViewModels
{
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType) { ViewModelType = viewModelType; }
        public Type ViewModelType { get; set; }
    }

    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance) : base(viewModelInstance?.GetType())
        {
            ViewModelInstance = viewModelInstance;
        }

        public IMvxViewModel ViewModelInstance { get; set; }
    }

    public sealed class MvxNullViewModel : MvxViewModel
    {
    }
}

namespace MvvmCross.Presenters.Attributes
{
    public abstract class MvxBasePresentationAttribute : Attribute
    {
        public Type ViewType { get; set; }
    }
}

namespace MvvmCross.Presenters.Hints
{
    public abstract class MvxPresentationHint
    {
    }
}

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    public abstract class MvxAndroidSetup
    {
        protected IEnumerable<Assembly> AndroidViewAssemblies => null;
        protected Context ApplicationContext => null;
        protected abstract IMvxApplication CreateApp();
        protected virtual void InitializeFirstChance() { }
        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }
        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => null;
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAndroidBindingContext : IMvxBindingContext, IMvxLayoutInflaterHolder
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }
    }

    public class MvxAndroidBindingContext : MvxTaskBasedBindingContext, IMvxAndroidBindingContext
    {
        /// <summary>
        /// Every argument is dropped here, so DataContext is not set to source; MvvmCross keeps the
        /// context and the inflater holder and uses source as the DataContext.
        /// </summary>
        public MvxAndroidBindingContext(Context droidContext, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null) { }
        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }
        public LayoutInflater LayoutInflater => null;
        /// <summary>
        /// BindingInflate gives null in this stub; MvvmCross inflates the layout and binds it to
        /// the DataContext.
        /// </summary>
        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot) => null;
    }

    public class MvxSimpleLayoutInflaterHolder : IMvxLayoutInflaterHolder
    {
        public MvxSimpleLayoutInflaterHolder(LayoutInflater layoutInflater) { LayoutInflater = layoutInflater; }
        public LayoutInflater LayoutInflater { get; }
    }

    public static class MvxAndroidBindingContextHelpers
    {
        public static IMvxAndroidBindingContext Current() => null;
    }

    public static class MvxBindingInflateExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot) => null;
    }
}

namespace MvvmCross.Platforms.Android.Binding
{
    public static class MvxAndroidPropertyBinding
    {
        public static string BindClick(this View view) => "Click";
        public static string BindVisible(this View view) => "Visible";
        public static string BindDrawableId(this global::Android.Widget.ImageView view) => "DrawableId";
        public static string BindMarginLeft(this View view) => "MarginLeft";
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    public class MvxListItemView : global::Android.Widget.FrameLayout
    {
        public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, ViewGroup parent, int templateId) : base(context) { }
        public View Content => null;
    }

    public static class MvxAttributeHelpers
    {
        public static int ReadListItemTemplateId(Context context, global::Android.Util.IAttributeSet attrs) => 0;
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    public abstract class MvxAndroidApplication : Application
    {
        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class MvxActivity : AndroidX.AppCompat.App.AppCompatActivity, IMvxView
    {
        public object DataContext { get; set; }
        public IMvxViewModel ViewModel { get; set; }
        public IMvxBindingContext BindingContext { get; set; }
        protected virtual void OnViewModelSet() { }
    }

    public class MvxActivity<TViewModel> : MvxActivity
        where TViewModel : class, IMvxViewModel
    {
        /// <summary>
        /// This ViewModel is a separate property here, not linked to the base one; in MvvmCross it
        /// reads and writes the base ViewModel through a cast.
        /// </summary>
        public new TViewModel ViewModel { get; set; }
        public MvxFluentBindingDescriptionSet<MvxActivity<TViewModel>, TViewModel> CreateBindingSet() => new MvxFluentBindingDescriptionSet<MvxActivity<TViewModel>, TViewModel>();
    }
}

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    public class MvxFragment : Fragment, IMvxView
    {
        public object DataContext { get; set; }
        public IMvxViewModel ViewModel { get; set; }
        public IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxFragment<TViewModel> : MvxFragment
        where TViewModel : class, IMvxViewModel
    {
        /// <summary>
        /// As in the activity stub, this property is not linked to the base ViewModel, as it is in
        /// MvvmCross.
        /// </summary>
        public new TViewModel ViewModel { get; set; }
        public MvxFluentBindingDescriptionSet<MvxFragment<TViewModel>, TViewModel> CreateBindingSet() => new MvxFluentBindingDescriptionSet<MvxFragment<TViewModel>, TViewModel>();
    }
}

namespace MvvmCross.Platforms.Android.Views.ViewPager
{
    public class MvxViewPagerFragmentInfo
    {
        /// <summary>
        /// Title and tag are dropped in this stub; MvvmCross stores them for the pager page.
        /// </summary>
        public MvxViewPagerFragmentInfo(string title, string tag, Type fragmentType, MvxViewModelRequest request)
        {
            FragmentType = fragmentType;
            Request = request;
        }

        public Type FragmentType { get; }
        public MvxViewModelRequest Request { get; }
    }

    public class MvxCachingFragmentStatePagerAdapter : FragmentStatePagerAdapter
    {
        /// <summary>
        /// The constructor keeps nothing, so FragmentsInfo stays null and Count is 0; MvvmCross
        /// stores the list and pages fragments from it.
        /// </summary>
        public MvxCachingFragmentStatePagerAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragmentsInfo) : base(fragmentManager) { }
        public List<MvxViewPagerFragmentInfo> FragmentsInfo { get; }
        public override int Count => 0;
        public override Fragment GetItem(int position) => null;
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    public static class MvxAndroidPresenterExtensions
    {
        /// <summary>
        /// FragmentJavaName gives null here; MvvmCross returns the fragment type's Java class name.
        /// </summary>
        public static string FragmentJavaName(this Type fragmentType) => null;
    }

    public interface IMvxAndroidViewPresenter
    {
    }

    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies) { }
        protected virtual FragmentActivity CurrentActivity => null;
        protected virtual FragmentManager CurrentFragmentManager => null;
        protected MvxViewModelRequest PendingRequest { get; set; }
        protected IMvxViewsContainer ViewsContainer => null;
        public virtual MvxBasePresentationAttribute GetPresentationAttribute(MvxViewModelRequest request) => null;
        public virtual MvxBasePresentationAttribute GetOverridePresentationAttribute(MvxViewModelRequest request, Type viewType) => null;
        public virtual MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType) => null;
        protected virtual Type GetCurrentActivityViewModelType() => null;
        protected virtual void ShowHostActivity(MvxFragmentPresentationAttribute attribute) { }
        protected virtual Task<bool> ShowViewPagerFragment(Type view, MvxViewPagerFragmentPresentationAttribute attribute, MvxViewModelRequest request) => Task.FromResult(false);
        protected virtual Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute) => Task.FromResult(false);
        protected virtual Fragment GetFragmentByViewType(Type type) => null;
        protected virtual bool TryPerformCloseFragmentTransaction(FragmentManager fragmentManager, MvxFragmentPresentationAttribute fragmentAttribute) => false;
        protected virtual Fragment FindFragmentInChildren(string fragmentName, FragmentManager fragManager) => null;
    }
}

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
    {
        public MvxFragmentPresentationAttribute() { }

        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = 0, bool addToBackStack = false, Type fragmentHostViewType = null)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
            FragmentHostViewType = fragmentHostViewType;
        }

        public Type ActivityHostViewModelType { get; set; }
        public Type FragmentHostViewType { get; set; }
        public int FragmentContentId { get; set; }
        public bool AddToBackStack { get; set; }
        public string Tag { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxViewPagerFragmentPresentationAttribute : MvxFragmentPresentationAttribute
    {
        public string Title { get; set; }
        public int ViewPagerResourceId { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxTabLayoutPresentationAttribute : MvxViewPagerFragmentPresentationAttribute
    {
        /// <summary>
        /// Only the title and both resource ids are stored here; MvvmCross also passes on the host
        /// view-model type, back-stack flag, host view type and cacheable flag.
        /// </summary>
        public MvxTabLayoutPresentationAttribute(string title, int viewPagerResourceId, int tabLayoutResourceId, Type activityHostViewModelType, bool addToBackStack, Type fragmentHostViewType, bool isCacheableFragment)
        {
            Title = title;
            ViewPagerResourceId = viewPagerResourceId;
            TabLayoutResourceId = tabLayoutResourceId;
        }

        public int TabLayoutResourceId { get; set; }
    }
}
