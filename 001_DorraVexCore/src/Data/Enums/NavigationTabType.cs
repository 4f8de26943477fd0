namespace DorraVex.Core.Data.Enums
{
    /// <summary>
    /// Bottom tabs by their pager position, the number a TabNavigationMessage carries.
    /// </summary>
    public enum NavigationTabType
    {
        Basket = 1
    }
}
