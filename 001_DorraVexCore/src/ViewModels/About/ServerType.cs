namespace DorraVex.Core.ViewModels.About
{
    /// <summary>
    /// The server a tester picks on the about page; the value is the picker's position.
    /// </summary>
    public enum ServerType
    {
        Production,
        Test
    }
}
