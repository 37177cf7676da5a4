/*
 * Gives the web user interface read access to help desk option values through IOptionsInfo. The
 * constructor pulls an OptionsService from the application container, and each property getter
 * forwards straight to the matching member of that service, with no conversion, validation or
 * caching.
 */
using System;
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    /// <summary>
    /// A new instance is created per request, so option values are read once per request through
    /// the resolved OptionsService.
    /// </summary>
    [Component(Scope = ObjectScope.PerRequest)]
    public class OptionsInfo : IOptionsInfo
    {
        /// <summary>
        /// Assigned only in the constructor, and every getter reads through it, so the container
        /// must be able to supply an OptionsService before any OptionsInfo is created.
        /// </summary>
        private readonly OptionsService _optionsService;



        /// <summary>
        /// Resolves the service from the container instead of taking it as a constructor parameter.
        /// </summary>
        public OptionsInfo()
        {
            _optionsService = IoC.Container.Resolve<OptionsService>();
        }



        /// <summary>
        /// No copy of any value is kept here, so each read of a property asks the service again.
        /// </summary>
        public Int64 NewUserRegisteredEmailTemplate
        {
            get { return _optionsService.NewUserRegisteredEmailTemplate; }
        }

        public Int64 ResetPasswordEmailTemplate
        {
            get { return _optionsService.ResetPasswordEmailTemplate; }
        }

        public Int32 MaxUploadAttachmentFileSize
        {
            get { return _optionsService.MaxUploadAttachmentFileSize; }
        }

        /// <summary>
        /// Returned separately from TimeZone, and nothing here checks that the two agree.
        /// </summary>
        public Int32 GmtZoneIndex
        {
            get { return _optionsService.GmtZoneIndex; }
        }

        public String TimeZone
        {
            get { return _optionsService.TimeZone; }
        }

        public Int64 RegisterContactTemplate
        {
            get { return _optionsService.RegisterContactTemplate; }
        }

        public Int64 DefaultNamespace
        {
            get { return _optionsService.DefaultNamespace; }
        }

        public Boolean SchedulerEnabled
        {
            get { return _optionsService.SchedulerEnabled; }
        }

        public Boolean OverrideDateTimeFormat
        {
            get { return _optionsService.OverrideDateTimeFormat; }
        }

        public Int64 DefaultLanguage
        {
            get { return _optionsService.DefaultLanguage; }
        }

        public Int64 DefaultEmailAccount
        {
            get { return _optionsService.DefaultEmailAccount; }
        }

        public String HelpDeskTitle
        {
            get { return _optionsService.HelpDeskTitle; }
        }

        public String WelcomeMessage
        {
            get { return _optionsService.WelcomeMessage; }
        }

        public Int64 DefaultServiceLevel
        {
            get { return _optionsService.DefaultServiceLevel; }
        }

        /// <summary>
        /// Returned whether or not OverrideDateTimeFormat is set, so applying that flag is left to
        /// the caller.
        /// </summary>
        public String DateTimeFormat
        {
            get { return _optionsService.DateTimeFormat; }
        }

        public String HelpDeskUrl
        {
            get { return _optionsService.HelpDeskUrl; }
        }

        /// <summary>
        /// Handed back as one unparsed string, so splitting it and matching file extensions against
        /// it happens in calling code.
        /// </summary>
        public String AcceptableAttachmentFileExtensions
        {
            get { return _optionsService.AcceptableAttachmentFileExtensions; }
        }

        /// <summary>
        /// Passed through as the raw Int64, without mapping it to any level type.
        /// </summary>
        public Int64 LogLevel
        {
            get { return _optionsService.LogLevel; }
        }
    }
}
