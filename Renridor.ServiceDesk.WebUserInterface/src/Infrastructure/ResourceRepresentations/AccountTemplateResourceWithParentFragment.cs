/*
 * Adds nothing of its own: the constructors pass their URI to the account-template fragment and
 * both overrides just call the base, forming the layer that AccountTemplateResource derives from
 * to add members and roles.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class AccountTemplateResourceWithParentFragment : AccountTemplateResourceFragment
	{
		public AccountTemplateResourceWithParentFragment() : base() {}

		public AccountTemplateResourceWithParentFragment(AccountTemplateByIdResourceURI resourceURI) : base(resourceURI){}
		public AccountTemplateResourceWithParentFragment(AccountTemplateByIdDeletedResourceURI resourceURI) : base(resourceURI){}

		public override void CopyTo(BusinessUnitTemplate entity) {
			base.CopyTo(entity);
		}

		protected override void Initialise(BusinessUnitTemplate entity) {
			base.Initialise(entity);
		}
	}
}
