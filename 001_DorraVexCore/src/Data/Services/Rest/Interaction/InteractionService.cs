/*
 * Groups assorted app-support server actions: interactions and questions, feedback, showrooms and
 * rules texts, FAQs, video lessons, onboarding slides, a black list of agents, memos, e-mail
 * sending and a token-authenticated file download. Most methods build a request through
 * RestRequestBuilder with a fixed action name and an optional JSON body. They run it through the
 * base class's ExecuteAsync and return the deserialized Data, sometimes unwrapped to its Result. A
 * few methods soften failures. The FAQ methods substitute empty objects for missing data, and the
 * slide-report and e-mail methods turn a BadResponceException into a false result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RestSharp;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.FAQ;
using DorraVex.Core.Data.DTO.Interaction;
using DorraVex.Core.Data.DTO.Memos;
using DorraVex.Core.Data.DTO.OnBoardings;
using DorraVex.Core.Data.DTO.VideoLessons;
using DorraVex.Core.Data.Services.Rest.Abstract;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.Data.Services.Rest.Interaction
{
    public class InteractionService : BaseRestService, IInteractionService
    {
		
		public async Task<InteractionListResponseDto> GetInteractionListAsync()
		{
			// Requests without parameters, like this one, attach no body at all.
			var request = RestRequestBuilder.Create()
				.SetRequestData("getInteractionList", Method.POST)
				.Apply();
			var response = await ExecuteAsync<InteractionListResponseDto>(request);
			return response.Data;
		}

		public async Task<InteractionResponseDto> GetInteractionAsync(int id)
		{
			var dto = new { InteractionId = id };
			var request = RestRequestBuilder.Create()
				.SetRequestData("getInteraction", Method.POST)
				.AddJsonBody(dto)
				.Apply();
			var response = await ExecuteAsync<InteractionResponseDto>(request);
			return response.Data;
		}

		public async Task<AskQuestionResponseDto> AskQuestionAsync(string question)
		{
			var dto = new { Question = question };
			var request = RestRequestBuilder.Create()
				.SetRequestData("askQuestion", Method.POST)
				.AddJsonBody(dto)
				.Apply();
			var response = await ExecuteAsync<AskQuestionResponseDto>(request);
			return response.Data;
		}

		public async Task<BaseResponseDto<bool?>> SendIdea(string phoneNumber, string name, string message, string osVer,
			string email = null, string phoneModel = null,
			string displaySize = null, string manufacturer = null, string installDate = null, string statData = null, int stars = -1)
		{
			// Only the contact details and the message travel in the JSON body; the device and
			// statistics values are sent as HTTP headers below.
			var dto = new { PhoneNumber = phoneNumber, Email = email, Name = name, Message = message };

			var request = RestRequestBuilder.Create()
				.SetRequestData("sendIdea", Method.POST)
				.AddJsonBody(dto)
			.Apply();
			// Headers are added to the request after Apply has built it. X-OS-VER is added
			// unconditionally, while every other header depends on its value being present.
			request.AddHeader("X-OS-VER", osVer);
			// Each optional header is skipped when its value is null or empty; for example, an
			// installDate of "" adds no X-INSTALLATION-DATE header.
			if (phoneModel.IsNotNullNorEmpty())
			{
				request.AddHeader("X-MODEL", phoneModel);
			}
			if (displaySize.IsNotNullNorEmpty())
			{
				request.AddHeader("X-DISPLAY-SIZE", displaySize);
			}
			if (manufacturer.IsNotNullNorEmpty())
			{
				request.AddHeader("X-MANUFACTURER", manufacturer);
			}
			if (installDate.IsNotNullNorEmpty())
			{
				request.AddHeader("X-INSTALLATION-DATE", installDate);
			}
			if (statData.IsNotNullNorEmpty())
			{
				request.AddHeader("X-STATISTICAL-DATA", statData);
			}
			// The default of -1 means no rating, so X-STAR is sent only for other values; stars =
			// 5 sends the header value "5".
			if (stars != -1)
			{
				request.AddHeader("X-STAR", stars.ToString());
			}

			var response = await ExecuteAsync<BaseResponseDto<bool?>>(request);
			return response.Data;
		}

		public async Task<string> GetShowrooms()
		{
			var request = RestRequestBuilder.Create()
				.SetRequestData("getShowrooms", Method.POST)
				.Apply();
			var response = await ExecuteAsync<BaseResponseDto<string>>(request);
			// Only the string Result is returned, and the envelope is discarded.
			return response.Data.Result;
		}

		public async Task<string> GetSocialMediaAdvertisingRules()
		{
			var request = RestRequestBuilder.Create()
				.SetRequestData("getSocialMediaAdvertisingRules", Method.POST)
				.Apply();
			var response = await ExecuteAsync<BaseResponseDto<string>>(request);
			return response.Data.Result;
		}

		public async Task<BaseResponseDto<IEnumerable<VideoCategoryDTO>>> GetListVideoCategories()
		{
			var request = RestRequestBuilder.Create()
				.SetRequestData("getListVideoCategories", Method.POST)
				.Apply();
			var response = await ExecuteAsync<BaseResponseDto<IEnumerable<VideoCategoryDTO>>>(request);

			return response.Data;
		}

		public async Task<IEnumerable<FAQItemDto>> GetFaqsList()
		{
			var request = RestRequestBuilder.Create()
				.SetRequestData("getFaqList", Method.POST)
				.Apply();
			var response = await ExecuteAsync<BaseResponseDto<FAQListDto>>(request);
			// When the envelope or its Result is missing, an empty list is returned instead of
			// null, so callers can enumerate it without checks.
			if (response.Data.IsNotNull() && response.Data.Result.IsNotNull())
			{
				return response.Data.Result.FAQs;
			}
			return new List<FAQItemDto>();
		}

		public async Task<FAQItemDto> GetFaq(int id)
		{
			var requestDto = new { FaqId = id };
			var request = RestRequestBuilder.Create()
				.SetRequestData("getFaq", Method.POST)
				.AddJsonBody(requestDto)
				.Apply();
			var response = await ExecuteAsync<BaseResponseDto<FAQDto>>(request);
			if (response.Data.IsNotNull() && response.Data.Result.IsNotNull())
			{
				return response.Data.Result.FAQ;
			}
			// A missing envelope yields a new default FAQItemDto rather than null.
			return new FAQItemDto();
		}

		public async Task<BaseResponseDto<IEnumerable<VideoDto>>> GetVideosByCategory(string categoryId)
		{
			// The category id is sent as a string under Id, whereas the onboarding methods pass an
			// int category id.
			var request = RestRequestBuilder.Create()
				.SetRequestData("getVideoByCategory", Method.POST)
				.AddJsonBody(new { Id = categoryId })
				.Apply();

			var response = await ExecuteAsync<BaseResponseDto<IEnumerable<VideoDto>>>(request);
			return response.Data;
		}

		/// <summary>
		/// ReturnShowed is passed to the server unchanged, and this method does no filtering of its
		/// own.
		/// </summary>
		public async Task<BaseResponseDto<IEnumerable<OnBoardingCatagoryDto>>> GetOnBoardingCategories(bool returnShowed)
		{
			var request = RestRequestBuilder.Create()
				.SetRequestData("getListSlidesCategories", Method.POST)
				.AddJsonBody(new { ReturnShowed = returnShowed })
				.Apply();
			var response = await ExecuteAsync<BaseResponseDto<IEnumerable<OnBoardingCatagoryDto>>>(request);
			return response.Data;
		}

		public async Task<BaseResponseDto<IEnumerable<OnBoardingDto>>> GetOnBoardingByCategory(int categoryId, bool returnShowed)
		{
			var dto = new { CategoryId = categoryId, ReturnShowed = returnShowed };
			var request = RestRequestBuilder.Create()
				.SetRequestData("getSlidesByCategory", Method.POST)
				.AddJsonBody(dto)
				.Apply();
			var response = await ExecuteAsync<BaseResponseDto<IEnumerable<OnBoardingDto>>>(request);
			return response.Data;
		}

		public async Task<BaseResponseDto<IEnumerable<AgentDto>>> GetBlackAgentList()
		{
			// This is the only request in these services sent with GET.
			var request = RestRequestBuilder.Create()
				.SetRequestData("getBlackListAgent", Method.GET)
				.Apply();

			var response = await ExecuteAsync<BaseResponseDto<IEnumerable<AgentDto>>>(request);
			return response.Data;
		}

		public async Task<BaseResponseDto<bool>> ReportSlideShowed(int slideId)
		{
			var request = RestRequestBuilder.Create()
				.SetRequestData("viewedSlide", Method.POST)
				.AddJsonBody(new { SlideId = slideId })
				.Apply();
			// Only BadResponceException is mapped to a false result; any other exception from
			// ExecuteAsync still reaches the caller.
			try
			{
				var response = await ExecuteAsync<BaseResponseDto<bool>>(request);
				return response.Data;
			}
			catch (Exceptions.BadResponceException)
			{
				return new BaseResponseDto<bool>{Result = false};
			}
			
		}

		public async Task<BaseResponseDto<bool>> SendEmail(IEnumerable<string> addresses, string subject,
			string message)
		{
			// The address list is serialized as one Email member, so all recipients go in a single
			// request.
			var request = RestRequestBuilder.Create()
				.SetRequestData("sendEmail", Method.POST)
                .AddJsonBody(new
                {
                    Email = addresses,
                    Subject = subject,
                    Message = message
                }).Apply();
			try
			{
				var response = await ExecuteAsync<BaseResponseDto<bool>>(request);
				return response.Data;
			}
			catch (Exceptions.BadResponceException)
			{
				return new BaseResponseDto<bool> { Result = false };
			}
		}

		public async Task<BaseResponseDto<MemosListDto>> GetMemosList()
		{
			var request = RestRequestBuilder.Create()
				.SetRequestData("getMemosList", Method.POST)
				.Apply();
			var response = await ExecuteAsync<BaseResponseDto<MemosListDto>>(request);
			return response.Data;
		}

		public async Task<string> DownloadFileWithToken(string url, string token)
		{
			// The builder is applied without SetRequestData, and Resource and Method are then set
			// by hand, so url is used as given instead of an action name.
			var request = RestRequestBuilder.Create().Apply();
			request.Resource = url;
			request.Method = Method.POST;
			var response = await DownloadDataWithToken(request, token);
			// An unsuccessful download returns an empty string rather than null or the error body.
			return response.IsSuccessful ? response.Data : string.Empty;
		}

		public InteractionService() : base(30000)
		{
		}
	}
}
