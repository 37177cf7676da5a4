/*
 * Turns an incident's history entries into display items for a conversation history table. It
 * walks the entries from the last index down to index 0 and compares each entry's description and
 * resolution with the entry just before it. An item is emitted only when one of those texts
 * changed or the entry has attachments. Each item gets a title naming who posted it, the
 * modification date, an HTML list of attachment links, and HTML-encoded text with line breaks
 * turned into <br />.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.Desktops;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    /// <summary>
    /// Helper methods for the creation of the conversation history tables
    /// </summary>
    public class ConversationHistoryHelper
    {
        /// <summary>
        /// Builds an array of conversation history items
        /// </summary>
        /// <param name="entity">The incident</param>
        /// <returns>The array</returns>
        public static ConversationHistoryItem[] GetConversationHistory(Incident entity)
        {
            // Items end up in the reverse of HistoryEntries order. An incident with no history
            // entries yields an empty array.
            List<ConversationHistoryItem> items = new List<ConversationHistoryItem>();

            // Iterate over all the historyentries.
            for (int i = entity.HistoryEntries.Count - 1; 0 <= i; i--)
            {
                IncidentHistoryEntry entry = entity.HistoryEntries[i];

                ConversationHistoryItem item = new ConversationHistoryItem();

                // A true flag means the field has nothing new to show. Both start false, so the
                // entry at index 0 shows any non-empty text it has.
                bool descriptionIsSame = false;
                bool resolutionIsSame = false;

                // Iterate over all the historyentries, if the entry is not the last entry.
                if (i != 0)
                {
                    // Unchanged text is suppressed. Example: for descriptions "A","A","B" at
                    // indexes 0 to 2, index 2 shows "B", index 1 is hidden because it matches
                    // index 0, and index 0 shows "A".
                    if (entry.Data.Description == entity.HistoryEntries[i - 1].Data.Description)
                    {
                        descriptionIsSame = true;
                    }

                    if (entry.Data.Resolution == entity.HistoryEntries[i - 1].Data.Resolution)
                    {
                        resolutionIsSame = true;
                    }
                }
                // A null or empty value counts as unchanged, so no empty Description or Resolution
                // section is rendered.
                if (string.IsNullOrEmpty(entry.Data.Description))
                {
                    descriptionIsSame = true;
                }
                if (string.IsNullOrEmpty(entry.Data.Resolution))
                {
                    resolutionIsSame = true;
                }

                // only render when there is something to render
                if (!descriptionIsSame || !resolutionIsSame || entry.Data.Attachments.Count != 0)
                {
                    // render the title
                    StringBuilder renderTitle = new StringBuilder();

                    // The "on behalf of" wording is used only for the entry at index 0, and only
                    // when its modifier differs from the entry's contact. Every other entry names
                    // just the modifier.
                    if (entry.ModifiedBy.ID != entry.Data.Contact.ID && i == 0)
                    {
                        renderTitle.Append(CommonLabels.PostedBy);
                        renderTitle.Append(" ");
                        if (string.IsNullOrEmpty(entry.ModifiedBy.Name))
                        {
                            renderTitle.Append(entry.ModifiedBy.Username);
                        }
                        else
                        {
                            renderTitle.Append(entry.ModifiedBy.Name);
                        }
                        renderTitle.Append(" ");
                        renderTitle.Append(CommonLabels.PostedOnBehalfOf);
                        renderTitle.Append(" ");
                        if (entry.Data.Contact.Name == null || entry.Data.Contact.Name == string.Empty)
                        {
                            renderTitle.Append(entry.Data.Contact.Username);
                        }
                        else
                        {
                            renderTitle.Append(entry.Data.Contact.Name);
                        }
                    }
                    else
                    {
                        renderTitle.Append(CommonLabels.PostedBy);
                        renderTitle.Append(" ");
                        if (string.IsNullOrEmpty(entry.ModifiedBy.Name))
                        {
                            renderTitle.Append(entry.ModifiedBy.Username);
                        }
                        else
                        {
                            renderTitle.Append(entry.ModifiedBy.Name);
                        }
                    }
                    item.Title = renderTitle.ToString();
                    item.Date = entry.ModifiedOn;

                    // render the attachments
                    StringBuilder renderAttachments = new StringBuilder();
                    // The label is added only when there are attachments; otherwise Attachments is
                    // an empty string.
                    if (entry.Data.Attachments.Count != 0)
                    {
                        renderAttachments.Append(CommonLabels.Attachments);
                    }
                    // The first link is preceded by a space and each later link by ", ". With two
                    // files this gives the label, a space, the first link, a comma, then the
                    // second link.
                    bool _appended = false;
                    foreach (Attachment attachment in entry.Data.Attachments)
                    {
                        if (_appended)
                        {
                            renderAttachments.Append(", ");
                        }
                        else
                        {
                            renderAttachments.Append(" ");
                            _appended = true;
                        }

                        // &lt; and &gt; are entities, so the browser shows literal angle brackets
                        // around each link. The link points at the attachment GUID, while the
                        // visible name is HTML-encoded.
                        renderAttachments.Append("&lt;");
                        renderAttachments.Append("<a href=\"");
                        renderAttachments.Append(
                            UrlHelper.GetUrl("api/attachment/" + attachment.GUID));
                        renderAttachments.Append("\"");
                        renderAttachments.Append(">");
                        renderAttachments.Append(HttpUtility.HtmlEncode(attachment.Name));
                        renderAttachments.Append("</a>");
                        renderAttachments.Append("&gt;");
                    }
                    item.Attachments = renderAttachments.ToString();

                    // render the text
                    StringBuilder builder = new StringBuilder();
                    // Each changed field adds a bold label, its encoded text and a <p />
                    // separator.
                    if (!descriptionIsSame)
                    {
                        builder.Append("<b>");
                        builder.Append(CommonLabels.Description);
                        builder.Append("</b><br />");
                        builder.Append(HttpUtility.HtmlEncode(entry.Data.Description));
                        builder.Append("<p />");
                    }
                    if (!resolutionIsSame)
                    {
                        builder.Append("<b>");
                        builder.Append(CommonLabels.Resolution);
                        builder.Append("</b><br />");
                        builder.Append(HttpUtility.HtmlEncode(entry.Data.Resolution));
                        builder.Append("<p />");
                    }
                    // This runs after encoding so the inserted <br /> stays markup. "\r\n" is
                    // replaced first so a CRLF pair becomes one break instead of two.
                    builder.Replace("\r\n", "<br />").Replace("\r", "<br />").Replace("\n", "<br />");
                    item.Text = builder.ToString();

                    items.Add(item);
                }
            }

            // Convert to an array and return the result.
            return items.ToArray();
        }
    }
}
