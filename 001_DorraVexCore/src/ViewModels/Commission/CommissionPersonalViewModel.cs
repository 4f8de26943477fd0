/*
 * Shows the commission reward for one object or flat, taken from the navigation arguments given to
 * Prepare, and lets the user check the rate on another date or open the related object pages.
 * Prepare must run before bindings read the percent properties, because they read the stored
 * CommissionDto directly. LoadDataAsync fetches the object for its first photo. When no object
 * navigation arguments were passed, it also looks up a building to open instead, and NavigateToLC
 * uses whichever of the two is available. ChangeDate asks the search manager for the rate on the
 * picked date and reports it in an alert.
 */
using System;
using System.Globalization;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using DorraVex.Core.Data.DTO.SearchResult.Commission;
using DorraVex.Core.ViewModels.SearchResults.Object;
using DorraVex.Core.ViewModels.SearchResults.Search;

namespace DorraVex.Core.ViewModels.Commission
{
    public class CommissionPersonalViewModel : BasePageModel<CommissionNavigationArgs>
    {
        #region Fields

        private ISearchObjectsManager _searchObjectsManager;
        /// <summary>
        /// Null when the commission belongs to a whole object rather than a flat; ChangeDate then
        /// asks by object id and date.
        /// </summary>
        private int? _flatId;
        private int _objectId;
        private int _statusId;
        private bool _isCommercial;
        private CommissionDto _dto;
        private ObjectNavigationArgs _objectsNavigationArgs;
        /// <summary>
        /// Building found by the LoadDataAsync search when there are no object navigation
        /// arguments. NavigateToLC opens the results page with it.
        /// </summary>
        private LifeBlockSimpleEntity _selectableBuilding;
        private string _lcName;
        private string _imageUrl;
        private string _developer;
        private string _lcTtile;
        private bool _showBothCommission;
        private string _date;
        #endregion

        #region Properties

        public override string Title => AppStrings.CommissionReward;

        public string ImageUrl
        {
            get => _imageUrl;
            set => SetProperty(ref _imageUrl, value);
        }

        public string Developer
        {
            get => _developer;
            set
            {
                SetProperty(ref _developer, value);
                // IsSetlGroup is computed from Developer, so its change is raised here as well.
                RaisePropertyChanged(nameof(IsSetlGroup));
            }
        }

        public string LCTitle
        {
            get => _lcTtile;
            set => SetProperty(ref _lcTtile, value);
        }

        /// <summary>
        /// Falls back to PercentFrom when PercentTo is empty: PercentFrom "3" and PercentTo "" give
        /// "3 %".
        /// </summary>
        public string PercentTo => _dto.PercentTo.IsNotNullNorEmpty() ? _dto.PercentTo + " %" : _dto.PercentFrom + " %";

        public string PercentFrom => _dto.PercentFrom + " %";

        public string CommentFrom => _dto.CommentFrom;

        public string CommentTo => _dto.CommentTo;

        public string Info => _dto.Info;

        public bool ShowInfoBlock => _dto.Info.IsNotNullNorEmpty();

        public bool ShowBothCommission
        {
            get => _showBothCommission;
            set => SetProperty(ref _showBothCommission, value);
        }

        public string Date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }

        /// <summary>
        /// An exact comparison with the resource string, unlike the substring check used on list
        /// rows.
        /// </summary>
        public bool IsSetlGroup => Developer == AppStrings.SetlGroupString;

        public bool ShowTitles => !IsSetlGroup && ShowBothCommission;

        /// <summary>
        /// The second line appears only when both rates are shown and there is either a CommentTo
        /// or a developer that matches IsSetlGroup.
        /// </summary>
        public bool ShowSecondLine => (CommentTo.IsNotNullNorEmpty() || IsSetlGroup) && ShowBothCommission;

        public ISafeAsyncCommand ToLCCommand { get; }

        public IMvxAsyncCommand<DateTime> ChangeDateCommand { get; }

        #endregion

        #region ctor

