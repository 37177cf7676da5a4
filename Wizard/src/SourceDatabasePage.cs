/*
 * Fills a fixed list with the upgradable databases on the server and login chosen earlier, selects
 * the first one and stores the selection in the shared data on Next.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wizard.UI;

namespace Wizard
{
	/// <summary>
	/// Lists the databases on the server that can be upgraded and takes the one chosen.
	/// </summary>
	public class SourceDatabasePage : InternalWizardPage
	{
		private ComboBox _databaseComboBox = new ComboBox();
		private UpgradeDatabaseWizardSheetData _data;

		public SourceDatabasePage(UpgradeDatabaseWizardSheetData data)
		{
			_data = data;

			Banner.Title = "Select Database";
			Banner.Subtitle = "Choose the database to upgrade.";
			Controls.Add(new Label() { Text = "Database", Location = new Point(19, 92), AutoSize = true });
			// The list can't be typed into, and Next is offered only when there is a selection, so
			// Next always hands over a listed name.
			_databaseComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_databaseComboBox.SetBounds(109, 89, 297, 21);
			Controls.Add(_databaseComboBox);

			SetActive += new CancelEventHandler(SourceDatabasePage_SetActive);
			WizardNext += new WizardPageEventHandler(SourceDatabasePage_WizardNext);
		}

		private void SourceDatabasePage_SetActive(object sender, CancelEventArgs e)
		{
			_databaseComboBox.Items.Clear();

			try
			{
				// The list is reloaded on each activation, since going Back may change the server
				// or login. After an error the list stays empty and only Back is offered.
				_databaseComboBox.Items.AddRange(SQLHelper.GetValidDatabases(_data.SqlServer, _data.Username, _data.Password));
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Select Database", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			if (_databaseComboBox.Items.Count > 0)
			{
				_databaseComboBox.SelectedIndex = 0;
				SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
			}
			else
			{
				SetWizardButtons(WizardButtons.Back);
			}
		}

		private void SourceDatabasePage_WizardNext(object sender, WizardPageEventArgs e)
		{
			_data.Database = _databaseComboBox.SelectedItem as string;
		}
	}
}
