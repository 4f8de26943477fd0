/*
 * Extension helpers that fill, replace or merge collections, wrap sequences in PageContainer, and
 * format or search sequences. The methods share no state and can be called in any order.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Returns false if any items are found
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items) => items == null || !items.Any();

        /// <summary>
        /// Returns true if items are found
        /// </summary>
        public static bool IsNotNullNorEmpty<T>(this IEnumerable<T> items) => items != null && items.Any();

        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }

        /// <summary>
        /// Clears first and then appends in enumeration order, so the list ends holding exactly the
        /// given sequence.
        /// </summary>
        public static void ReplaceWith<T>(this IList<T> collection, IEnumerable<T> items)
        {
            collection.Clear();
            foreach (var item in items)
                collection.Add(item);
        }

        public static PageContainer<T> ToPageContainer<T>(this IEnumerable<T> collection) => new PageContainer<T>(collection);

        public static PageContainer<T> ToPageContainer<T>(this IEnumerable<T> collection, int totalCount) => new PageContainer<T>(collection, totalCount);

        /// <summary>
        /// Source entries win on key clashes, because an existing key is removed before being
        /// re-added; for example, parent {a:1} merged with {a:2} ends as {a:2}.
        /// </summary>
        public static void AddRange<TKey, TValue>(this Dictionary<TKey, TValue> parentDictionary, Dictionary<TKey, TValue> dictionary)
        {
            foreach (var item in dictionary)
            {
                if (parentDictionary.ContainsKey(item.Key))
                {
                    parentDictionary.Remove(item.Key);
                }

                parentDictionary.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Unlike the Dictionary overload, only keys missing from the parent are added, and
        /// existing parent values are kept. The update lambda runs only if another thread adds the
        /// key between the check and the call, and then the source value is used.
        /// </summary>
        public static void AddRange<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> parentDictionary, ConcurrentDictionary<TKey, TValue> dictionary)
        {
            foreach (var item in dictionary)
            {
                if (!parentDictionary.ContainsKey(item.Key))
                {
                    parentDictionary.AddOrUpdate(item.Key, item.Value, (key, value) => item.Value);
                }
            }
        }

        /// <summary>
        /// Joins the values with ", " so that {1, 2, 3} gives "1, 2, 3"; an empty sequence gives an
        /// empty string.
        /// </summary>
        public static string ToFormattedString(this IEnumerable<long> collection)
        {
            var builder = new StringBuilder();
            foreach (var item in collection)
            {
                if (builder.Length > 0)
                {
                    builder.Append(string.Format(@", {0}", item));
                }
                else
                {
                    builder.Append(item);
                }
            }

            return builder.ToString();
        }

        public static int[] FindAllIndexOf<T>(this IEnumerable<T> values, T val)
        {
            // Maps each item to its index, or -1 when it does not match, then drops the -1s; for
            // example, [x, y, x] searched for x gives [0, 2].
            return values.Select((item, i) => object.Equals(item, val) ? i : -1).Where(i => i != -1).ToArray();
        }

        public static void ForEach<T>(this IEnumerable<T> self, System.Action<T> action)
        {
            foreach (T element in self)
                action(element);
        }
    }
}
