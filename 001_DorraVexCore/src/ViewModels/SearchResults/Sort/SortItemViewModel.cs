/*
 * Pairs a SortType with a sort direction for a selectable sort list. It renders the pair as a
 * Russian caption made of a fixed prefix, a direction word and then the field name. Example: Price
 * with Ascension true gives "Отсортировано по возрастанию цены".
 */
using System.Text;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Sort
{
    public class SortItemViewModel : SelectableFeedItemViewModel<SortType>
    {
        /// <summary>
        /// Settable so that a selected item's direction can be flipped in place.
        /// </summary>
        public bool Ascension { get; set; }

        public SortItemViewModel(SortType sortType, string title, bool ascension, bool selected) : base(sortType, title,
            selected)
        {
            Ascension = ascension;
        }

        public string ToTextPresentation()
        {
            var sb = new StringBuilder();
            sb.Append("Отсортировано по ");
            sb.Append(Ascension ? "возрастанию " : "убыванию ");
            // A SortType other than these four leaves only the prefix and the direction word,
            // ending with a space.
            switch (Entity)
            {
                case SortType.Price:
                    sb.Append("цены");
                    break;
                case SortType.Area:
                    sb.Append("площади");
                    break;
                case SortType.DateCompletion:
                    sb.Append("срока сдачи");
                    break;
                case SortType.Floor:
                    sb.Append("номера этажа");
                    break;
            }

            return sb.ToString();
        }
    }
}
