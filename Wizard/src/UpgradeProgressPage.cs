/*
 * Wizard page shown during a database upgrade: its banner and label ask the user to wait, and
 * activating it enables only the Next button. The constructor keeps the shared upgrade data passed
 * in.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Wizard.UI;

namespace Wizard
{
    public class UpgradeProgressPage : InternalWizardPage
    {
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components = null;
        private UpgradeDatabaseWizardSheetData _data;

        public UpgradeProgressPage(UpgradeDatabaseWizardSheetData data)
        {
            InitializeComponent();

            _data = data;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Size = new System.Drawing.Size(336, 64);
            this.Banner.Subtitle = "Please wait until upgrade completes.";
            this.Banner.Title = "Upgrade In Progress";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(23, 84);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(296, 37);
            this.label1.TabIndex = 1;
            this.label1.Text = "Upgrade will now begin. Depending on the database size, this operation may take " +
                "several minutes.";
            // 
            // UpgradeProgressPage
            // 
            this.Controls.Add(this.label1);
            this.Name = "UpgradeProgressPage";
            this.Size = new System.Drawing.Size(336, 200);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.UpgradeProgressPage_SetActive);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.ResumeLayout(false);

        }

        #endregion

        private void UpgradeProgressPage_SetActive(object sender, CancelEventArgs e)
        {
            // Runs every time the page becomes active, leaving Next as the only enabled button.
            SetWizardButtons(WizardButtons.Next);
        }
    }
}
