/*
 * Feed item for a plan image that passes itself to an optional selection delegate; FillImageView
 * is set at construction and is false by default.
 */
using System;
using System.Threading.Tasks;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.Data.Item
{
    public class ImagePlanItemViewModel : FeedItemViewModel
    {
        public string ImageUrl { get; private set; }
        public bool FillImageView { get; }
        public readonly Func<ImagePlanItemViewModel, Task> imageSelectedFunc;

        public ImagePlanItemViewModel(string imageUrl, Func<ImagePlanItemViewModel, Task> imageSelectedFunc,
            bool fillImage = false)
        {
            ImageUrl = imageUrl;
            this.imageSelectedFunc = imageSelectedFunc;
            FillImageView = fillImage;
        }

        protected override Task SelectAsync()
        {
            // A missing delegate and a null returned task both yield Task.CompletedTask.
            return imageSelectedFunc?.Invoke(this) ?? Task.CompletedTask;
        }
    }
}
