/*
 * Wraps a callback and runs it whenever OnLoadMore is called; the constructor passes the callback
 * to ThrowIfNull before storing it.
 */
using DorraVex.Core.Extensions;
using System;

namespace DorraVex.Droid.Listeners
{
    public class OnLoadMoreListener
    {
        private readonly Action onLoadMore;

        public OnLoadMoreListener(Action onLoadMore)
        {
            onLoadMore.ThrowIfNull(nameof(onLoadMore));
            this.onLoadMore = onLoadMore;
        }

        public void OnLoadMore() => onLoadMore.Invoke();
    }
}
