/*
 * Pairs one wizard form with a log view over its panel, which may be null, and with both IIS 6 and
 * IIS 7 rule sets built over that form, that log view and the shared SetupData.
 */
using System.Windows.Forms;

namespace Renridor.ServiceDesk.Setup
{
    public class FormDataItem
    {
        public Form winForm;
        public LogDataView logDataView;

        public SetupRulesIIS6 setupRuleIIS6;
        public SetupRulesIIS7 setupRuleIIS7;

        public FormDataItem(Form inWinForm,  TableLayoutPanel tableLayoutPanel, SetupData setupData)
        {
            winForm = inWinForm;
            logDataView = new LogDataView(tableLayoutPanel);
            setupRuleIIS6 = new SetupRulesIIS6(inWinForm, logDataView, setupData);
            setupRuleIIS7 = new SetupRulesIIS7(inWinForm, logDataView, setupData);
        }
    }
}
