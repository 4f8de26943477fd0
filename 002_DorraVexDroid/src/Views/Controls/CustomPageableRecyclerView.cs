using System;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using DorraVex.Droid.Listeners;

namespace DorraVex.Droid.Views.Controls
{
    /// <summary>
    /// List that asks for the next page: scrolling down to its last rows runs LoadMoreCommand
    /// (bindable, e.g. to a feed's LoadNextPageCommand) when the command can run.
    /// </summary>
    public class CustomPageableRecyclerView : CustomRecyclerView
    {
        /// <summary>
        /// How many rows before the last one the next page is asked for.
        /// </summary>
        private const int LoadMoreOffset = 1;

        public CustomPageableRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CustomPageableRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected CustomPageableRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ICommand LoadMoreCommand { get; set; }

        private void Initialize()
        {
            AddOnScrollListener(new RecyclerViewOnScrollChangedListener(OnListScrolled));
        }

        private void OnListScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            // Only a scroll toward the end asks for more.
            if (dy <= 0 || !(GetLayoutManager() is LinearLayoutManager layoutManager))
            {
                return;
            }

            if (layoutManager.FindLastVisibleItemPosition() >= layoutManager.ItemCount - 1 - LoadMoreOffset
                && LoadMoreCommand?.CanExecute(null) == true)
            {
                LoadMoreCommand.Execute(null);
            }
        }
    }
}
