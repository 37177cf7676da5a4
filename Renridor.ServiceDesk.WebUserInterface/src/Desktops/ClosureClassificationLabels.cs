/*
 * Declares the closure classification labels as static readonly ILabel fields, each built once
 * from default text by Label and tagged with a fixed GUID through WithGuid.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    public class ClosureClassificationLabels : LanguageLabelsContainer
    {
        public static readonly ILabel Title =
            Label("Closure Classification").
            WithGuid("{676734FC-752F-4FD9-A110-1E68BE146375}");

	/// <summary>
	/// GridCaption and ClosureClasificationsTitle have the same default text but different GUIDs,
	/// so they stay two separate labels.
	/// </summary>
	public static readonly ILabel GridCaption =
		Label("Closure Classifications").
		WithGuid("{102717A4-92B5-4096-9477-0703DA6EEF2D}");

	public static readonly ILabel ClosureClasificationsTitle =
	Label("Closure Classifications").
	WithGuid("{3AA2068E-A0F8-449E-986E-1E19FF133D5D}");
    }
}
