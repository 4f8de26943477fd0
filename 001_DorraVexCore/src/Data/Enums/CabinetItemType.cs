/*
 * Cabinet menu entries. Values are implicit, so inserting a member renumbers all later ones.
 */
namespace DorraVex.Core.Data.Enums
{
	public enum CabinetItemType
	{
		None,
		Clients,
		Basket,
		Comparison,
		Commission,
		Booking,
		Transactions,
		MortgegeRequest,
		RecentViewed,
		AllStages,
		ShowStage,
		ContractStage,
		CommissionStage,
		SingleFormPN,
		BanksTerms,
		Exit
	}
}
