using System;
using System.Collections.Generic;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops.HelpDesk
{
    /// <summary>
    /// A user's preferences as JSON: the version and the recently visited items.
    /// </summary>
    public class UserPreferenceExt
    {
        public string Version { get; set; }
        public List<UserRecentItem> UserRecentItems { get; set; }
    }

    public class UserRecentItem
    {
        public string Url { get; set; }
        public string Uri { get; set; }
        public string ReferrerUrl { get; set; }
        public DateTime CreatedOn { get; set; }
        public int Count { get; set; }
    }
}
