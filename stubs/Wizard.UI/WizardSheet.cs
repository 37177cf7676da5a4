// Stand-in for the Wizard.UI WinForms wizard framework, not served: the form that shows the pages
// one at a time with Back, Next, Finish and Cancel.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Wizard.UI
{
	public class WizardSheet : Form
	{
		private Panel _pagePanel = new Panel();
		private Button _backButton = new Button();
		private Button _nextButton = new Button();
		private Button _finishButton = new Button();
		private Button _cancelButton = new Button();
		private int _current = -1;

		public IList<WizardPage> Pages = new List<WizardPage>();

		public WizardSheet()
		{
			ClientSize = new Size(440, 300);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;

			Panel buttons = new Panel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 40;
			AddButton(buttons, _backButton, "backButton", "< &Back", 110);
			AddButton(buttons, _nextButton, "nextButton", "&Next >", 190);
			AddButton(buttons, _finishButton, "finishButton", "&Finish", 275);
			AddButton(buttons, _cancelButton, "cancelButton", "Cancel", 355);
			// Back and Finish raise no page event and Cancel closes without asking, unlike
			// Wizard.UI, whose pages get WizardBack, WizardFinish and QueryCancel; the Cancel a
			// SetActive handler sets is not read either.
			_backButton.Click += delegate { ActivatePage(_current - 1); };
			_nextButton.Click += delegate { Next(); };
			_finishButton.Click += delegate { Close(); };
			_cancelButton.Click += delegate { Close(); };

			_pagePanel.Dock = DockStyle.Fill;
			Controls.Add(_pagePanel);
			Controls.Add(buttons);
		}

		public void SetWizardButtons(WizardButtons buttons)
		{
			_backButton.Enabled = (buttons & WizardButtons.Back) != 0;
			_nextButton.Enabled = (buttons & WizardButtons.Next) != 0;
			_finishButton.Enabled = (buttons & WizardButtons.Finish) != 0;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ActivatePage(0);
		}

		protected void ActivatePage(int index)
		{
			if (index < 0 || index >= Pages.Count)
			{
				return;
			}

			_pagePanel.Controls.Clear();
			_current = index;
			WizardPage page = Pages[index];
			page.Dock = DockStyle.Fill;
			_pagePanel.Controls.Add(page);
			SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
			page.OnSetActive(new CancelEventArgs());
		}

		private void Next()
		{
			WizardPageEventArgs e = new WizardPageEventArgs();
			Pages[_current].OnWizardNext(e);

			if (!e.Cancel)
			{
				ActivatePage(_current + 1);
			}
		}

		private static void AddButton(Panel panel, Button button, string name, string text, int left)
		{
			button.Name = name;
			button.Text = text;
			button.SetBounds(left, 8, 75, 23);
			panel.Controls.Add(button);
		}
	}
}
