/*
 * Wizard page that takes a licence key and enables Next only when the key decodes to licence data
 * with the upgrade flag set. The key is checked each time the text changes and each time the page
 * becomes active. Both checks go through TestKey, which also writes a status message into the
 * label under the box. When Next is pressed, the trimmed key is stored in the wizard data object
 * passed to the constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wizard.UI;
using Renridor.ServiceDesk.HelpDesk.Authorization;

namespace Wizard
{
	public class EnterLicenceKeyPage : InternalWizardPage
	{
		private global::System.ComponentModel.IContainer components = null;

		private global::System.Windows.Forms.Label label3;

		private global::System.Windows.Forms.ComboBox comboBox1;

		private global::System.Windows.Forms.TextBox _licenceKeyTextBox;

		private global::System.Windows.Forms.Label _validLicenceLabel;

		private UpgradeDatabaseWizardSheetData _data;

		public EnterLicenceKeyPage(UpgradeDatabaseWizardSheetData data)
		{
			this.InitializeComponent();
			_data = data;
		}

		protected override void Dispose(global::System.Boolean disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label3 = new global::System.Windows.Forms.Label();
			this.comboBox1 = new global::System.Windows.Forms.ComboBox();
			this._licenceKeyTextBox = new global::System.Windows.Forms.TextBox();
			this._validLicenceLabel = new global::System.Windows.Forms.Label();
			this.SuspendLayout();

			// 
			// Banner
			// 
			this.Banner.Size = new System.Drawing.Size(426, 64);
			this.Banner.Subtitle = "Enter the valid License Key with upgrade feature enabled. " + "Free key cannot be used here.";
			this.Banner.Title = "Enter License Key";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new global::System.Drawing.Point(19, 92);
			this.label3.Name = "label3";
			this.label3.Size = new global::System.Drawing.Size(66, 13);
			this.label3.TabIndex = 8;
			this.label3.Text = "Licence Key";
			// 
			// comboBox1
			// 
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Location = new global::System.Drawing.Point(-15, -15);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new global::System.Drawing.Size(121, 21);
			this.comboBox1.TabIndex = 9;
			// 
			// _licenceKeyTextBox
			// 
			this._licenceKeyTextBox.Location = new global::System.Drawing.Point(109, 89);
			this._licenceKeyTextBox.Name = "_licenceKeyTextBox";
			this._licenceKeyTextBox.Size = new global::System.Drawing.Size(297, 20);
			this._licenceKeyTextBox.TabIndex = 10;
			this._licenceKeyTextBox.TextChanged += new global::System.EventHandler(this._licenceKeyTextBox_TextChanged);
			// 
			// _validLicenceLabel
			// 
			this._validLicenceLabel.AutoSize = true;
			this._validLicenceLabel.Location = new global::System.Drawing.Point(109, 116);
			this._validLicenceLabel.Name = "_validLicenceLabel";
			this._validLicenceLabel.Size = new global::System.Drawing.Size(0, 13);
			this._validLicenceLabel.TabIndex = 11;
			// 
			// EnterLicenceKeyPage
			// 
			this.Controls.Add(this._validLicenceLabel);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this._licenceKeyTextBox);
			this.Controls.Add(this.label3);
			this.Name = "EnterLicenceKeyPage";
			this.Size = new global::System.Drawing.Size(426, 149);
			this.WizardNext += new global::Wizard.UI.WizardPageEventHandler(this.EnterLicenceKeyPage_WizardNext);
			this.SetActive += new global::System.ComponentModel.CancelEventHandler(this.MiddlePage_SetActive);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this._licenceKeyTextBox, 0);
			this.Controls.SetChildIndex(this.comboBox1, 0);
			this.Controls.SetChildIndex(this._validLicenceLabel, 0);
			this.Controls.SetChildIndex(this.Banner, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void MiddlePage_SetActive(object sender, CancelEventArgs e)
		{
			// Checking on activation keeps Back/Next in line with text already in the box, for
			// example after the user returns from a later page.
			if (TestKey())
			{
				SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
			}
			else
			{
				SetWizardButtons(WizardButtons.Back);
			}
		}

		private void EnterLicenceKeyPage_WizardNext(object sender, WizardPageEventArgs e)
		{
			// The key is stored trimmed, matching the blank test in TestKey.
			_data.LicenceKey = _licenceKeyTextBox.Text.Trim();
		}

		private void _licenceKeyTextBox_TextChanged(object sender, EventArgs e)
		{
			if (TestKey())
			{
				SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
			}
			else
			{
				SetWizardButtons(WizardButtons.Back);
			}
		}

		/// <summary>
		/// Returns true only when the key decodes with Upgrade set, and sets the label text for
		/// each outcome.
		/// </summary>
		private bool TestKey()
		{
			try
			{
				if (_licenceKeyTextBox.Text.Trim() != "")
				{
					LicenseKeyFormatProvider provider = new LicenseKeyFormatProvider();
					LicenseData license = LicenseData.FromXml(provider.GetLicenseKeyXmlData(_licenceKeyTextBox.Text));
					if (license.Upgrade)
					{
						_validLicenceLabel.Text = "Licence key is valid.";
						return true;
					}
					else
					{
						_validLicenceLabel.Text = "This licence key does not support the upgrade feature.";
						return false;
					}
				}
			}
			catch { }
			// Reached for blank text and for any exception while decoding or parsing; both are
			// reported as an invalid key.
			_validLicenceLabel.Text = "Licence key is not valid.";
			return false;
		}
	}
}
