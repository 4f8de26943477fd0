/*
 * Backs the form where the user enters the credit details of a mortgage request: city, purpose,
 * flat cost, loan sum, subsidy and maternal capital amounts, insurance flags and a monthly payment
 * day. Prepare keeps the request token, and Initialize uses it to load the mortgage directory and
 * any saved credit data into the bound properties. Purpose, city and payment day are chosen from
 * action sheets, and each option writes its value straight into the matching property when tapped.
 * SaveCommand packs the properties into a CreditEntity, sends it under the same token and closes
 * the page once the send has finished.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Data.Entity.MortgageRequest.Question;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling
{
        public class FillCreditInformationViewModel : BasePageModel<MortgageRequestNavigationArgs>
        {
                /// <summary>
                /// Request token from the navigation arguments; both GetCreditDataAsync and
                /// SetCreditDataAsync receive it, so the load and the save address the same
                /// mortgage request.
                /// </summary>
                private string _token;
                /// <summary>
                /// Directory cached by Initialize; OnTargetSelect builds its options from it, so it
                /// stays null until Initialize has fetched it.
                /// </summary>
                private MortgageDirectoryEntity _mortgageDirectory;
                private readonly IMortgageRequestManager _mortgageRequestManager;
                private string _city;
                private string _target;
                /// <summary>
                /// Money values are held as the strings the user typed and passed unchanged into
                /// CreditEntity; nothing here parses or checks them.
                /// </summary>
                private string _flatCost;
                private string _sum;
                private bool _useSubsidy;
                private string _subsidySum;
                private bool _useMaternalCapital;
                private string _maternalCapitalSum;
                private QuestionEntity _bank;
                private QuestionEntity _program;
                private bool _isInsuranceLife;
                private bool _isInsuranceProperty;
                private QuestionEntity _retrunrMethod;
                /// <summary>
                /// Day of month for payments; the picker offers only 1 to 31, a value loaded in
                /// Initialize is taken as is, and it is 0 before either happens.
                /// </summary>
                private int _paymentDate;


                public override string Title => AppStrings.CreditInformationString;

                public string City
                {
                        get => _city;
                        set => SetProperty(ref _city, value);
                }

                public string Target
                {
                        get => _target;
                        set => SetProperty(ref _target, value);
                }

                public string FlatCost
                {
                        get => _flatCost;
                        set => SetProperty(ref _flatCost, value);
                }

                public string Sum
                {
                        get => _sum;
                        set => SetProperty(ref _sum, value);
                }

                public bool UseSubsidy
                {
                        get => _useSubsidy;
                        set => SetProperty(ref _useSubsidy, value);
                }

                public string SubsidySum
                {
                        get => _subsidySum;
                        set => SetProperty(ref _subsidySum, value);
                }

                public bool UseMaternalCapital
                {
                        get => _useMaternalCapital;
                        set => SetProperty(ref _useMaternalCapital, value);
                }

                public string MaternalCapitalSum
                {
                        get => _maternalCapitalSum;
                        set => SetProperty(ref _maternalCapitalSum, value);
                }


                /// <summary>
                /// SetProperty notifies only for Bank, so BankName is raised by hand to refresh
                /// views bound to the display name; this happens even when the value did not
                /// change.
                /// </summary>
                public QuestionEntity Bank
                {
                        get => _bank;
                        set
                        {
                                SetProperty(ref _bank, value);
                                RaisePropertyChanged(() => BankName);
                        }
                }

                /// <summary>
                /// Gives null when no bank is chosen, while ProgramName and ReturnMethodName fall
                /// back to an empty string.
                /// </summary>
                public string BankName => Bank?.Name;

                public QuestionEntity Program
                {
                        get => _program;
                        set
                        {
                                SetProperty(ref _program, value);
                                RaisePropertyChanged(() => ProgramName);
                        }
                }

                public string ProgramName => Program?.Name ?? string.Empty;

                public bool IsInsuranceLife
                {
                        get => _isInsuranceLife;
                        set => SetProperty(ref _isInsuranceLife, value);
                }

                public bool IsInsuranceProperty
                {
                        get => _isInsuranceProperty;
                        set => SetProperty(ref _isInsuranceProperty, value);
                }

                public QuestionEntity ReturnMethod
                {
                        get => _retrunrMethod;
                        set
                        {
                                SetProperty(ref _retrunrMethod, value);
                                RaisePropertyChanged(() => ReturnMethodName);
                        }
                }

                public string ReturnMethodName => ReturnMethod?.Name ?? string.Empty;


                public int PaymentDate
                {
                        get => _paymentDate;
                        set => SetProperty(ref _paymentDate, value);
                }
                


                public FillCreditInformationViewModel(IMortgageRequestManager mortgageRequestManager)
                {
                        _mortgageRequestManager = mortgageRequestManager;
                }

                /// <summary>
                /// Prepare runs before Initialize, so the token is in place for the load; a null
                /// parameter leaves _token null.
                /// </summary>
                public override void Prepare(MortgageRequestNavigationArgs parameter)
                {
                        _token = parameter?.Token;
                }

                /// <summary>
                /// Loading is cleared after the intercepted block returns, on the no-connection
                /// path as well as after a load.
                /// </summary>
                public override async Task Initialize()
                {
                        Loading = true;
                        await ExceptionInterceptor.Intercept(async () =>
                        {
                                // Without network access the alert is awaited and the block
                                // returns before any fetch, leaving the directory null and every
                                // field at its default.
                                if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
                                {
                                        await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                                        return;
                                }

                                // The directory is cached for the target picker before the saved
                                // credit data for the token is read.
                                _mortgageDirectory = await _mortgageRequestManager.GetMortgageDirectory();
                                var data = await _mortgageRequestManager.GetCreditDataAsync(_token);
                                // A null result means nothing is saved for this token yet, so the
                                // fields keep their defaults; otherwise each value goes through
                                // its setter, which raises change notifications for the bindings.
                                if (data != null)
                                {
                                        City = data.City;
                                        Target = data.Target;
                                        FlatCost = data.Cost;
                                        Sum = data.Sum;
                                        UseSubsidy = data.Subsidy;
                                        SubsidySum = data.SubsidySum;
                                        UseMaternalCapital = data.MaternalCapital;
                                        MaternalCapitalSum = data.MaternalSum;
                                        IsInsuranceLife = data.InsuranceLife;
                                        IsInsuranceProperty = data.InsuranceProperty;
                                        PaymentDate = data.PaymentDate;
                                }
                        });
                        Loading = false;
                }


                private ISafeAsyncCommand _saveCommand;

                /// <summary>
                /// Created on first access and reused afterwards, so every binding sees the same
                /// command instance.
                /// </summary>
                public ISafeAsyncCommand SaveCommand => _saveCommand ?? (_saveCommand =
                                                                new SafeAsyncCommand(OnSave));

                private async Task OnSave()
                {
                        Loading = true;
                        await ExceptionInterceptor.Intercept(async () =>
                        {
                                // Unlike Initialize, this alert is not awaited; the block returns
                                // at once and nothing is sent.
                                if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
                                {
                                        Dialog.Alert(AppStrings.NoInternetConnectionMessage);
                                        return;
                                }

                                // Mirrors the mapping in Initialize field for field: FlatCost goes
                                // back into Cost and MaternalCapitalSum into MaternalSum.
                                var entity = new CreditEntity
                                {
                                        City = City,
                                        Target = Target,
                                        Cost = FlatCost,
                                        Sum = Sum,
                                        Subsidy = UseSubsidy,
                                        SubsidySum = SubsidySum,
                                        MaternalCapital = UseMaternalCapital,
                                        MaternalSum = MaternalCapitalSum,
                                        InsuranceLife = IsInsuranceLife,
                                        InsuranceProperty = IsInsuranceProperty,
                                        PaymentDate = PaymentDate
                                };
                                
                                // If SetCreditDataAsync throws, CloseAsync is never reached, so
                                // the page stays open with the user's input.
                                await _mortgageRequestManager.SetCreditDataAsync(_token, entity);

                                await CloseAsync();
                        });
                        Loading = false;
                }

                private ISafeAsyncCommand _paymentDateSelectCommand;

                public ISafeAsyncCommand PaymentDateSelectCommnd => _paymentDateSelectCommand ??
                                                                    (_paymentDateSelectCommand =
                                                                            new SafeAsyncCommand(OnPaymentDateSelect));

                /// <summary>
                /// Builds 31 options labelled 1 to 31; selectItem copies the loop counter because a
                /// for-loop variable is shared by all iterations, and without the copy every
                /// callback would set PaymentDate to 32.
                /// </summary>
                private async Task OnPaymentDateSelect()
                {
                        var options = new List<ActionSheetOption>();
                        for (var i = 1; i < 32; i++)
                        {
                                var selectItem = i;
                                options.Add(new ActionSheetOption(i.ToString(), () => { PaymentDate = selectItem; }));
                        }
                        
                        var config = new ActionSheetConfig
                        {
                                Title = AppStrings.PaymentDateString,
                                Options = options,
                                Cancel = new ActionSheetOption(AppResources.Cancel)
                        };
                        // ActionSheet does not wait for a choice: the method returns at once and
                        // PaymentDate is set later, when an option is tapped; Cancel has no action
                        // and leaves the day as it was.
                        Dialog.ActionSheet(config);
                }

                
                
                private ISafeAsyncCommand _targetSeletCommand;

                public ISafeAsyncCommand TargetSelectCommand => _targetSeletCommand ?? (_targetSeletCommand =
                                                                        new SafeAsyncCommand(OnTargetSelect));

                private async Task OnTargetSelect()
                {
                        var options = new List<ActionSheetOption>();
                        // Options follow the directory's target list, and tapping one stores its
                        // Name string in Target rather than the entity.
                        foreach (var variant in _mortgageDirectory.GetTarget())
                        {
                                options.Add(new ActionSheetOption(variant.Name, () =>
                                {
                                        Target = variant.Name;
                                }));
                        }

                        // The Cancel action is empty, so dismissing the sheet keeps the current
                        // Target.
                        var config = new ActionSheetConfig
                        {
                                Options = options,
                                Title = AppStrings.CreditTargetString,
                                Cancel = new ActionSheetOption(AppResources.Cancel, () =>
                                {
                                        
                                })
                        };
                        Dialog.ActionSheet(config);
                }
                
                
                private ISafeAsyncCommand _citySelectCommand;

                public ISafeAsyncCommand CitySelectCommand => _citySelectCommand ?? (_citySelectCommand = new SafeAsyncCommand(OnCitySelect));

                /// <summary>
                /// The city list is fixed to two localized strings and does not come from the
                /// directory; the chosen string itself is stored in City, and this sheet has no
                /// title.
                /// </summary>
                private async Task OnCitySelect()
                {
                        var options = new List<ActionSheetOption>
                        {
                            new ActionSheetOption(AppStrings.SaintPetersburgCity, () =>
                            {
                                City = AppStrings.SaintPetersburgCity;
                            }), 
                            new ActionSheetOption(AppStrings.KaliningradCity, () =>
                            {
                                City = AppStrings.KaliningradCity;
                            })
                        };
                        var config = new ActionSheetConfig
                        {
                                Options = options,
                                Cancel = new ActionSheetOption(AppResources.Cancel),
                        };
                        Dialog.ActionSheet(config);
                }





        }
}