        public CommissionPersonalViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
            ToLCCommand = new SafeAsyncCommand(NavigateToLC);
            ChangeDateCommand = new MvxAsyncCommand<DateTime>(ChangeDate);
        }

        #endregion

        #region Overrides

        public override void Prepare(CommissionNavigationArgs parameter)
        {
            Subtitle = parameter.Title;
            _flatId = parameter.FlatId;
            _objectId = parameter.Id;
            Developer = parameter.Developer;
            _dto = parameter.Commission;
            _objectsNavigationArgs = parameter.ObjectNavigation;
            _isCommercial = parameter.IsCommercial;
            LCTitle = $"ЖК «{parameter.Title}»";
            _lcName = parameter.Title;
            _statusId = parameter.StatusId;
            // Both rates are shown only when both are non-empty and differ: "3" and "5" set
            // ShowBothCommission, while "3" and "3" leave it false.
            if (parameter.Commission.PercentFrom.IsNotNullNorEmpty() && parameter.Commission.PercentTo.IsNotNullNorEmpty() && parameter.Commission.PercentTo != parameter.Commission.PercentFrom)
                ShowBothCommission = true;
            // The start date is formatted with the ru-RU culture, giving the day, the full Russian
            // month name and the year.
            Date =  $"действует с {parameter.Commission.Date.ToString("dd MMMM yyyy", new CultureInfo("ru-RU"))}";
        }

        public override Task Initialize()
        {
            return LoadDataAsync();
        }

        public override async Task LoadDataAsync()
        {
            // Commercial objects use a different request. For residential ones, the property type
            // comes from the object navigation arguments, or is null when there are none.
            var item = _isCommercial switch
                {
                    true => await _searchObjectsManager.GetObjectCommercialAsync(_objectId),
                    false => await _searchObjectsManager.GetObjectAsync(_objectId,
                        _objectsNavigationArgs?.PropertyType)
                };

            if (item.IsNull())
                return;

            // The first photo becomes the header image; with no photos, ImageUrl is null.
            ImageUrl = item.Photos.FirstOrDefault();

            #region Перейти в жк

            // Without object navigation arguments there is nothing to open directly, so the first
            // object found by searching with this id as a life-complex id is kept for
            // NavigateToLC.
            if (_objectsNavigationArgs.IsNull())
            {
                var obectsByLKSearch = new SearchObjectsEntity
                {
                    LifeComplexesIds = new[]
                    {
                        _objectId
                    }
                };
                var searchResult = await _searchObjectsManager.SearchObjectsListSimpleAsync(obectsByLKSearch);
                if (searchResult.IsNotNull())
                {
                    _selectableBuilding = searchResult.Objects.FirstOrDefault();
                }
            }

            #endregion
        }

        private async Task NavigateToLC()
        {
            Mvx.IoCProvider.Resolve<Services.Analytics.IAnalyticsService>()
                .Report("page_commissionFee_btn_goto_descBuilding");
            // Existing object navigation arguments take priority. If there are neither arguments
            // nor a found building, the command does nothing.
            if (_objectsNavigationArgs.IsNotNull())
            {
                await NavigateTo<ObjectViewModel, ObjectNavigationArgs>(_objectsNavigationArgs);
            }
            else if (_selectableBuilding.IsNotNull())
            {
                var search = new SearchObjectsEntity
                {
                    LifeComplexesIds = new[]
                    {
                        _objectId
                    }
                };
                await NavigateTo<ResultsBuildingViewModel, ResultsBuildingNavigationArgs>(
                    new ResultsBuildingNavigationArgs(search, _selectableBuilding));
            }
        }

        private async Task ChangeDate(DateTime date)
        {
            Mvx.IoCProvider.Resolve<Services.Analytics.IAnalyticsService>()
                .Report("page_commissionFee_btn_checkPercentOnOtherDate");
            
            CommissionDto commission;
            // Commercial objects and objects without a flat id are queried by object and date;
            // otherwise the flat's own rate for that date is used.
            if (_isCommercial || _flatId is null)
                commission = await _searchObjectsManager.GetCommissionByObjectAndDate(_objectId, _isCommercial, date);
            else
                commission = await _searchObjectsManager.GetCommissionByFlat(_flatId.Value, date);

            if (commission is null)
            {
                await Dialog.AlertAsync("Информация о комиссионном вознаграждении неизвестна",
                    "на " + date.ToString("dd MMMM yyyy", new CultureInfo("ru-RU")));
                return;
            }

            var flatStatus = _statusId.ToStatusType();
            // For new buildings whose flat status is UstupkaInvestora or Bron, the rates are
            // replaced by those from GetCommissionKVAndDate when it returns a value. With no
            // object navigation arguments, BuildingType compares as null, so no replacement
            // happens.
            if (_objectsNavigationArgs?.BuildingType == BuildingType.New &&
                (flatStatus == StatusType.UstupkaInvestora || flatStatus == StatusType.Bron))
            {
                var ustupkaCommissionByDate = await _searchObjectsManager.GetCommissionKVAndDate(4, date);
                if (ustupkaCommissionByDate.IsNotNull())
                {
                    commission.PercentFrom = ustupkaCommissionByDate.PercentFrom;
                    commission.PercentTo = ustupkaCommissionByDate.PercentTo;
                }
            }
            
            Mvx.IoCProvider.Resolve<Services.Analytics.IAnalyticsService>().Report("page_commissionFee_msg_PercentOnOtherDate");

            // Same rule as in Prepare: two differing non-empty rates are shown as a range, and
            // otherwise only PercentFrom is shown.
            if (commission.PercentTo.IsNotNullNorEmpty() && commission.PercentFrom.IsNotNullNorEmpty() &&
                commission.PercentFrom != commission.PercentTo)
            {
                await Dialog.AlertAsync(
                    $@"Комиссионное вознаграждение составляло:

от {commission.PercentFrom}% до {commission.PercentTo}%",
                    "на " + date.ToString("dd MMMM yyyy", new CultureInfo("ru-RU")), "ОК");
                return;
            }

            await Dialog.AlertAsync(
                $@"Комиссионное вознаграждение составляло:

{commission.PercentFrom}%", "на " + date.ToString("dd MMMM yyyy", new CultureInfo("ru-RU")), "ОК");
        }

        public override Task CloseAsync()
        {
            // The return event is reported before the page closes.
            Mvx.IoCProvider.Resolve<Services.Analytics.IAnalyticsService>().Report("page_commissionFee_icon_Return");
            return base.CloseAsync();
        }

        #endregion
    }
}
