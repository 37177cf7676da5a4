/*
 * Last page of the wizard: it reports the finished upgrade and offers only Finish.
 */
using System.ComponentModel;
using Wizard.UI;

namespace Wizard
{
	public class UpgradeCompletePage : InternalWizardPage
	{
		public UpgradeCompletePage()
		{
			Banner.Title = "Upgrade Complete";
			Banner.Subtitle = "The new database has been created and the data copied into it.";
			SetActive += new CancelEventHandler(UpgradeCompletePage_SetActive);
		}

		private void UpgradeCompletePage_SetActive(object sender, CancelEventArgs e)
		{
			SetWizardButtons(WizardButtons.Finish);
		}
	}
}
