/*
 * Gathers the server, username and password, stores them in the shared data on Next, and then lets
 * SQLHelper.Test decide whether the wizard may move on. Known servers are listed once, when the
 * page is built. Next is always offered, and the check happens only when it is pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wizard.UI;

namespace Wizard
{
	/// <summary>
	/// Asks for the SQL Server and the login. Next goes on only when the login can create a
	/// database there.
	/// </summary>
	public class SqlServerPage : InternalWizardPage
	{
		/// <summary>
		/// The box keeps its default style, so a server missing from the list can be typed in.
		/// </summary>
		private ComboBox _serverComboBox = new ComboBox();
		private TextBox _usernameTextBox = new TextBox();
		private TextBox _passwordTextBox = new TextBox();
		private UpgradeDatabaseWizardSheetData _data;

		public SqlServerPage(UpgradeDatabaseWizardSheetData data)
		{
			_data = data;

			Banner.Title = "Select SQL Server";
			Banner.Subtitle = "Choose the server holding the database to upgrade. Leave the username blank to use Windows authentication.";
			Controls.Add(new Label() { Text = "SQL Server", Location = new Point(19, 92), AutoSize = true });
			Controls.Add(new Label() { Text = "Username", Location = new Point(19, 122), AutoSize = true });
			Controls.Add(new Label() { Text = "Password", Location = new Point(19, 152), AutoSize = true });
			_serverComboBox.SetBounds(109, 89, 297, 21);
			_usernameTextBox.SetBounds(109, 119, 297, 20);
			_passwordTextBox.SetBounds(109, 149, 297, 20);
			_passwordTextBox.UseSystemPasswordChar = true;
			Controls.Add(_serverComboBox);
			Controls.Add(_usernameTextBox);
			Controls.Add(_passwordTextBox);

			// With no SQL Server installed here the registry key is missing and the list stays
			// empty; the server name can still be typed.
			try
			{
				string[] servers = SQLHelper.EnumerateServers();

				if (servers != null)
				{
					_serverComboBox.Items.AddRange(servers);
				}
			}
			catch
			{
			}

			SetActive += new CancelEventHandler(SqlServerPage_SetActive);
			WizardNext += new WizardPageEventHandler(SqlServerPage_WizardNext);
		}

		private void SqlServerPage_SetActive(object sender, CancelEventArgs e)
		{
			// Next is always offered because the login is checked in WizardNext, not as the fields
			// change.
			SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
		}

		private void SqlServerPage_WizardNext(object sender, WizardPageEventArgs e)
		{
			// Only the server name is trimmed; the username and password go on as typed.
			_data.SqlServer = _serverComboBox.Text.Trim();
			_data.Username = _usernameTextBox.Text;
			_data.Password = _passwordTextBox.Text;

			// The test runs on the UI thread, so the page blocks under a wait cursor until it
			// returns.
			Cursor = Cursors.WaitCursor;
			bool test = SQLHelper.Test(_data.SqlServer, _data.Username, _data.Password);
			Cursor = Cursors.Default;

			if (!test)
			{
				MessageBox.Show(this, "Unable to create a database on this server with this login.", "SQL Server", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// After a refusal the entered values stay in the shared data, and the next try
				// overwrites them.
				e.Cancel = true;
			}
		}
	}
}
