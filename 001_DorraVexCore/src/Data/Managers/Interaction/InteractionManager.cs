/*
 * Wraps the interaction REST service for the rest of the app, turning its raw responses into
 * entities, DTO lists or booleans. Every method calls through the single injected service. List
 * methods fall back to an empty collection when the payload is missing or the response carries an
 * error, so callers can enumerate without null checks. Two methods compose plain-text messages and
 * send them through the service's email call. The FAQ and memo methods do extra work: one fetches
 * each FAQ item in turn, and the other regroups memos by bank and by section.
 */
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Interaction;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Rest.Interaction;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.Interaction
{
    public class InteractionManager : IInteractionManager
    {
        /// <summary>
        /// This is the only dependency, and every method forwards its request to it.
        /// </summary>
        private readonly IInteractionService interactionService;

        public InteractionManager(IInteractionService interactionService)
        {
            this.interactionService = interactionService;
        }

        public async Task<IReadOnlyList<InteractionListEntity>> GetInteractionListAsync()
        {
            var result = await interactionService.GetInteractionListAsync();

            // A missing list in the payload yields an empty list rather than null, so callers can
            // enumerate the result without checks.
            if (result.Result.Interaction == null)
            {
                return new List<InteractionListEntity>();
            }

            // ToList materialises the result, so mapping runs once here and not each time the
            // caller enumerates.
            var entities = result.Result.Interaction.Select(entity => InteractionMapper.Map(entity)).ToList();

            return entities;
        }

        public async Task<InteractionEntity> GetInteractionAsync(int id)
        {
            var result = await interactionService.GetInteractionAsync(id);

            // When the payload has no interaction, a default-constructed entity is returned
            // instead of null.
            return result.Result.Interaction == null ? new InteractionEntity() : InteractionMapper.Map(result.Result.Interaction);
        }

        public async Task<bool> AskQuestionAsync(string question)
        {
            var result = await interactionService.AskQuestionAsync(question);

            return result.Result.Question;
        }

        /// <summary>
        /// Optional arguments are passed through unchanged, and stars defaults to -1.
        /// </summary>
        public async Task<bool> SendIdea(string phoneNumber, string name, string message, string osVer, string email = null, string phoneModel = null, string displaySize = null, string manufacturer = null, string installDate = null, string statData = null, int stars = -1)
        {
            try
            {
                var result = await interactionService.SendIdea(phoneNumber, name, message, osVer, email, phoneModel, displaySize, manufacturer, installDate, statData, stars);

                // A null Result counts as failure, as does false; only an explicit true reports
                // success.
                var isSuccess = result.Result.HasValue && result.Result.Value;
                return isSuccess;
            }
            catch (BadResponceException)
            {
                // Only BadResponceException is turned into false; any other exception from the
                // service reaches the caller.
                return false;
            }
        }

        public async Task<string> GetShowrooms()
        {
            return await interactionService.GetShowrooms();
        }

        public async Task<string> GetSocialMediaAdvertisingRules()
        {
            return await interactionService.GetSocialMediaAdvertisingRules();
        }

        public async Task<IEnumerable<DTO.VideoLessons.VideoCategoryDTO>> GetListVideoCategories()
        {
            var result = await interactionService.GetListVideoCategories();

            // Success needs both no error and a non-empty list, so an error sent alongside data
            // still yields an empty list.
            if (result.Error.IsNull() && result.Result.IsNotNullNorEmpty())
            {
                return result.Result;
            }

            return new List<DTO.VideoLessons.VideoCategoryDTO>();
        }

        public async Task<IEnumerable<AgentEntity>> GetBlackAgentList()
        {
            var result = await interactionService.GetBlackAgentList();

            if (result.Error.IsNull() && result.Result.IsNotNullNorEmpty())
            {
                // Unlike GetInteractionListAsync, this returns a lazy projection, so mapping runs
                // again on each enumeration.
                return result.Result.Select(entity => InteractionMapper.Map(entity));
            }

            return new List<AgentEntity>();
        }

        public async Task<IEnumerable<DTO.FAQ.FAQItemDto>> GetFaqList()
        {
            var result = await interactionService.GetFaqsList();

            // A null or empty index short-circuits to an empty list before any per-item calls.
            if (result.IsNullOrEmpty())
            {
                return new List<DTO.FAQ.FAQItemDto>();
            }

            var entities = new List<DTO.FAQ.FAQItemDto>();
            // Each FAQ is fetched with its own awaited call, one after another, so N index entries
            // cost N+1 requests in sequence and the output keeps the index order. A failure on any
            // item propagates and discards those already fetched.
            foreach (var item in result)
            {
                var faq = await interactionService.GetFaq(item.Id);
                entities.Add(faq);
            }

            return entities;
        }

        public async Task<IEnumerable<DTO.VideoLessons.VideoDto>> GetVideosByCategory(string categoryId)
        {
            var result = await interactionService.GetVideosByCategory(categoryId);

            if (result.Error.IsNull() && result.Result.IsNotNullNorEmpty())
            {
                return result.Result;
            }

            return new List<DTO.VideoLessons.VideoDto>();
        }

        public async Task<IEnumerable<DTO.OnBoardings.OnBoardingCatagoryDto>> GetOnBoardingCategories(bool returnShowed)
        {
            var result = await interactionService.GetOnBoardingCategories(returnShowed);

            if (result.Error.IsNull() && result.Result.IsNotNullNorEmpty())
            {
                return result.Result;
            }

            return new List<DTO.OnBoardings.OnBoardingCatagoryDto>();
        }

        public async Task<IEnumerable<DTO.OnBoardings.OnBoardingDto>> GetOnBoardingByCategory(int categoryId, bool returnShowed = false)
        {
            var result = await interactionService.GetOnBoardingByCategory(categoryId, returnShowed);

            if (result.Error.IsNull() && result.Result.IsNotNullNorEmpty())
            {
                return result.Result;
            }

            return new List<DTO.OnBoardings.OnBoardingDto>();
        }

        public async Task<bool> ReportSlideShowed(int slideId)
        {
            var result = await interactionService.ReportSlideShowed(slideId);

            // Returns true only when there is no error and the service reports true.
            return result.Error.IsNull() && result.Result && result.Result;
        }

        public async Task<bool> SendCommercialBookingRequest(string objectAndBuildingName, string placementName, string agentName, string phone, string message)
        {
            // Builds the plain-text body of the booking request with one labelled line per field;
            // the values are inserted as given, without escaping.
            string email = $"Заявка на бронирование\n" +
                           $"Объект: {objectAndBuildingName}, {placementName}\n" +
                           $"Имя: {agentName}\n" +
                           $"Телефон: {phone}\n" +
                           $"Сообщение: {message}";

            // Sends to a fixed pair of recipients with a fixed subject, and success follows the
            // same no-error-and-true rule as ReportSlideShowed.
            var result = await interactionService.SendEmail(new string[] {"sales.manager@realty.example", "commercial.desk@realty.example"}, "Коммерческие помещения. Заявка на бронирование", email);
            return result.Error.IsNull() && result.Result && result.Result;
        }

        public async Task<bool> SendTrialRequest(string city, string name, string phone, string email)
        {
            // Composes the trial-access request body from tab-separated label/value lines for
            // city, name, phone and email.
            string text = $"Добрый день!\n\n" +
                           $"Оформлена заявка на предоставление пробного доступа из приложения agentapp\n\n" +
                           $"Город\t{city}\n" +
                           $"ФИО\t{name}\n" +
                           $"Телефон\t{phone}\n" +
                           $"Email\t{email}";

            // Goes to three fixed recipients, and the return rule matches the booking email.
            var result = await interactionService.SendEmail(new string[] { "sales.manager@realty.example", "trial.desk@realty.example", "support.desk@realty.example" }, "[MASSMAIL] ЗАЯВКА НА ПРОБНЫЙ ДОСТУП - приложение AgentApp", text);
            return result.Error.IsNull() && result.Result && result.Result;
        }

        /// <summary>
        /// Returns a two-element array: index 0 groups memos by bank and index 1 by section. An
        /// empty array signals missing data, so callers must check the length before indexing.
        /// </summary>
        public async Task<IList<MemoItemEntity>[]> GetMemosList()
        {
            var memosResult = await interactionService.GetMemosList();

            // Sections, Banks and a non-empty Memos list are all required; if any is missing,
            // nothing is grouped.
            if (memosResult.Result.IsNull() || memosResult.Result.Sections.IsNull() ||
                memosResult.Result.Banks.IsNull() || memosResult.Result.Memos.IsNullOrEmpty())
            {

                return new IList<MemoItemEntity>[] { };
            }

            var result = memosResult.Result;
            var memoBanks = new List<MemoItemEntity>();
            // A memo listing several bank ids appears under each of those banks. A bank with no
            // memos still gets an entry with an empty child list.
            foreach (var bank in result.Banks)
            {
                var memosBanks = result.Memos.Where(memo => memo.BankIds.Contains(bank.Id))
                                             .Select(item => new MemoItemEntity(item.Title, item.FileUrl, item.BearerToken, item.FileExt));

                memoBanks.Add(new MemoItemEntity(bank.Name, bank.Icon, memosBanks.ToList()));
            }

            var memoSectionItems = new List<MemoItemEntity>();
            // Priority is a string, and TryParse leaves 0 on failure, so priorities "2", "abc",
            // "1" sort as "abc", "1", "2". OrderBy is stable, so sections with equal priorities
            // keep their input order.
            var sorededMemoSections = result.Sections.OrderBy(item =>
            {
                _ = int.TryParse(item.Priority, out int priority);
                return priority;
            }).ToList();
            
            foreach (var section in sorededMemoSections)
            {
                // Memos are matched by SectionId, and memos whose SectionId matches no section are
                // left out of this group.
                var memoSection = result.Memos.Where(memo => memo.SectionId == section.Id)
                                              .Select(item => new MemoItemEntity(item.Title, item.FileUrl, item.BearerToken, item.FileExt));
                memoSectionItems.Add(new MemoItemEntity(section.Title, memoSection.ToList()));
            }

            return new IList<MemoItemEntity>[] { memoBanks, memoSectionItems };
        }

        /// <summary>
        /// The method is not async; the service task is returned directly.
        /// </summary>
        public Task<string> DownloadFileWithToken(string url, string token)
        {
            return interactionService.DownloadFileWithToken(url, token);
        }
    }
}
