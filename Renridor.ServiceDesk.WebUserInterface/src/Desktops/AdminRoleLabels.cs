/*
 * Holds the localizable text for the role edit screen and the roles list. Each public static field
 * is an ILabel made from default English text by the inherited Label helper and tagged with its
 * own fixed GUID through WithGuid. The fields are read-only and set once when the type is
 * initialized, so screens refer to these fields rather than building labels themselves.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    public class AdminRoleLabels : LanguageLabelsContainer
    {
        /// <summary>
        /// The GUID on each label here is distinct; reusing one for a new field would give two
        /// labels the same identifier.
        /// </summary>
        public static readonly ILabel RoleID = Label("Role ID").WithGuid("{FB102ADD-FE13-4029-B7E6-8DC4662866D9}");
        public static readonly ILabel RoleName = Label("Role Name").WithGuid("{A596665D-0DAB-44ED-AA8E-9476E9EFBB85}");
        public static readonly ILabel Title = Label("Role Edit").WithGuid("{733659C8-4DF5-44C0-B68A-7DBAD87F037D}");
        public static readonly ILabel ResourcesDataTableCaption = Label("Resources").WithGuid("{3AC36F3A-A3BD-4C9E-9B17-D1EEAB5CFAB9}");
        public static readonly ILabel UserDefinedResourcesDataTableCaption = Label("User Defined Resources").WithGuid("{3B84342A-7233-4DDD-B456-24EA6CF1C91E}");
        public static readonly ILabel AddUserDefinedResource = Label("Add User Defined Resource").WithGuid("{0CD91DB8-F2D3-44AA-8EAB-951B30BB34B3}");
        public static readonly ILabel IncidentTemplatesDataTableCaption = Label("Incident Templates").WithGuid("{FE89856D-C9EF-496E-8B9C-6181817AE2BE}");
        public static readonly ILabel AddTeam = Label("Add Team").WithGuid("{18B1F3EB-C334-4400-8E2A-4EDF565C245D}");
        public static readonly ILabel AddAccount = Label("Add Account").WithGuid("{A195463F-777E-4E0D-AA6A-6BAB05C129F1}");
        public static readonly ILabel Teams = Label("Teams").WithGuid("{F18D0324-DA68-447C-85F6-C175A57D8689}");
        public static readonly ILabel Accounts = Label("Accounts").WithGuid("{ECCB016E-3892-42B2-9C9E-5AF36043884A}");
        public static readonly ILabel AddIncidentTemplate = Label("Add Incident Template").WithGuid("{4D45BCBF-E92F-440D-881A-541503288A51}");
        public static readonly ILabel WorkOrderTemplatesDataTableCaption = Label("WorkOrder Templates").WithGuid("{38ED2BB9-7968-4276-AAAE-19472D2EAF1C}");
        public static readonly ILabel AddWorkOrderTemplate = Label("Add WorkOrder Template").WithGuid("{617C4B16-A67C-4066-87E7-94DE285BB571}");
        public static readonly ILabel UserTemplatesDataTableCaption = Label("User Templates").WithGuid("{6FAB84FD-D346-4AD2-B632-56993CAA02A5}");
        public static readonly ILabel AddUserTemplate = Label("Add User Template").WithGuid("{85D1EC08-0FD2-45C0-9850-8585769B7C7A}");
        /// <summary>
        /// GridCaption and RolesTitle share the default text Roles but carry different GUIDs, so
        /// they stay separate labels and can be translated apart.
        /// </summary>
        public static readonly ILabel GridCaption = Label("Roles").WithGuid("{74F63305-2C57-480E-9D3C-BA6A40AC438B}");
        public static readonly ILabel RolesTitle = Label("Roles").WithGuid("{2DB6CD6C-9871-4FB2-B7AC-424898C0B761}");

    }
}
