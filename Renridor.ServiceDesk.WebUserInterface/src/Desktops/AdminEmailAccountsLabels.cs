/*
 * Declares the read-only text labels for the email accounts admin screen. Each static field pairs
 * a default English string with a fixed GUID through the inherited Label and WithGuid calls.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    public class AdminEmailAccountsLabels : LanguageLabelsContainer
    {
        public static readonly ILabel GridCaption =
            Label("Email Accounts").WithGuid("{F3BEC8E3-5B62-476A-8EB2-7EFBD8856B46}");

        public static readonly ILabel Name =
            Label("Name").WithGuid("{DA5C18F5-0D77-4577-8E36-43978ACC203E}");

        public static readonly ILabel PopServer =
            Label("POP3 Server").WithGuid("{3363A092-4AAC-4EE5-91B7-1E103F398C18}");

        public static readonly ILabel IMAPServer =
            Label("IMAP Server").WithGuid("{4463A092-45AC-4EE5-91B7-2E1034098C18}");

        public static readonly ILabel SMTPServer =
            Label("SMTP Server").WithGuid("{5163A092-45AC-4EE5-91B7-3E1035098C18}");

        /// <summary>
        /// EnableSMTP, EnableIMAP and EnablePOP3 carry only the protocol name as their text, unlike
        /// the server labels above.
        /// </summary>
        public static readonly ILabel EnableSMTP =
            Label("SMTP").WithGuid("{303342D2-5FC6-400B-BE5B-333BCE4A330E}");

		public static readonly ILabel EnableIMAP =
		    Label("IMAP").WithGuid("{301142D2-5FC6-400B-BE5B-333BCE4A330E}");

        public static readonly ILabel EnablePOP3 =
            Label("POP3").WithGuid("{302242D2-5FC6-400B-BE5B-333BCE4A330E}");

        /// <summary>
        /// Has the same text as GridCaption but a different GUID, so the two are separate label
        /// entries.
        /// </summary>
        public static readonly ILabel Title =
            Label("Email Accounts").WithGuid("{BF98F670-9928-4920-8F05-DB5C4AF64704}");
    }
}
