/*
 * Page code-behind whose Page_Load is empty, adding no server logic.
 */
using System;

namespace WebChat
{
    public partial class SupporterRoom : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
