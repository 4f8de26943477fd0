/*
 * Contract for video items with Expand and Hide operations.
 */
namespace DorraVex.Core.ViewModels.VideoLessons
{
    public interface IVideoItem
    {
        void Expand();
        void Hide();
    }
}
