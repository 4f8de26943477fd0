/*
 * Asynchronous contract for agent interaction. It covers interaction items, questions and ideas,
 * showroom and advertising-rule texts, video lessons, onboarding slides, an agent list, booking
 * and trial requests, FAQ, memos, and downloading a file with a token. Most operations return bool
 * success flags or typed collections.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO.FAQ;
using DorraVex.Core.Data.DTO.OnBoardings;
using DorraVex.Core.Data.DTO.VideoLessons;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Interaction;

namespace DorraVex.Core.Data.Managers.Interaction
{
    public interface IInteractionManager
    {
        Task<IReadOnlyList<InteractionListEntity>> GetInteractionListAsync();
        Task<InteractionEntity> GetInteractionAsync(int id);
        Task<bool> AskQuestionAsync(string question);

        /// <summary>
        /// The first four strings are required, and the rest are optional. When stars is omitted,
        /// it is -1. With this many adjacent string parameters, a positional call can silently swap
        /// values, so named arguments keep each value in its place.
        /// </summary>
        Task<bool> SendIdea(string phoneNumber,
                            string name,
                            string message,
                            string osVer,
                            string email = null,
                            string phoneModel = null,
                            string displaySize = null,
                            string manufacturer = null,
                            string installDate = null,
                            string statData = null,
                            int stars = -1
            );
        Task<string> GetShowrooms();
        Task<string> GetSocialMediaAdvertisingRules();
        Task<IEnumerable<VideoCategoryDTO>> GetListVideoCategories();
        Task<IEnumerable<VideoDto>> GetVideosByCategory(string categoryId);
        /// <summary>
        /// Both onboarding queries default returnShowed to false, so a caller must pass true
        /// explicitly to change it.
        /// </summary>
        Task<IEnumerable<OnBoardingCatagoryDto>> GetOnBoardingCategories(bool returnShowed = false);
        Task<IEnumerable<OnBoardingDto>> GetOnBoardingByCategory(int categoryId, bool returnShowed = false);
        Task<IEnumerable<AgentEntity>> GetBlackAgentList();
        Task<bool> ReportSlideShowed(int slideId);
        Task<bool> SendCommercialBookingRequest(string objectAndBuildingName, string placementName, string agentName, string phone, string message);
        Task<bool> SendTrialRequest(string city, string name, string phone, string email);
        Task<IEnumerable<FAQItemDto>> GetFaqList();
        /// <summary>
        /// The result is an array of lists, so callers index the array first and then each list.
        /// </summary>
        Task<IList<MemoItemEntity>[]> GetMemosList();
        System.Threading.Tasks.Task<string> DownloadFileWithToken(string url, string token);
    }
}
