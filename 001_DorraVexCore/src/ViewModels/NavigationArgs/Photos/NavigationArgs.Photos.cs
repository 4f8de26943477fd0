/*
 * Describes what a photo detail screen shows: the URL array, the index shown first, optional
 * per-image comments, the titles, and the property type used for sharing.
 */
using DorraVex.Core.Data.Enums;
using System.Collections.Generic;

namespace DorraVex.Core.ViewModels.NavigationArgs.Photos
{
    public class PhotoDetailsNavigationArgs
    {
        /// <summary>
        /// Every parameter is optional and urls is params, so callers can list URLs as trailing
        /// arguments. With none passed, Urls is an empty array, and SelectedIndex defaults to 0.
        /// </summary>
        public PhotoDetailsNavigationArgs(int selectedIndex = 0, bool rotate = false, bool fromFlatDetatils = false, IEnumerable<string> comments = null, string title = null,
            string subtitle = null,
            PropertyType propertyType = PropertyType.Flat, params string[] urls)
        {
            SelectedIndex = selectedIndex;
            Urls = urls;
            Rotate = rotate;
            FromFlatDetatils = fromFlatDetatils;
            Comments = comments;
            Title = title;
            Subtitle = subtitle;
            SharePropertyType = propertyType;
        }

        /// <summary>
        /// For floor plans: floorTitles gives one caption per image and becomes Comments, header
        /// and subheader become Title and Subtitle.
        /// </summary>
        public PhotoDetailsNavigationArgs(int selectedIndex, IEnumerable<string> floorTitles, string header, string subheader,
            PropertyType propertyType, string[] imagesUrl)
            : this(selectedIndex, false, false, floorTitles, header, subheader, propertyType, imagesUrl)
        {
        }

        public int SelectedIndex { get; }

        /// <summary>
        /// The floor-plan constructor passes its array straight into the params slot, so Urls is
        /// that same array rather than a copy.
        /// </summary>
        public string[] Urls { get; }

        public bool Rotate { get; }

        public bool FromFlatDetatils { get; }

        public IEnumerable<string> Comments { get; }

        public string Title { get; }

        public string Subtitle { get; }

        /// <summary>
        /// Set from propertyType, which defaults to PropertyType.Flat in the main constructor.
        /// </summary>
        public PropertyType SharePropertyType { get; }
    }
}
