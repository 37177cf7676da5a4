// Stand-in for the Wizard.UI WinForms wizard framework, not served: the members the upgrade wizard's pages use.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Wizard.UI
{
	[Flags]
	public enum WizardButtons
	{
		None = 0,
		Back = 1,
		Next = 2,
		Finish = 4
	}

	public class WizardPageEventArgs : CancelEventArgs
	{
	}

	public delegate void WizardPageEventHandler(object sender, WizardPageEventArgs e);

	/// <summary>
	/// A page of a WizardSheet. The sheet raises SetActive when it shows the page and WizardNext
	/// when Next is pressed on it; setting Cancel on WizardNext keeps the page shown.
	/// </summary>
	public class WizardPage : UserControl
	{
		public event CancelEventHandler SetActive;

		public event WizardPageEventHandler WizardNext;

		protected void SetWizardButtons(WizardButtons buttons)
		{
			WizardSheet sheet = FindForm() as WizardSheet;

			if (sheet != null)
			{
				sheet.SetWizardButtons(buttons);
			}
		}

		internal void OnSetActive(CancelEventArgs e)
		{
			if (SetActive != null)
			{
				SetActive(this, e);
			}
		}

		internal void OnWizardNext(WizardPageEventArgs e)
		{
			if (WizardNext != null)
			{
				WizardNext(this, e);
			}
		}
	}

	/// <summary>
	/// A page with a banner (title and subtitle) across its top.
	/// </summary>
	public class InternalWizardPage : WizardPage
	{
		public WizardBanner Banner = new WizardBanner();

		public InternalWizardPage()
		{
			Banner.Dock = DockStyle.Top;
			Controls.Add(Banner);
		}
	}
}
