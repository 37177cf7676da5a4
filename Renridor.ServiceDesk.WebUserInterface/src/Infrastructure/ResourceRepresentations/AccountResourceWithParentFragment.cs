/*
 * Extends the account fragment without adding properties. Each constructor and both overrides pass
 * straight to AccountResourceFragment, so it reads and writes an account exactly as the base does.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class AccountResourceWithParentFragment : AccountResourceFragment
	{
        /// <summary>
        /// Only four base constructors are exposed; the skip-deleted-filter constructor has no
        /// counterpart here.
        /// </summary>
        public AccountResourceWithParentFragment() : base() { }
        public AccountResourceWithParentFragment(AccountIDResourceURI resourceURI) : base(resourceURI) { }
        public AccountResourceWithParentFragment(AccountByIdDeletedResourceURI resourceURI) : base(resourceURI) { }
        public AccountResourceWithParentFragment(AccountTemplateIDResourceURI resourceURI) : base(resourceURI) { }

        public override void CopyTo(BusinessUnit entity)
        {
            base.CopyTo(entity);
        }

		protected override void Initialise(BusinessUnit entity)
		{
			base.Initialise(entity);
		}
    }
}
