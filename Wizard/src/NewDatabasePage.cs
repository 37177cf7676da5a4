/*
 * Takes the trimmed name of the database to create and stores it in the shared data on Next. Next
 * is offered only while the box holds more than whitespace.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wizard.UI;

namespace Wizard
{
	/// <summary>
	/// Takes the name of the database the upgrade creates.
	/// </summary>
	public class NewDatabasePage : InternalWizardPage
	{
		private TextBox _newDatabaseTextBox = new TextBox();
		private UpgradeDatabaseWizardSheetData _data;

		public NewDatabasePage(UpgradeDatabaseWizardSheetData data)
		{
			_data = data;

			Banner.Title = "New Database";
			Banner.Subtitle = "Enter the name of the new database. The upgraded data is copied into it.";
			Controls.Add(new Label() { Text = "Name", Location = new Point(19, 92), AutoSize = true });
			_newDatabaseTextBox.SetBounds(109, 89, 297, 20);
			_newDatabaseTextBox.TextChanged += new EventHandler(NewDatabasePage_Changed);
			Controls.Add(_newDatabaseTextBox);

			// The same check runs when the page is activated, so text left from an earlier visit
			// enables Next at once.
			SetActive += new CancelEventHandler(NewDatabasePage_Changed);
			WizardNext += new WizardPageEventHandler(NewDatabasePage_WizardNext);
		}

		private void NewDatabasePage_Changed(object sender, EventArgs e)
		{
			if (_newDatabaseTextBox.Text.Trim() != "")
			{
				SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
			}
			else
			{
				SetWizardButtons(WizardButtons.Back);
			}
		}

		private void NewDatabasePage_WizardNext(object sender, WizardPageEventArgs e)
		{
			// The name is trimmed just as in the check, so ' Desk2 ' is stored as 'Desk2'.
			_data.NewDatabase = _newDatabaseTextBox.Text.Trim();
		}
	}
}
