/*
 * Tells public tag application from private, stored as long values 0 and 1.
 */
namespace Renridor.ServiceDesk.Automation.Tagging
{
	public enum AppliedTagsType : long
	{
		Public = 0,
		Private = 1
	}
}
