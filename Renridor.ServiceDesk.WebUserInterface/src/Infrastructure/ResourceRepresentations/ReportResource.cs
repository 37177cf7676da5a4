/*
 * Carries a report's title and data to the web client, together with a token for the configured
 * report user and the instance's base URL. Initialise fills the properties and localized labels
 * from a Report, and CopyTo writes the edited title and data back.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.Instancing;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Reports;
using Renridor.ServiceDesk.HelpDesk.Configuration;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class ReportResource : ResourceRepresentation<ReportResource>, IResourceLabels
	{
        /// <summary>
        /// A public field rather than a Property. It stays null until CreateToken finds the report
        /// user, and SetTokenToNull clears it again.
        /// </summary>
        public string Token;
        public readonly Property<string> Data = new Property<string>();
		public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

        public ReportResource() : base() { }

        public string SSLabels { get; set; }

        public string VirtualUrl
        {
            get
            {
                InstanceIdentificationProvider provider = IoC.Container.Resolve<InstanceIdentificationProvider>();
                // Trailing slashes are trimmed so callers can append paths that begin with '/'; a
                // FullUrl ending in "/app/" yields one ending in "/app".
                return provider.FullUrl.TrimEnd('/');
            }
        }

        public void CreateToken()
        {
            UserRepository userRepository = IoC.Container.Resolve<UserRepository>();
            OptionsService optionsService = IoC.Container.Resolve<OptionsService>();
            // The report user's ID comes from OptionsService.ReportUser; a missing user or an
            // empty formatted token both leave Token null.
            User reportUser = userRepository.GetByID(optionsService.ReportUser);
            if (reportUser != null)
            {
                Token = reportUser.AuthenticationToken.ToString("N");
                if (Token == string.Empty)
                    Token = null;
            }
            else
                Token = null;
        }

        public void SetTokenToNull()
        {
            Token = null;
        }

		public void CopyTo(Report entity)
		{
            // The title is read back from URIBase, which Initialise fills with the HTML-encoded
            // title, so it is decoded before being stored.
            entity.Data.Title = WebUtility.HtmlDecode(URIBase).Trim();
            // Data is trimmed but not decoded, since Initialise stores it unencoded.
            entity.Data.Data = this.Data.Value.Trim();
        }
		
		protected void Initialise(Report entity)
		{
            // Serializes the ReportLabels set to JSON text for the client.
            SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels));
            ID.Value = entity.ID;
            this.URIBase = entity.Data.Title.HtmlEncode(); CreatedOn.Value = entity.CreatedOn;
            Data.Value = entity.Data.Data;
        }
    }
}
