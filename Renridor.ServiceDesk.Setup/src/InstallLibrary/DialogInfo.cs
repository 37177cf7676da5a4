/*
 * Supplies the fixed explanatory text for a dialog that offers to configure the web server and
 * database automatically, and which the user can cancel to configure them manually.
 */
namespace Renridor.ServiceDesk.InstallLibrary
{
    public static class DialogInfo
    {
        public static string GetInfoText()
        {
            return "Internet Information Services Configuration and SQL configuration\r\n\r\nThis application will configure IIS and MSSQL for Fabrikam HelpDesk. You can also perform this task manually by following the instructions provided in help files.\r\n\r\nIf you prefer to perform the server configuration manually, you can cancel this dialog and follow the help file instructions.";
        }
    }
}
