/*
 * Declares help and feedback calls: interactions, questions, ideas, FAQ, memos, video lessons,
 * onboarding slides, an agent list, email sending and token-based file download.
 */
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.FAQ;
using DorraVex.Core.Data.DTO.Interaction;
using DorraVex.Core.Data.DTO.VideoLessons;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Rest.Interaction
{
    public interface IInteractionService
    {
        Task<InteractionListResponseDto> GetInteractionListAsync();

        Task<InteractionResponseDto> GetInteractionAsync(int id);

        Task<AskQuestionResponseDto> AskQuestionAsync(string question);
        /// <summary>
        /// Only phoneNumber, name, message and osVer are required. The other strings default to
        /// null, and stars defaults to -1 when omitted.
        /// </summary>
        Task<BaseResponseDto<bool?>> SendIdea(string phoneNumber, string name, string message, string osVer, string email = null, string phoneModel = null, string displaySize = null,
            string manufacturer = null, string installDate = null, string statData = null, int stars = -1);

        Task<string> GetShowrooms();
        Task<string> GetSocialMediaAdvertisingRules();
        Task<BaseResponseDto<IEnumerable<VideoCategoryDTO>>> GetListVideoCategories();
        Task<BaseResponseDto<IEnumerable<VideoDto>>> GetVideosByCategory(string categoryId);
        /// <summary>
        /// Both onboarding calls require returnShowed, so every caller must choose a value for it.
        /// </summary>
        Task<BaseResponseDto<IEnumerable<DTO.OnBoardings.OnBoardingCatagoryDto>>> GetOnBoardingCategories(bool returnShowed);
        Task<BaseResponseDto<IEnumerable<DTO.OnBoardings.OnBoardingDto>>> GetOnBoardingByCategory(int categoryId, bool returnShowed);
        Task<BaseResponseDto<IEnumerable<DTO.Interaction.AgentDto>>> GetBlackAgentList();
        Task<BaseResponseDto<bool>> ReportSlideShowed(int slideId);
        Task<BaseResponseDto<bool>> SendEmail(IEnumerable<string> addresses, string subject, string message);
        Task<IEnumerable<FAQItemDto>> GetFaqsList();
        Task<FAQItemDto> GetFaq(int id);
        Task<BaseResponseDto<DTO.Memos.MemosListDto>> GetMemosList();
        /// <summary>
        /// The token is passed separately from the url, and the result is returned as a string.
        /// </summary>
        Task<string> DownloadFileWithToken(string url, string token);
    }
}
