using System.Collections;

namespace DorraVex.Core.Converters
{
    /// <summary>
    /// Gives the number of items in a bound collection; no collection counts as 0.
    /// </summary>
    public class ObservableCollectionToIntCounterConverter : BaseValueConverter<ICollection, int>
    {
        public ObservableCollectionToIntCounterConverter() : base(Convert) { }

        private static int Convert(ICollection value)
        {
            return value?.Count ?? 0;
        }
    }
}
