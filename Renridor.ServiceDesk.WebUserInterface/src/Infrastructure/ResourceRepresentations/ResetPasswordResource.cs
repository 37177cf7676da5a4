/*
 * Carries a password and its repeat as string properties; the parameterless constructor binds to
 * ResetPasswordResourceURI, and the other binds to the GUID-bearing URI it is given. The two
 * values are not compared here.
 */
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class ResetPasswordResource : ResourceRepresentation<ResetPasswordResource>
	{
		public readonly Property<string> Password = new Property<string>();

		public readonly Property<string> RepeatPassword = new Property<string>();

		public ResetPasswordResource()
            : base(new ResetPasswordResourceURI())
		{
		}

		public ResetPasswordResource(ResetPasswordGUIDResourceURI resourceURI)
			: base(resourceURI)
		{
		}
	}

}
