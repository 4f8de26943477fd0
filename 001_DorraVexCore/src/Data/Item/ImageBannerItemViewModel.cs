/*
 * Feed item that shows a banner image; selecting it passes the stored offer id, developer id,
 * developer name and end date to a delegate supplied by the caller.
 */
using System.Threading.Tasks;
using DorraVex.Core.ViewModels.Abstractions;
using System;

namespace DorraVex.Core.Data.Item
{
    public class ImageBannerItemViewModel : FeedItemViewModel
    {

        public string ImageUrl { get; private set; }

        public readonly Func<int, int, string, string, Task> ImageSelectedFunc;

        private int _offerId;
        private string _developer;
        private int _developerId;
        private string _dateEnd;


        public ImageBannerItemViewModel(string imageUrl, int offerId, int developerId, string dateEnd, string developer,
            Func<int, int, string, string, Task> imageSelectedFunc)
        {
            this.ImageUrl = imageUrl;
            this._offerId = offerId;
            this._developerId = developerId;
            this._dateEnd = dateEnd;
            this._developer = developer;
            this.ImageSelectedFunc = imageSelectedFunc;
        }

        protected override Task SelectAsync()
        {
            // Arguments are passed in the order offer id, developer id, developer, end date, which
            // differs from the constructor's order. The delegate must be set; only a null returned
            // task is replaced by a completed one.
            return ImageSelectedFunc.Invoke(_offerId, _developerId, _developer, _dateEnd) ?? Task.CompletedTask;
        }
    }
}
