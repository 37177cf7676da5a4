/*
 * Builds the upgrade wizard from pages that all share one data object. The upgrade runs when Next
 * is pressed on the progress page, and the wizard stays on that page if the upgrade throws.
 */
using System;
using System.Windows.Forms;
using Wizard.UI;

namespace Wizard
{
	public class UpgradeDatabaseWizardSheet : WizardSheet
	{
		private UpgradeDatabaseWizardSheetData _data = new UpgradeDatabaseWizardSheetData();

		public UpgradeDatabaseWizardSheet()
		{
			Text = "Help Desk Database Upgrade";

			UpgradeProgressPage progressPage = new UpgradeProgressPage(_data);
			progressPage.WizardNext += new WizardPageEventHandler(UpgradeProgressPage_WizardNext);

			// Pages run in the order they are added, and each reads what earlier pages stored; for
			// example, SourceDatabasePage needs the server and login from SqlServerPage.
			Pages.Add(new EnterLicenceKeyPage(_data));
			Pages.Add(new SqlServerPage(_data));
			Pages.Add(new SourceDatabasePage(_data));
			Pages.Add(new NewDatabasePage(_data));
			Pages.Add(new GroupToTeamPage(_data));
			Pages.Add(progressPage);
			Pages.Add(new UpgradeCompletePage());
		}

		/// <summary>
		/// Runs the upgrade; on failure the error is shown and the progress page stays.
		/// </summary>
		private void UpgradeProgressPage_WizardNext(object sender, WizardPageEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				new UpgradeDatabase().Upgrade(_data);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}
	}
}
