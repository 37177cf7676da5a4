using System;
using System.Collections.Generic;
using System.Linq;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// The conversation of an incident, stored as JSON in the incident's Conversation column.
    /// </summary>
    public partial class IncidentConversationHistory
    {
        public IncidentConversation[] Items { get; set; }

        /// <summary>
        /// Reads the conversation stored in an incident's Conversation column.
        /// </summary>
        public static IncidentConversationHistory CreateFrom(string conversation)
        {
            return (IncidentConversationHistory)Renridor.ServiceDesk.Infrastructure.Core.Json.JsonConvert.DeserializeObject(conversation, typeof(IncidentConversationHistory));
        }

        /// <summary>
        /// Builds the conversation of an incident that has none stored from its history, newest
        /// entry first: each entry gives the description and resolution that differ from those
        /// of the next older entry, and its attachments; an entry with nothing of these is left out.
        /// </summary>
        public static IncidentConversationHistory CreateFrom(Incident incident)
        {
            List<IncidentConversation> items = new List<IncidentConversation>();
            List<IncidentHistoryEntry> entries = incident.HistoryEntries.OrderByDescending(e => e.ModifiedOn).ToList();
            for (int i = 0; i < entries.Count; i++)
            {
                IncidentData data = entries[i].Data;
                IncidentData older = i + 1 < entries.Count ? entries[i + 1].Data : null;
                string description = older != null && older.Description == data.Description ? null : data.Description;
                string resolution = older != null && older.Resolution == data.Resolution ? null : data.Resolution;
                if (string.IsNullOrWhiteSpace(description) && string.IsNullOrWhiteSpace(resolution) && data.Attachments.Count == 0)
                {
                    continue;
                }
                User poster = entries[i].ModifiedBy;
                items.Add(new IncidentConversation()
                {
                    Description = description ?? string.Empty,
                    Resolution = resolution ?? string.Empty,
                    PostedBy = poster == null ? null : new IncidentConversationUser()
                    {
                        Name = poster.Username,
                        URN = (poster is ContactUser ? "contact/" : "user/") + poster.ID
                    },
                    PostedOn = entries[i].ModifiedOn,
                    Attachments = data.Attachments.Select(a => new IncidentConversationAttachment() { Name = a.Name, URN = "attachment/" + a.GUID }).ToArray()
                });
            }
            return new IncidentConversationHistory() { Items = items.ToArray() };
        }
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
