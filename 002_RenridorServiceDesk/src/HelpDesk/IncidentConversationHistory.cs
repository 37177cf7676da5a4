using System;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// The conversation of an incident, stored as JSON in the incident's Conversation column.
    /// </summary>
    public partial class IncidentConversationHistory
    {
        public IncidentConversation[] Items { get; set; }
    }

    public class IncidentConversation
    {
        public string Resolution { get; set; }
        public string Description { get; set; }
        public IncidentConversationUser PostedBy { get; set; }
        public DateTime PostedOn { get; set; }
        public IncidentConversationAttachment[] Attachments { get; set; }
    }

    public class IncidentConversationUser
    {
        public string Name { get; set; }
        public string URN { get; set; }
    }

    public class IncidentConversationAttachment
    {
        public string Name { get; set; }
        public string URN { get; set; }
    }
}
