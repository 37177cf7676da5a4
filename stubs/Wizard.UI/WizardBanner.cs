// Stand-in for the Wizard.UI WinForms wizard framework, not served: the banner at the top of a page.
using System.Drawing;
using System.Windows.Forms;

namespace Wizard.UI
{
	public class WizardBanner : Panel
	{
		private Label _title = new Label();
		private Label _subtitle = new Label();

		public WizardBanner()
		{
			BackColor = SystemColors.Window;
			Height = 64;
			_title.Font = new Font(Font, FontStyle.Bold);
			_title.SetBounds(8, 8, 400, 18);
			_subtitle.SetBounds(24, 28, 390, 32);
			Controls.Add(_title);
			Controls.Add(_subtitle);
		}

		public string Title
		{
			get { return _title.Text; }
			set { _title.Text = value; }
		}

		public string Subtitle
		{
			get { return _subtitle.Text; }
			set { _subtitle.Text = value; }
		}
	}
}
