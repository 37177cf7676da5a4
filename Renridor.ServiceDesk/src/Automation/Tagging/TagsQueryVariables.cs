/*
 * Lists the variables a tags query can take.
 */
namespace Renridor.ServiceDesk.Automation.Tagging
{
	public enum TagsQueryVariables
	{
		DataTimeRange,
		EntityType,
		TextSearch
	}
}
