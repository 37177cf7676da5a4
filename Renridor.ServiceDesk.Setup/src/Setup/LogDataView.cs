/*
 * Records setup checks through LogDataHandler and shows each one as a three-column row in a
 * caller-supplied TableLayoutPanel: the rule text, a Passed/Fail link label and the description
 * text. Each public overload first adds the entry to the log with zero to four values, then looks
 * up the LogData for that type and hands it to the private row builder. The panel's RowCount acts
 * as a cursor: each row is written into the last row, and then the count is increased so that the
 * next call fills a new row. ResetTableLayoutPanel restores the empty, single-row starting state.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Renridor.ServiceDesk.Setup
{
    /// <summary>
    /// Builds a table (Grid) of log rows in a TableLayoutPanel.
    /// </summary>
    public class LogDataView
    {
         /// <summary>
         /// The view holds this panel but does not create it, and it changes only the panel's
         /// controls and RowCount.
         /// </summary>
         private TableLayoutPanel _tableLayoutPanel;

        public LogDataView(TableLayoutPanel tableLayoutPanel)
        {
            _tableLayoutPanel = tableLayoutPanel;
        }

        public void ResetTableLayoutPanel()
        {
            _tableLayoutPanel.Controls.Clear();
            // With RowCount set to 1, the next row builder call places its cells at row index 0.
            _tableLayoutPanel.RowCount = 1;
        }

        public void AddLoggingLogRow(LogDataType logDataType)
        {
            LogDataHandler.AddToLog(logDataType);
            LogData logData = LogDataHandler.Find(logDataType);
            AddLoggingLogRow(logData);

            _tableLayoutPanel.Update();
        }

        public void AddLoggingLogRow(LogDataType logDataType, string value1)
        {
            LogDataHandler.AddToLog(logDataType, value1);
            LogData logData = LogDataHandler.Find(logDataType);
            AddLoggingLogRow(logData);
        }

        public void AddLoggingLogRow(LogDataType logDataType, string value1, string value2)
        {
            LogDataHandler.AddToLog(logDataType, value1, value2) ;
            LogData logData = LogDataHandler.Find(logDataType);
            AddLoggingLogRow(logData);
        }

        public void AddLoggingLogRow(LogDataType logDataType, string value1, string value2, string value3)
        {
            LogDataHandler.AddToLog(logDataType, value1, value2, value3);
            LogData logData = LogDataHandler.Find(logDataType);
            AddLoggingLogRow(logData);
        }

        public void AddLoggingLogRow(LogDataType logDataType, string value1, string value2, string value3, string value4)
        {
            LogDataHandler.AddToLog(logDataType, value1, value2, value3, value4);
            LogData logData = LogDataHandler.Find(logDataType);
            AddLoggingLogRow(logData);
        }


        /// <summary>
        /// Builds one row from logData and then advances the row cursor, so the callers must not
        /// change RowCount between calls.
        /// </summary>
        private void AddLoggingLogRow(LogData logData)
        {
            #region Description

            //Row [i-1] Column 0
            TextBox RuleTextBox = new TextBox();

            //Formatting
            RuleTextBox.AutoSize = true;
            RuleTextBox.Padding = new Padding(0);
            RuleTextBox.Margin = new Padding(0);
            RuleTextBox.Size = new System.Drawing.Size(150, 13);
            RuleTextBox.BackColor = System.Drawing.Color.White;
            RuleTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;

            //Content
            RuleTextBox.Text = logData.ruleText;

            // RowCount - 1 is the last row, which is still empty. For example, right after a
            // reset, RowCount is 1, so the cells go into row 0.
            _tableLayoutPanel.Controls.Add(RuleTextBox, 0, _tableLayoutPanel.RowCount - 1);

            #endregion

            #region Result

            //Row [i-1] Column 1
            LinkLabel CheckLinkLabel = new LinkLabel();

            //Content
            if (logData.passed == true)
            {
                CheckLinkLabel.LinkColor = System.Drawing.Color.DarkGreen;
                CheckLinkLabel.Text = "Passed";
            }
            else
            {
                CheckLinkLabel.LinkColor = System.Drawing.Color.DarkRed;
                CheckLinkLabel.Text = "Fail";
            }

            _tableLayoutPanel.Controls.Add(CheckLinkLabel, 1, _tableLayoutPanel.RowCount - 1);

            #endregion

            #region Message
            //Row [i-1] Column 2
            TextBox DescriptionTextBox = new TextBox();

            //Formatting
            DescriptionTextBox.AutoSize = true;
            DescriptionTextBox.Padding = new Padding(0);
            DescriptionTextBox.Margin = new Padding(0);
            DescriptionTextBox.Size = new System.Drawing.Size(380, 13);
            DescriptionTextBox.BackColor = System.Drawing.Color.White;
            DescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;

            //Content
            DescriptionTextBox.Text = logData.descriptionText;

            _tableLayoutPanel.Controls.Add(DescriptionTextBox, 2, _tableLayoutPanel.RowCount - 1);

            #endregion

            #region Footer
            // This runs after all three cells are added. If RowCount was 1 it becomes 2, so the
            // next entry fills row 1.
            _tableLayoutPanel.RowCount += 1;
            #endregion

            // Update forces the new row to be painted immediately instead of waiting for the
            // message loop.
            _tableLayoutPanel.Update();
        }

    }
}
