using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// What the pages gather for UpgradeDatabase.Upgrade. GroupToTeam maps an old group name to the
	/// name of the team its users and incidents go to.
	/// </summary>
	public class UpgradeDatabaseWizardSheetData
	{
		public string LicenceKey { get; set; }
		public string SqlServer { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public string Database { get; set; }
		public string NewDatabase { get; set; }
		public Dictionary<string, string> GroupToTeam = new Dictionary<string, string>();
	}
}
