namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// Sort screen types that go in SortNavigationArgs.SortType; SortViewModel hands the number to
    /// ISearchObjectsManager.GetSortParams to choose the set of sort options. Search results pass
    /// 1 (buildings) and 2 (flats) as plain numbers.
    /// </summary>
    public static class SortNavigationType
    {
        /// <summary>
        /// The deals list: the applications' sort options (client, object, deal cost, stage).
        /// </summary>
        public const int MultiSelection = 6;
    }
}
