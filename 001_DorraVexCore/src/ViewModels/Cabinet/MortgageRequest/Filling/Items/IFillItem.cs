/*
 * Lists the sections of a mortgage application form and declares what each section item exposes: a
 * title, a command to change section, and whether it is visible.
 */
using DorraVex.Core.Commands;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling.Items
{
    public enum FillingItemType
    {
        Flat,
        Borrower,
        CoBorrower,
        CreditInfo,
        PersonalData,
        WorkPlaces,
        Estates,
        Documents,
        Transports,
        Passport
    }

    public interface IFillItem
    {
        string Title { get;  }
        ISafeAsyncCommand ChangeSectionCommand { get; }
        bool VisibleSection { get; }
    }
}
