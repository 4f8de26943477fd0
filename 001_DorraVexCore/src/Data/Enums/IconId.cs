namespace DorraVex.Core.Data.Enums
{
    /// <summary>
    /// Launcher icons, by the id the server gives (getIconID). Standart, 0, is also what is
    /// stored before the icon is ever changed.
    /// </summary>
    public enum IconId
    {
        Standart = 0,
        Snowman = 1
    }
}
