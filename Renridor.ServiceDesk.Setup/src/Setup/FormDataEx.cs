/*
 * Builds the whole setup wizard up front: the host form becomes step 1 and step forms 2 to 6 are
 * created hidden, each wrapped in a FormDataItem. All items share one SetupData instance, so
 * values entered in one step are visible to the others. The IIS version is detected once, before
 * any step form is constructed, and kept in IISVersionInfo. CloseAllForm closes only the host
 * form, and CallHelp opens a fixed help address with the system's default handler.
 */
using System.Windows.Forms;

using Renridor.ServiceDesk.InstallLibrary;
namespace Renridor.ServiceDesk.Setup
{
    public class FormDataEx
    {
        public SetupData setupData;
        private IISVersion _IISVersion;

        public FormDataItem formDataItem1;
        public FormDataItem formDataItem2;
        public FormDataItem formDataItem3;
        public FormDataItem formDataItem4;
        public FormDataItem formDataItem5;
        public FormDataItem formDataItem6;

        public bool inClossingAllProcess = false;
        public bool reRun = true;

        public FormDataEx(Form inWinForm)
        {
            setupData = new SetupData();
            formDataItem1 = new FormDataItem(inWinForm, null, setupData);
            // Set before the step forms are built, so the value is already filled in when each
            // step form receives this object.
            IISVersionInfo = IISInfo.GetIISVersion();

            FormStep2 formStep2 = new FormStep2(this);
            formStep2.Hide();
            // Steps 1 and 5 get a null panel for their log view; steps 2, 3, 4 and 6 log into
            // their own tableLayoutPanel.
            formDataItem2 = new FormDataItem(formStep2, formStep2.tableLayoutPanel, setupData);

            FormStep3 formStep3 = new FormStep3(this);
            formStep3.Hide();
            formDataItem3 = new FormDataItem(formStep3, formStep3.tableLayoutPanel, setupData);

            FormStep4 formStep4 = new FormStep4(this);
            formStep4.Hide();
            formDataItem4 = new FormDataItem(formStep4, formStep4.tableLayoutPanel, setupData);
            
            FormStep5 formStep5 = new FormStep5(this);
            formStep5.Hide();
            formDataItem5 = new FormDataItem(formStep5, null, setupData);

            FormStep6 formStep6 = new FormStep6(this);
            formStep6.Hide();
            formDataItem6 = new FormDataItem(formStep6, formStep6.tableLayoutPanel, setupData);
        }

        public IISVersion IISVersionInfo 
        {
            get 
            {
                return _IISVersion;
            }
            set 
            {
                _IISVersion = value;
            }
        }

        /// <summary>
        /// Closes only the step 1 form; the other step forms are not closed here.
        /// </summary>
        public void CloseAllForm()
        {
            if (formDataItem1.winForm != null)
            {
                formDataItem1.winForm.Close();
            }
        }

        public void CallHelp()
        {
            System.Diagnostics.Process.Start("http://support.vendor.example/manual/");
        }
    }
}
