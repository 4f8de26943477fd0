/*
 * Id/name option; IsDefault matches Id "none" ignoring case, so "NONE" also counts.
 */
namespace DorraVex.Core.Data.Entity
{
	public class TermsOfDeliveryEntity : Abstract.IdNameDefaultableEntity
	{
		public TermsOfDeliveryEntity(string id, string name) : base(id, name)
		{
		}

		public override bool IsDefault => string.Equals(Id, "none", System.StringComparison.InvariantCultureIgnoreCase);

		/// <summary>
		/// Equality first requires a TermsOfDeliveryEntity, then defers to the base check.
		/// </summary>
		public override bool Equals(object obj) => obj is TermsOfDeliveryEntity && base.Equals(obj);
	}
}
