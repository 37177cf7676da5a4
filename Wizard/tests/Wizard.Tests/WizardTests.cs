using System.Windows.Forms;
using NUnit.Framework;

namespace Wizard.Tests
{
	[TestFixture]
	public class WizardTests
	{
		// Needs a display: run under xvfb-run.
		[Test]
		public void LicencePageRefusesAKeyAndKeepsNextDisabled()
		{
			using (UpgradeDatabaseWizardSheet sheet = new UpgradeDatabaseWizardSheet())
			{
				sheet.Show();
				sheet.Controls.Find("_licenceKeyTextBox", true)[0].Text = "ABCDE-FGHIJ-KLMNO-PQRST";

				Assert.AreEqual("Licence key is not valid.", sheet.Controls.Find("_validLicenceLabel", true)[0].Text);
				Assert.IsFalse(sheet.Controls.Find("nextButton", true)[0].Enabled);
				Assert.IsTrue(sheet.Controls.Find("backButton", true)[0].Enabled);
			}
		}

		// The version bounds themselves sit behind TableExists, which needs a live SQL Server.
		[Test]
		public void ServerThatCannotBeReachedOffersNoDatabaseToUpgrade()
		{
			Assert.IsEmpty(SQLHelper.GetValidDatabases("127.0.0.1,1", "sa", "sa"));
		}
	}
}
