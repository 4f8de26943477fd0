/*
 * Holds one page of items together with the feed's total count. The single-argument constructor
 * takes the total from the items themselves, and Transform maps the items to another type while
 * keeping the total.
 */
using System.Collections.Generic;
using System.Linq;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public class PageContainer<TItem>
    {
        public int TotalCount { get; set; }

        /// <summary>
        /// Throws if Items is still null, as it is after the parameterless constructor.
        /// </summary>
        public int ItemsCount => Items.Count;

        public List<TItem> Items { get; set; }

        public PageContainer()
        {
        }

        public PageContainer(IEnumerable<TItem> items)
        {
            Items = new List<TItem>(items);
            TotalCount = items.Count();
        }

        public PageContainer(IEnumerable<TItem> items, int totalCount)
        {
            Items = new List<TItem>(items);
            TotalCount = totalCount;
        }

        public PageContainer<V> Transform<V>(System.Func<TItem, V> transformFunction)
        {
            return new PageContainer<V>(Items.Select(transformFunction), TotalCount);
        }
    }
}
