/*
 * Declares the localizable labels for the service level agreement screens as static fields. Each
 * one is built from its default English text and a fixed GUID through the container's Label and
 * WithGuid helpers.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    public class ServiceLevelAgreementLabels : LanguageLabelsContainer
    {
        // for sla
        public static readonly ILabel Title = Label("Service Level Agreement").WithGuid("{6A44D31A-E9EA-41A2-AD75-03560CE4B257}");
        public static readonly ILabel ServiceLevel = Label("Service Level").WithGuid("{486DB0FD-998C-4AB8-B58B-7E3861037CFC}");
        public static readonly ILabel Service = Label("Service").WithGuid("{07D3A5D5-3777-4B3C-BC9B-BD073D1604AC}");
        public static readonly ILabel AddAccount = Label("Add Account").WithGuid("{6A0637C7-91B7-4269-A90F-2E84C956F498}");
        public static readonly ILabel BusinessUnitsGridCaption = Label("Business Units").WithGuid("{44002F4B-C7A8-44FC-87C5-59A2C49B0DE3}");
        public static readonly ILabel Description = Label("Description").WithGuid("{1E4EB111-FEFC-41C3-990C-BEB633C41B35}");

        // for sla overview
        public static readonly ILabel GridCaption = Label("Service Level Agreements").WithGuid("{C4194C6C-FFEC-4C02-828E-3722644D35BC}");
        /// <summary>
        /// This has the same text as GridCaption but a different GUID, so the two stay separate
        /// labels.
        /// </summary>
        public static readonly ILabel ServiceLevelAgreementsTitle = Label("Service Level Agreements").WithGuid("{C84EDA04-1A8F-43B8-B753-5BB5FB70EC9E}");

    }
}
