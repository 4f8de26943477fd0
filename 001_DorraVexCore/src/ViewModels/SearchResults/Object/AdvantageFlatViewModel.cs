/*
 * Picks an icon name for a flat advantage from its string Id. The Id can be changed after
 * construction, and ImageName is worked out again on every read.
 */
using System;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
    public class AdvantageFlatViewModel : BasePageModel
    {
        public string Id { get; set; }

        public string ImageName
        {
            get
            {
                // The checks are exact string comparisons, so values such as "01" or " 1" do not
                // match. Any unlisted or null Id falls through to "ic_star_red".
                if (Id == "1") return "ic_adv_attic";
                if (Id == "3") return "ic_adv_balcony_french";
                if (Id == "9") return "ic_adv_bedroom_master";
                if (Id == "12") return "ic_adv_city_villa";
                if (Id == "5") return "ic_adv_fireplace";
                if (Id == "13") return "ic_adv_free_plan";
                if (Id == "10") return "ic_adv_garden_front";
                if (Id == "6") return "ic_adv_garden_winter";
                if (Id == "15") return "ic_adv_park";
                if (Id == "2") return "ic_adv_terrace";
                if (Id == "14") return "ic_adv_two_levels";
                if (Id == "8") return "ic_adv_view_water";

                if (Id == "4") return "ic_adv_sauna";
                if (Id == "7") return "ic_adv_window_bath";
                if (Id == "16") return "ic_adv_window_bow";
                if (Id == "11") return "ic_adv_window_panorama";

                return "ic_star_red";
            }
        }

        public AdvantageFlatViewModel(string id, string title)
        {
            Id = id;
            // Title is not declared in this class, so it is inherited from BasePageModel.
            Title = title;
        }
    }
}
