/*
 * Builds one row per old group, made of a label and an editable team box, and on Next copies every
 * non-blank team into the shared GroupToTeam map. SetActive rebuilds the rows and records the
 * groups that incidents are assigned to. WizardNext reads the rows back by each box's Name and
 * cancels if any of those groups has no team.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Wizard.UI;

namespace Wizard
{
	/// <summary>
	/// Lets each old group be given the team (new or existing) that takes its users and
	/// incidents. Groups that incidents are assigned to must be given one.
	/// </summary>
	public class GroupToTeamPage : InternalWizardPage
	{
		private Panel _groupPanel = new Panel();
		private string[] _assignedGroups = new string[0];
		private UpgradeDatabaseWizardSheetData _data;

		public GroupToTeamPage(UpgradeDatabaseWizardSheetData data)
		{
			_data = data;

			Banner.Title = "Groups To Teams";
			Banner.Subtitle = "Choose or type the team each group becomes. Groups left blank are not carried over.";
			_groupPanel.SetBounds(0, 70, 426, 150);
			_groupPanel.AutoScroll = true;
			Controls.Add(_groupPanel);

			SetActive += new CancelEventHandler(GroupToTeamPage_SetActive);
			WizardNext += new WizardPageEventHandler(GroupToTeamPage_WizardNext);
		}

		private void GroupToTeamPage_SetActive(object sender, CancelEventArgs e)
		{
			// Rows are rebuilt on every visit, so earlier choices are dropped rather than
			// duplicated.
			_groupPanel.Controls.Clear();
			Cursor = Cursors.WaitCursor;

			try
			{
				string[] teams = SQLHelper.GetTeams(_data.SqlServer, _data.Username, _data.Password);
				_assignedGroups = SQLHelper.GetUserGroupsIncidentsAreAssignedTo(_data.SqlServer, _data.Username, _data.Password, _data.Database);
				int y = 0;

				// Union drops duplicates, so a group held by both lists gets one row.
				foreach (string group in SQLHelper.GetUserGroups(_data.SqlServer, _data.Username, _data.Password, _data.Database).Union(_assignedGroups))
				{
					ComboBox teamComboBox = new ComboBox() { Name = group };
					teamComboBox.Items.AddRange(teams);
					teamComboBox.SetBounds(190, y, 216, 21);
					_groupPanel.Controls.Add(new Label() { Text = group, AutoEllipsis = true, Bounds = new Rectangle(19, y + 3, 165, 13) });
					_groupPanel.Controls.Add(teamComboBox);
					// Rows sit 27 pixels apart: the third row has its box at y 54 and its label at
					// 57.
					y += 27;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Groups To Teams", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor = Cursors.Default;
			}

			SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
		}

		private void GroupToTeamPage_WizardNext(object sender, WizardPageEventArgs e)
		{
			// Starting from an empty map means a group blanked on a later visit is no longer
			// carried over.
			_data.GroupToTeam.Clear();

			foreach (Control control in _groupPanel.Controls)
			{
				if (control is ComboBox && control.Text.Trim() != "")
				{
					_data.GroupToTeam[control.Name] = control.Text.Trim();
				}
			}

			// Only the assigned groups are checked, and the first one without a team stops Next.
			foreach (string group in _assignedGroups)
			{
				if (!_data.GroupToTeam.ContainsKey(group))
				{
					MessageBox.Show(this, "Incidents are assigned to the group \"" + group + "\": choose a team for it.", "Groups To Teams", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					e.Cancel = true;
					return;
				}
			}
		}
	}
}
