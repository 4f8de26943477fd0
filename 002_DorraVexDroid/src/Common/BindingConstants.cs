/*
 * Holds the string names of custom binding targets, so each binding refers to them through one
 * shared constant.
 */
namespace DorraVex.Droid.Common
{
    public static class BindingConstants
    {
        public const string BackgroundColor = "BackgroundColor";
        public const string TextColor = "CustomTextColor";
        public const string ImageViewAsyncUrl = "ImageViewAsyncUrl";
        public const string Font = "FontFamily";
    }
}
