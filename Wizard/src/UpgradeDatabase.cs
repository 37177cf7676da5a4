/*
 * Builds a new service desk database from an existing one on the same server. It creates the
 * database, runs two embedded SQL scripts to create and seed its objects, then copies rows table
 * by table, holding one connection to the old database and one to the new. The public Upgrade
 * first turns old groups into teams and old business units into accounts, and keeps both
 * translations in Hashtables that the private Upgrade hands to user, incident and work order
 * copying. Most copied rows keep their old IDs through IDENTITY_INSERT, so links between them stay
 * valid without remapping. History end times and JSON incident conversations are then derived from
 * the new database's own rows. Per-row insert failures are caught and skipped, while failures in
 * the delete, cleanup and old-table reading steps propagate and stop the run.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;

using HtmlAgilityPack;

using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core.Json;
using Renridor.ServiceDesk.Infrastructure.Resources;

namespace Wizard
{
	public class UpgradeDatabase
	{
		/// <summary>
		/// Uses the wizard data for the server, the credentials, the old database name, the new
		/// database name, the GroupToTeam map from old group names to team names, and the licence
		/// key. The steps run in a fixed order. The group-to-team and business-unit-to-account maps
		/// must exist before the private Upgrade runs, because users, incidents and work orders are
		/// translated through them. The licence row and the reports user come last, after all
		/// copied users are in place.
		/// </summary>
		public void Upgrade(UpgradeDatabaseWizardSheetData data)
		{
			// Connects straight to the old database, which is only read from. Every later SELECT
			// on the old data goes through this one connection.
			using (SqlConnection oldConnection = new SqlConnection(SQLHelper.ConnectionString(data.SqlServer, data.Username, data.Password, data.Database)))
			{
				oldConnection.Open();

				// Connects without a database name so that CREATE DATABASE can run on a database
				// that does not exist yet. The USE statement below then points this same
				// connection at the new database for every later command.
				using (SqlConnection newConnection = new SqlConnection(SQLHelper.ConnectionString(data.SqlServer, data.Username, data.Password)))
				{
					newConnection.Open();

					using (SqlCommand createDatabase = newConnection.CreateCommand())
					{
						// Doubling each closing bracket keeps the whole name inside one bracketed
						// identifier. Example: a name typed as a]b becomes [a]]b], which SQL
						// Server reads as the single name a]b. A null name becomes an empty string
						// here.
						string newDatabase = (data.NewDatabase ?? string.Empty).Replace("]", "]]");
						createDatabase.CommandText = "CREATE DATABASE [" + newDatabase + "]";
						createDatabase.ExecuteNonQuery();
						createDatabase.CommandText = "USE [" + newDatabase + "]";
						createDatabase.ExecuteNonQuery();
					}

					// The create-objects script runs before the initialize script, both on the new
					// database. Later steps depend on what they set up: users 1 and 2, the
					// IncidentTemplate, DatabaseVersion and Options tables, and the lookup tables
					// that are emptied before copying.
					string script = EmbeddedResourceLoader.LoadFile("Wizard.DatabaseScripts.RenridorServiceDesk_Database_CreateObjects.sql", Assembly.GetExecutingAssembly());
					SQLHelper.ExecuteScript(script, newConnection);

					script = EmbeddedResourceLoader.LoadFile("Wizard.DatabaseScripts.RenridorServiceDesk_Database_Initialize.sql", Assembly.GetExecutingAssembly());
					SQLHelper.ExecuteScript(script, newConnection);

					{
						// map old group IDs to new team IDs
						Hashtable groupToTeam = new Hashtable();

						// Reads from the old connection while GetTeamID writes through the new
						// one. Each connection has only one open reader at a time. Without MARS,
						// opening a second reader on the connection that is being read would fail.
						using (SqlCommand command = new SqlCommand("SELECT * FROM Groups", oldConnection))
						{
							using (SqlDataReader reader = command.ExecuteReader())
							{
								while (reader.Read())
								{
									string groupName = reader["GroupName"] as string;

									// Only groups whose name appears in the wizard's map get a
									// team. Unmapped groups have no entry, so their users and
									// incidents end up with no team. Example: if the map sends
									// "Support" to "Level 1", the Support group's GroupID is
									// stored against the ID of the Level 1 team, whether that team
									// was found or newly created.
									if (data.GroupToTeam.ContainsKey(groupName))
									{
										long teamID = GetTeamID(newConnection, data.GroupToTeam[groupName] as string);

										// A team ID of 0 means creating the team failed. Leaving
										// it out of the map makes later lookups see null and store
										// no team.
										if (0 != teamID)
										{
											// The key is the boxed value straight from the reader,
											// not a cast long. Later lookups also pass reader
											// values, and boxed longs of equal value match as
											// Hashtable keys.
											groupToTeam[reader["GroupID"]] = teamID;
										}
									}
								}
							}
						}

						{
							// move over accounts
							Hashtable businessUnitToAccount = new Hashtable();

							// Every old business unit is copied as a new account row. The map goes
							// from the old BusinessUnitID to the new identity value, because
							// accounts get fresh IDs rather than keeping their old ones.
							using (SqlCommand command = new SqlCommand("SELECT * FROM BusinessUnit", oldConnection))
							{
								using (SqlDataReader reader = command.ExecuteReader())
								{
									while (reader.Read())
									{
										long accountID = CreateAccount(reader, newConnection);

										if (0 != accountID)
										{
											// A failed insert returns 0 and is left out of the
											// map. Incidents and users that point at that business
											// unit then get no account.
											businessUnitToAccount[(long)reader["BusinessUnitID"]] = accountID;
										}
									}
								}
							}

							// Runs the rest of the copy. It needs both maps filled first and must
							// run inside the nested block that declares businessUnitToAccount.
							Upgrade(oldConnection, newConnection, groupToTeam, businessUnitToAccount);

              // write out the license key
              try
              {
                using (SqlCommand command = newConnection.CreateCommand())
                {
                  // The key is passed as a parameter. Any failure, including an empty or rejected
                  // key, is swallowed so the upgrade still finishes.
                  command.CommandText = "INSERT INTO License (LicenseKey) VALUES (@LicenseKey)";

                  command.Parameters.Add(new SqlParameter("LicenseKey", data.LicenceKey));
                  command.ExecuteNonQuery();
                }
              }
              catch
              {
              }

              // set up the reports user
              try
              {
                // Stays 0 if the insert below throws. In that case the catch also skips the
                // Options row, so no option points at a missing user.
                long userID = 0;

                using (SqlCommand command = newConnection.CreateCommand())
                {
                  command.CommandText = @"INSERT INTO Users 
	(FirstName, 
	 LastName, 
	 Email, 
	 ReceiveEmails, 
	 Password, 
	 UserName, 
	 LanguageID, 
	 UserType, 
	 AuthenticationToken) 
VALUES 
	('Report', 'Report', 'report@report', 0, @Password, 'report', NULL, 'RegularUser', newid())
          SELECT @@IDENTITY";

                  // Stores a random hex string in the password column, so the reports account
                  // starts without any fixed password value.
                  command.Parameters.Add(new SqlParameter("Password", RandomPasswordHash()));

                  // SELECT @@IDENTITY after the insert returns the new user's generated ID.
                  // ExecuteScalar hands that back as a decimal, and Convert turns it into a long.
                  userID = Convert.ToInt64(command.ExecuteScalar());
                }

                using (SqlCommand command = newConnection.CreateCommand())
                {
                  // The value is a long, so concatenating it into the SQL adds only digits. The
                  // option name is a fixed key stored as text, and the option value is the reports
                  // user's ID.
                  command.CommandText = "INSERT INTO Options (OptionName, OptionValue) VALUES ('AD86AA71-1AB5-4144-9ED7-3D9167A65AA0', " + userID + ")";
                  command.ExecuteNonQuery();
                }
              }
              catch
              {
              }
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the ID of an existing team (BusinessUnitTypeID 1) with this name, or creates the
		/// team when none is found. The first matching row wins if names repeat. If the lookup
		/// query throws, the method also falls through to creating a team. A null name is searched
		/// as an empty string.
		/// </summary>
		private long GetTeamID(SqlConnection newConnection, string name)
		{
			try
			{
				string find = "SELECT * FROM BusinessUnit WHERE BusinessUnitTypeID = 1 AND BusinessUnitName = @BusinessUnitName";

				using (SqlCommand command = new SqlCommand(find, newConnection))
				{
					command.Parameters.Add(new SqlParameter("BusinessUnitName", name ?? string.Empty));

					using (SqlDataReader reader = command.ExecuteReader())
					{
						// Returns from inside the loop on the first row. When there are no rows
						// the loop exits and control reaches CreateTeam.
						while (reader.Read())
							return (long)reader["BusinessUnitID"];
					}
				}
			}
			catch
			{
			}

			return CreateTeam(newConnection, name);
		}

		/// <summary>
		/// Inserts a team row and returns its new identity value. It returns 0 on any failure,
		/// which callers treat as "no team".
		/// </summary>
		private long CreateTeam(SqlConnection newConnection, string name)
		{
			string sqlInsert = @"
INSERT INTO BusinessUnit 
	(BusinessUnitName, BusinessUnitTypeID) 
VALUES 
	(@BusinessUnitName, 1)
SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("BusinessUnitName", name));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		/// <summary>
		/// Returns every email that more than one old user has. COUNT(Email) ignores NULLs, so
		/// users without an email are never reported as duplicates. The result is matched exactly
		/// in CreateUser, so emails that differ only in letter case are compared as stored.
		/// </summary>
		private string[] FindDuplicateEmails(SqlConnection oldConnection)
		{
			List<string> emails = new List<string>();

			using (SqlCommand command = new SqlCommand("SELECT Email FROM Users GROUP BY Email HAVING (COUNT(Email) > 1)", oldConnection))
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
						emails.Add(reader["Email"] as string);
				}
			}

			return emails.ToArray();
		}

		#region Object Upgrading

		/// <summary>
		/// The order matters. The lookup tables (Service, ClosureClassification, Category,
		/// IncidentOrigin) are emptied and refilled with their old IDs before incidents are copied,
		/// so incidents keep pointing at the same rows. Users come before incidents, incidents
		/// before their history, and work orders before their history. Attachments are linked only
		/// after those rows and the documents exist. The derived steps at the end read back what
		/// was just written to the new database.
		/// </summary>
		private void Upgrade(SqlConnection oldConnection, SqlConnection newConnection, Hashtable groupToTeam, Hashtable businessUnitToAccount)
		{
			// Clears every template's ServiceID first, so that no template still points at a
			// service row that DeleteServices is about to remove.
			DeleteAllReferences(newConnection);
      ResetDatabaseVersion(newConnection);
			// All three lookups read the old database in full before any user is inserted.
			// CreateUser then scans them in memory for each user instead of querying again.
			Hashtable groupToUsers = GetGroupToUsers(oldConnection);
			Hashtable businessUnitToUsers = GetBusinessUnitToUsers(oldConnection);
			string[] duplicateEmails = FindDuplicateEmails(oldConnection);

			{
				// Empties the incident, document and user data in the new database, keeping users
				// 1 and 2. The copy of user 2 below then overwrites the kept administrator with
				// the old one's details.
				CleanUpUsers(newConnection);
        CopyAdminUserData(oldConnection, newConnection);

        // Users 1 and 2 already exist in the new database. Inserting them again with their
        // explicit IDs would collide, so they are excluded here and handled by CopyAdminUserData.
        using (SqlCommand command = new SqlCommand("SELECT * FROM Users WHERE UserID <> 1 AND UserID <> 2", oldConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
							CreateUser(reader, newConnection, groupToUsers, groupToTeam, businessUnitToAccount, businessUnitToUsers, duplicateEmails);
					}
				}
			}

			{
				DeleteServices(newConnection);

				using (SqlCommand command = new SqlCommand("SELECT * FROM Service", oldConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							CreateService(reader, newConnection);
						}
					}
				}
			}

			{
				DeleteClosureClassification(newConnection);

				using (SqlCommand command = new SqlCommand("SELECT * FROM ClosureClassification", oldConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{

							CreateClosureClassification(reader, newConnection);
						}
					}
				}
			}

			{
				DeleteIncidentCategory(newConnection);

				using (SqlCommand command = new SqlCommand("SELECT * FROM IncidentCategory", oldConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{

							CreateIncidentCategory(reader, newConnection);
						}
					}
				}
			}

			{
				DeleteIncidentOrigin(newConnection);

				using (SqlCommand command = new SqlCommand("SELECT * FROM IncidentOrigin", oldConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{

							CreateIncidentOrigin(reader, newConnection);
						}
					}
				}
			}

			{
				// Incidents keep their old IncidentID. IncidentHistory, WorkOrder and the
				// attachment links copied later can therefore use the old IDs as they are.
				using (SqlCommand command = new SqlCommand("SELECT * FROM Incident", oldConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
							CreateIncident(reader, newConnection, groupToTeam, businessUnitToAccount);
					}
				}
			}

			{
				using (SqlCommand command = new SqlCommand("SELECT * FROM IncidentHistory", oldConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
							CreateIncidentHistory(reader, newConnection, groupToTeam, businessUnitToAccount);
					}
				}
			}

			{
				using (SqlCommand command = new SqlCommand("SELECT * FROM WorkOrder", oldConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
							CreateWorkOrder(reader, newConnection, groupToTeam);
					}
				}
			}

			{
				using (SqlCommand command = new SqlCommand("SELECT * FROM WorkOrderHistory", oldConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
							CreateWorkOrderHistory(reader, newConnection, groupToTeam);
					}
				}
			}

			{
				// Every copied knowledge base item and history row gets this value as its
				// ParentDocumentID. The documents therefore all sit under the same parent, ID 1.
				long defaultNamespace = 1;

				using (SqlCommand command = new SqlCommand("SELECT * FROM KnowledgeBaseItem", oldConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
							CreateDocument(reader, newConnection, defaultNamespace);
					}
				}

				using (SqlCommand command = new SqlCommand("SELECT * FROM KnowledgeBaseItemHistory", oldConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
							CreateDocumentHistory(reader, newConnection, defaultNamespace);
					}
				}

				// Runs after documents, incident history and work order history are copied,
				// because the association rows refer to those IDs.
				CreateAttachments(oldConnection, newConnection);
				// Must run after all IncidentHistory rows exist. It replaces the EndedOn
				// placeholder that CreateIncidentHistory wrote.
				CreateIncidentHistoryEndedOn(newConnection);
				// Must run after attachments are linked, because each conversation entry lists the
				// attachments of its history row.
				CreateConversations(newConnection);
				AddAnonymousUser(newConnection);
			}
		}

		/// <summary>
		/// For each incident, history rows are sorted oldest first. Each row takes the CreatedOn of
		/// the row after it in that order. Example: rows created at 8:00, 9:00 and 10:00 get
		/// EndedOn 9:00 and 10:00 in turn. The 10:00 row keeps the value written at insert time.
		/// </summary>
		private void CreateIncidentHistoryEndedOn(SqlConnection newConnection)
		{
			// Collects every incident ID first and closes the reader before the per-incident
			// queries. Each later query opens its own reader on the same connection, so only one
			// reader is open at a time.
			List<long> incidents = new List<long>();

			using (SqlCommand command = new SqlCommand("SELECT IncidentID FROM Incident", newConnection))
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						incidents.Add((long)reader["IncidentID"]);
					}
				}
			}

			foreach (long incidentID in incidents)
			{
				List<DateTime> incidentHistoryModified = new List<DateTime>();
				List<long> incidentHistory = new List<long>();
				using (SqlCommand command = new SqlCommand("SELECT * FROM IncidentHistory WHERE IncidentID = " + incidentID + " ORDER BY CreatedOn ASC", newConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							incidentHistoryModified.Add((DateTime)reader["CreatedOn"]);
							incidentHistory.Add((long)reader["IncidentHistoryID"]);
						}
					}
				}

				// The index starts one ahead of the row being updated. Row i therefore receives
				// the CreatedOn of row i+1. An incident with a single history row gets no update,
				// because Count (1) is not greater than index (1).
				int index = 1;
				foreach (long incidentHistoryID in incidentHistory)
				{
					string sqlUpdate = @"UPDATE IncidentHistory SET EndedOn=@EndedOn WHERE IncidentHistoryID = @IncidentHistoryID";

					if (incidentHistoryModified.Count > index)
					{
						try
						{
							using (SqlCommand command = newConnection.CreateCommand())
							{
								command.CommandText = sqlUpdate;

								command.Parameters.Add(new SqlParameter("IncidentHistoryID", incidentHistoryID));
								// The index moves forward only when an update is built. This keeps
								// it exactly one step ahead of the row being written.
								command.Parameters.Add(new SqlParameter("EndedOn", incidentHistoryModified[index++]));

								// UPDATE returns no result set, so ExecuteScalar gives null and
								// Convert.ToInt64 turns it into 0. The value is discarded, and
								// only the side effect matters.
								Convert.ToInt64(command.ExecuteScalar());
							}
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds one JSON conversation per incident from its history rows, newest first. Each row
		/// contributes only the text that changed compared with the next older row,
		/// plus its attachments. Rows with nothing new and no attachments are dropped.
		/// </summary>
		private void CreateConversations(SqlConnection newConnection)
		{
			List<long> incidents = new List<long>();

			using (SqlCommand command = new SqlCommand("SELECT IncidentID FROM Incident", newConnection))
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						incidents.Add((long)reader["IncidentID"]);
					}
				}
			}

			// Each incident's conversation is rebuilt from scratch. The resolution and description
			// baselines below start empty, so the first history row's text always counts as new
			// unless it is blank.
			foreach (long incidentID in incidents)
			{
				List<long> incidentHistory = new List<long>();
				// ModifiedOn ASC sets the order that the repeated-text comparison below depends
				// on. A different order would change which row keeps each text. The list is
				// reversed afterwards so conversations stay newest first.
				using (SqlCommand command = new SqlCommand("SELECT IncidentHistoryID FROM IncidentHistory WHERE IncidentID = " + incidentID + " ORDER BY ModifiedOn ASC", newConnection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							incidentHistory.Add((long)reader["IncidentHistoryID"]);
						}
					}
				}

				string oldResolution = string.Empty;
				string oldDescription = string.Empty;

				List<IncidentConversation> conversations = new List<IncidentConversation>();
				foreach (long incidentHistoryID in incidentHistory)
				{
					string resolution = string.Empty;
					string description = string.Empty;
					long posterID = 0;
					// Used as the entry time only if no history row is read. Normally the row's
					// ModifiedOn replaces it.
					DateTime modifiedOn = DateTime.Now;

					using (SqlCommand command = new SqlCommand("SELECT * FROM IncidentHistory WHERE IncidentHistoryID = " + incidentHistoryID, newConnection))
					{
						using (SqlDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								resolution = reader["Resolution"] as string;
								// Example: history texts "A", "B", "B", oldest first, keep "A",
								// then "B", then blank. A NULL text is blanked and also becomes
								// the comparison value.
								if (resolution == null || resolution == oldResolution)
								{
									oldResolution = resolution;
									resolution = string.Empty;
								}
								else
								{
									oldResolution = resolution;
								}

								description = reader["Description"] as string;
								if (description == null || description == oldDescription)
								{
									oldDescription = description;
									description = string.Empty;
								}
								else
								{
									oldDescription = description;
								}

								posterID = (long)reader["CreatedBy"];
								modifiedOn = (DateTime)reader["ModifiedOn"];
							}
						}
					}

					List<IncidentConversationAttachment> attachments = new List<IncidentConversationAttachment>();
					// History IDs come from the database, so this check only skips an ID of 0.
					// Each linked attachment is fetched by a separate query once the link reader
					// has closed.
					if (0 != incidentHistoryID)
					{
						List<long> attachmentIDs = new List<long>();

						using (SqlCommand command = new SqlCommand("SELECT * FROM Attachment_IncidentHistory WHERE IncidentHistoryID = " + incidentHistoryID, newConnection))
						{
							using (SqlDataReader reader = command.ExecuteReader())
							{
								while (reader.Read())
								{
									attachmentIDs.Add((long)reader["AttachmentID"]);
								}
							}
						}
						foreach (long attachmentID in attachmentIDs)
						{
							using (SqlCommand command = new SqlCommand("SELECT * FROM Attachment WHERE AttachmentID = " + attachmentID, newConnection))
							{
								using (SqlDataReader reader = command.ExecuteReader())
								{
									while (reader.Read())
									{
										attachments.Add(
											new IncidentConversationAttachment()
											{
												Name = reader["AttachmentName"] as string,
												URN = "attachment/" + (reader["GUID"] as Guid?).ToString()
											});
									}
								}
							}
						}
					}

					IncidentConversationUser ident = null;
					// A poster ID of 0 leaves the poster null. Contact users get a "contact/" URN
					// and every other user type gets a "user/" URN, both followed by the numeric
					// user ID.
					if (0 != posterID)
					{
						using (SqlCommand command = new SqlCommand("SELECT * FROM Users WHERE UserID = " + posterID, newConnection))
						{
							using (SqlDataReader reader = command.ExecuteReader())
							{
								while (reader.Read())
								{
									string userType = reader["UserType"] as string;
									if (userType == "ContactUser")
									{
										ident =
											new IncidentConversationUser()
											{
												Name = reader["UserName"] as string,
												URN = "contact/" + (long)reader["UserID"]
											};
									}
									else
									{
										ident =
											new IncidentConversationUser()
											{
												Name = reader["UserName"] as string,
												URN = "user/" + (long)reader["UserID"]
											};
									}
								}
							}
						}
					}

					// Text made only of whitespace counts as empty. Example: a history row whose
					// only change is a resolution of "   " and which has no attachments adds no
					// entry.
					bool resolutionEmpty = string.IsNullOrEmpty(resolution) || string.IsNullOrEmpty(resolution.Trim());
					bool descriptionEmpty = string.IsNullOrEmpty(description) || string.IsNullOrEmpty(description.Trim());
					bool attachmentsExist = 0 != attachments.Count;

					if (!resolutionEmpty || !descriptionEmpty || attachmentsExist)
					{
						IncidentConversation conversation = new IncidentConversation()
						{
							Resolution = CleanUpHtml(resolution),
							Description = CleanUpHtml(description),
							PostedBy = ident,
							PostedOn = modifiedOn,
							Attachments = attachments.ToArray()
						};

						conversations.Add(conversation);
					}
				}

				// Entries were built oldest first because the repeated-text comparison depends on
				// that order. Reversing puts the newest entry first in the stored JSON.
				conversations.Reverse();

				IncidentConversationHistory newIncidentHistory = new IncidentConversationHistory()
				{
					Items = conversations.ToArray()
				};

				string sqlUpdate = @"UPDATE Incident SET Conversation=@Conversation WHERE IncidentID = @IncidentID";

				try
				{
					using (SqlCommand command = newConnection.CreateCommand())
					{
						command.CommandText = sqlUpdate;

						command.Parameters.Add(new SqlParameter("IncidentID", incidentID));
            // The whole history is stored as one JSON string in the incident's Conversation
            // column. An incident with no qualifying entries gets an object whose Items array is
            // empty.
            command.Parameters.Add(new SqlParameter("Conversation", JsonConvert.SerializeObject(newIncidentHistory)));

						Convert.ToInt64(command.ExecuteScalar());
					}
				}
				catch
				{
				}
			}
		}

    /// <summary>
    /// Parses the text as HTML and removes script elements only when the regex finds an opening tag
    /// with a matching closing tag of the same name. The \1 backreference enforces the matching
    /// name, and the check ignores case. Without Singleline, "." does not cross line breaks, so a
    /// pair must sit on one line to count. Example:
    /// "&lt;p&gt;hi&lt;/p&gt;&lt;script&gt;x()&lt;/script&gt;" comes back without the script
    /// element, while "a &lt; b" is returned as it is. Callers pass non-null strings, and
    /// Regex.Match rejects null.
    /// </summary>
    private string CleanUpHtml(string html)
    {
      Match matchResult = Regex.Match(html, "<([A-Z][A-Z0-9]*)\\b[^>]*>(.*?)<\\/\\1>", RegexOptions.IgnoreCase);

      if (matchResult.Success)
      {
        HtmlDocument doc = new HtmlDocument();
        doc.LoadHtml(html);

        // SelectNodes returns null rather than an empty collection when nothing matches, so the
        // null check is required.
        HtmlNodeCollection scriptNodes = doc.DocumentNode.SelectNodes("//script");
        if (scriptNodes != null)
        {
          foreach (HtmlNode node in scriptNodes)
          {
            // A parent is needed to detach the node. Each script node is removed together with its
            // contents.
            if (node.ParentNode != null)
              node.ParentNode.RemoveChild(node);
          }
        }

        StringWriter sw = new StringWriter();
        doc.Save(sw);

        html = sw.ToString();
      }

      return html;
    }

		/// <summary>
		/// Attachment rows keep their old AttachmentID, so the three link tables that follow can be
		/// copied with the old IDs unchanged. The order matters: attachments first, then their
		/// links to incident history, work order history and documents. A link row that fails, for
		/// example because its target was never copied, is skipped.
		/// </summary>
		private void CreateAttachments(SqlConnection oldConnection, SqlConnection newConnection)
		{
			using (SqlCommand command = new SqlCommand("SELECT * FROM Attachment", oldConnection))
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
						CreateAttachment(reader, newConnection);
				}
			}

			using (SqlCommand command = new SqlCommand("SELECT * FROM Attachment_IncidentHistory", oldConnection))
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
						AssociateAttachmentWithIncident(reader, newConnection);
				}
			}

			using (SqlCommand command = new SqlCommand("SELECT * FROM Attachment_WorkOrderHistory", oldConnection))
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
						AssociateAttachmentWithWorkOrder(reader, newConnection);
				}
			}

			using (SqlCommand command = new SqlCommand("SELECT * FROM Attachment_KnowledgeBaseItem", oldConnection))
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
						AssociateAttachmentWithDocument(reader, newConnection);
				}
			}
		}

		private long GetEntityInfo(long entity, long entityType, SqlConnection newConnection)
		{
			string sqlSelect = "SELECT * FROM EntityInfo WHERE EntityType=@EntityType AND EntityID=@EntityID";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlSelect;

					command.Parameters.Add(new SqlParameter("EntityType", entityType));
					command.Parameters.Add(new SqlParameter("EntityID", entity));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		private long CreateEntityInfo(long entity, long entityType, SqlConnection newConnection)
		{
			string sqlInsert = @"
INSERT INTO EntityInfo 
	(EntityType, EntityID) 
VALUES 
	(@EntityType, @EntityID)

SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("EntityType", entityType));
					command.Parameters.Add(new SqlParameter("EntityID", entity));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		private long AssociateTagWithUser(SqlDataReader reader, SqlConnection newConnection)
		{
			long userEntity = (long)reader["TaggedUserEntityID"];

			long entityInfoID = GetEntityInfo(userEntity, 2, newConnection);

			if (0 == entityInfoID)
				entityInfoID = CreateEntityInfo(userEntity, 2, newConnection);

			if (0 != entityInfoID)
			{
				string sqlInsert = @"
INSERT INTO Tags_UserTagEntity 
	(UserID, TagID, TimeStamp, EntityInfoID) 
VALUES 
	(@UserID, @TagID, @TimeStamp, @EntityInfoID)

SELECT @@IDENTITY";

				try
				{
					using (SqlCommand command = newConnection.CreateCommand())
					{
						command.CommandText = sqlInsert;

						command.Parameters.Add(new SqlParameter("UserID", reader["UserID"]));
						command.Parameters.Add(new SqlParameter("TagID", reader["TagID"]));
						command.Parameters.Add(new SqlParameter("TimeStamp", reader["TimeStamp"]));
						command.Parameters.Add(new SqlParameter("EntityInfoID", entityInfoID));

						return Convert.ToInt64(command.ExecuteScalar());
					}
				}
				catch
				{
				}
			}

			return 0;
		}

		private long AssociateTagWithIncident(SqlDataReader reader, SqlConnection newConnection)
		{
			long userEntity = (long)reader["IncidentID"];

			long entityInfoID = GetEntityInfo(userEntity, 1, newConnection);

			if (0 == entityInfoID)
				entityInfoID = CreateEntityInfo(userEntity, 1, newConnection);

			if (0 != entityInfoID)
			{
				string sqlInsert = @"
INSERT INTO Tags_UserTagEntity 
	(UserID, TagID, TimeStamp, EntityInfoID) 
VALUES 
	(@UserID, @TagID, @TimeStamp, @EntityInfoID)

SELECT @@IDENTITY";

				try
				{
					using (SqlCommand command = newConnection.CreateCommand())
					{
						command.CommandText = sqlInsert;

						command.Parameters.Add(new SqlParameter("UserID", reader["UserID"]));
						command.Parameters.Add(new SqlParameter("TagID", reader["TagID"]));
						command.Parameters.Add(new SqlParameter("TimeStamp", reader["TimeStamp"]));
						command.Parameters.Add(new SqlParameter("EntityInfoID", entityInfoID));

						return Convert.ToInt64(command.ExecuteScalar());
					}
				}
				catch
				{
				}
			}

			return 0;
		}

		private long CreateTag(SqlDataReader reader, SqlConnection newConnection)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT Tags ON

INSERT INTO Tags 
	(TagID, Name) 
VALUES 
	(@TagID, @Name)

SET IDENTITY_INSERT Tags OFF
SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("TagID", reader["TagID"]));
					command.Parameters.Add(new SqlParameter("Name", reader["Name"]));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		private long CreateAccount(SqlDataReader reader, SqlConnection newConnection)
		{
			string sqlInsert = @"
INSERT INTO BusinessUnit 
	(BusinessUnitName, Division, WebSiteUrl, MainPhone, OtherPhone, Fax, Email, Street, City, StateProvince, ZIPPostalCode, CountryRegionID, Note, CreatedOn, 
	ModifiedOn, BusinessUnitTypeID, Active) 
VALUES 
	(@BusinessUnitName, @Division, @WebSiteUrl, @MainPhone, @OtherPhone, @Fax, @Email, @Street, @City, @StateProvince, @ZIPPostalCode, @CountryRegionID, @Note, @CreatedOn, 
	@ModifiedOn, 0, @Active)

SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("BusinessUnitName", reader["BusinessUnitName"]));
					command.Parameters.Add(new SqlParameter("Division", reader["Division"]));
					command.Parameters.Add(new SqlParameter("WebSiteUrl", reader["WebSiteUrl"]));
					command.Parameters.Add(new SqlParameter("MainPhone", reader["MainPhone"]));
					command.Parameters.Add(new SqlParameter("OtherPhone", reader["OtherPhone"]));
					command.Parameters.Add(new SqlParameter("Fax", reader["Fax"]));
					command.Parameters.Add(new SqlParameter("Email", reader["Email"]));
					command.Parameters.Add(new SqlParameter("Street", reader["Street"]));
					command.Parameters.Add(new SqlParameter("City", reader["City"]));
					command.Parameters.Add(new SqlParameter("StateProvince", reader["StateProvince"]));
					command.Parameters.Add(new SqlParameter("ZIPPostalCode", reader["ZIPPostalCode"]));
					command.Parameters.Add(new SqlParameter("CountryRegionID", reader["CountryRegionID"]));
					command.Parameters.Add(new SqlParameter("Note", reader["Note"]));
					command.Parameters.Add(new SqlParameter("CreatedOn", reader["CreatedOn"]));
					command.Parameters.Add(new SqlParameter("ModifiedOn", reader["ModifiedOn"]));
					command.Parameters.Add(new SqlParameter("Active", reader["Active"]));
					command.Parameters.Add(new SqlParameter("Deleted", !(bool)reader["Active"]));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		/// <summary>
		/// The old KnowledgeBaseItemID is used directly as the DocumentID. This works because
		/// CreateDocument keeps that ID as Document.ID.
		/// </summary>
		private void AssociateAttachmentWithDocument(SqlDataReader reader, SqlConnection newConnection)
		{
			string sqlInsert = @"
INSERT INTO Attachment_Document
	(AttachmentID, DocumentID) 
VALUES 
	(@AttachmentID, @DocumentID)";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("AttachmentID", reader["AttachmentID"]));
					command.Parameters.Add(new SqlParameter("DocumentID", reader["KnowledgeBaseItemID"]));

					command.ExecuteNonQuery();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Links an attachment to an incident history row using the old IDs, which both copies
		/// keep.
		/// </summary>
		private void AssociateAttachmentWithIncident(SqlDataReader reader, SqlConnection newConnection)
		{
			string sqlInsert = @"
INSERT INTO Attachment_IncidentHistory 
	(AttachmentID, IncidentHistoryID) 
VALUES 
	(@AttachmentID, @IncidentHistoryID)";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("AttachmentID", reader["AttachmentID"]));
					command.Parameters.Add(new SqlParameter("IncidentHistoryID", reader["IncidentHistoryID"]));

					command.ExecuteNonQuery();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Links an attachment to a work order history row using the old IDs.
		/// CreateWorkOrderHistory keeps WorkOrderHistoryID, so the link points at the copied row.
		/// </summary>
		private void AssociateAttachmentWithWorkOrder(SqlDataReader reader, SqlConnection newConnection)
		{
			string sqlInsert = @"
INSERT INTO Attachment_WorkOrderHistory 
	(AttachmentID, WorkOrderHistoryID) 
VALUES 
	(@AttachmentID, @WorkOrderHistoryID)";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("AttachmentID", reader["AttachmentID"]));
					command.Parameters.Add(new SqlParameter("WorkOrderHistoryID", reader["WorkOrderHistoryID"]));

					command.ExecuteNonQuery();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Copies one attachment with its original AttachmentID, file name, binary content, size
		/// and creation time. Any insert failure is swallowed.
		/// </summary>
		private long CreateAttachment(SqlDataReader reader, SqlConnection newConnection)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT Attachment ON

INSERT INTO Attachment 
	(AttachmentID, AttachmentName, Attachment, AttachmentSize, CreatedOn) 
VALUES 
	(@AttachmentID, @AttachmentName, @Attachment, @AttachmentSize, @CreatedOn)

SET IDENTITY_INSERT Attachment OFF";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("AttachmentID", reader["AttachmentID"]));
					command.Parameters.Add(new SqlParameter("AttachmentName", reader["AttachmentName"]));
					command.Parameters.Add(new SqlParameter("Attachment", reader["Attachment"]));
					command.Parameters.Add(new SqlParameter("AttachmentSize", reader["AttachmentSize"]));
					command.Parameters.Add(new SqlParameter("CreatedOn", reader["CreatedOn"]));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		/// <summary>
		/// Turns a knowledge base item into a document with the same ID. Status and type IDs are
		/// copied as numbers, and the parent is always the namespace passed in. Returns the
		/// identity value, or 0 on failure.
		/// </summary>
		private long CreateDocument(SqlDataReader reader, SqlConnection newConnection, long defaultNamespace)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT Document ON

INSERT INTO Document 
	(ID, CreatedBy, Title, Body, Note, DocumentStatusID, DocumentTypeID, KeyWords, ParentDocumentID, CreatedOn, ModifiedOn, ExpiresOn, ScheduledOn, ReviewOn) 
VALUES 
	(@ID, @CreatedBy, @Title, @Body, @Note, @DocumentStatusID, @DocumentTypeID, @KeyWords, @ParentDocumentID, @CreatedOn, @ModifiedOn, @ExpiresOn, @ScheduledOn, @ReviewOn)

SET IDENTITY_INSERT Document OFF
SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("ID", reader["KnowledgeBaseItemID"]));
					command.Parameters.Add(new SqlParameter("CreatedBy", reader["CreatedBy"]));
					command.Parameters.Add(new SqlParameter("Title", reader["Title"]));
					command.Parameters.Add(new SqlParameter("Body", reader["Body"]));
					command.Parameters.Add(new SqlParameter("Note", reader["Note"]));
					command.Parameters.Add(new SqlParameter("DocumentStatusID", reader["KnowledgeBaseItemStatusID"]));
					command.Parameters.Add(new SqlParameter("DocumentTypeID", reader["KnowledgeBaseItemTypeID"]));
					command.Parameters.Add(new SqlParameter("KeyWords", reader["KeyWords"]));
					command.Parameters.Add(new SqlParameter("ParentDocumentID", defaultNamespace));
					command.Parameters.Add(new SqlParameter("CreatedOn", reader["CreatedOn"]));
					command.Parameters.Add(new SqlParameter("ModifiedOn", reader["ModifiedOn"]));
					command.Parameters.Add(new SqlParameter("ExpiresOn", reader["ExpiresOn"]));
					command.Parameters.Add(new SqlParameter("ScheduledOn", reader["ScheduledOn"]));
					command.Parameters.Add(new SqlParameter("ReviewOn", reader["ReviewOn"]));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		/// <summary>
		/// Same mapping as CreateDocument for a history row. It also keeps
		/// KnowledgeBaseItemHistoryID as the row ID and the item ID as DocumentID, so each history
		/// row stays tied to its copied document.
		/// </summary>
		private long CreateDocumentHistory(SqlDataReader reader, SqlConnection newConnection, long defaultNamespace)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT DocumentHistory ON

INSERT INTO DocumentHistory 
	(ID, DocumentID, CreatedBy, Title, Body, Note, DocumentStatusID, DocumentTypeID, KeyWords, ParentDocumentID, CreatedOn, ModifiedOn, ExpiresOn, ScheduledOn, ReviewOn) 
VALUES 
	(@ID, @DocumentID, @CreatedBy, @Title, @Body, @Note, @DocumentStatusID, @DocumentTypeID, @KeyWords, @ParentDocumentID, @CreatedOn, @ModifiedOn, @ExpiresOn, @ScheduledOn, @ReviewOn)

SET IDENTITY_INSERT DocumentHistory OFF
SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("ID", reader["KnowledgeBaseItemHistoryID"]));
					command.Parameters.Add(new SqlParameter("DocumentID", reader["KnowledgeBaseItemID"]));
					command.Parameters.Add(new SqlParameter("CreatedBy", reader["CreatedBy"]));
					command.Parameters.Add(new SqlParameter("Title", reader["Title"]));
					command.Parameters.Add(new SqlParameter("Body", reader["Body"]));
					command.Parameters.Add(new SqlParameter("Note", reader["Note"]));
					command.Parameters.Add(new SqlParameter("DocumentStatusID", reader["KnowledgeBaseItemStatusID"]));
					command.Parameters.Add(new SqlParameter("DocumentTypeID", reader["KnowledgeBaseItemTypeID"]));
					command.Parameters.Add(new SqlParameter("KeyWords", reader["KeyWords"]));
					command.Parameters.Add(new SqlParameter("ParentDocumentID", defaultNamespace));
					command.Parameters.Add(new SqlParameter("CreatedOn", reader["CreatedOn"]));
					command.Parameters.Add(new SqlParameter("ModifiedOn", reader["ModifiedOn"]));
					command.Parameters.Add(new SqlParameter("ExpiresOn", reader["ExpiresOn"]));
					command.Parameters.Add(new SqlParameter("ScheduledOn", reader["ScheduledOn"]));
					command.Parameters.Add(new SqlParameter("ReviewOn", reader["ReviewOn"]));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		/// <summary>
		/// Copies a work order with its old ID. The team comes from the group map, and every other
		/// ID, including the assignee and incident, is copied as it stands.
		/// </summary>
		private long CreateWorkOrder(SqlDataReader reader, SqlConnection newConnection, Hashtable groupToTeam)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT WorkOrder ON

INSERT INTO WorkOrder 
	(WorkOrderID, CreatedBy, WorkOrderTitle, WorkOrderStatusID, PriorityID, Deadline, TeamID, AssigneeID, IncidentID, Description, Note, ModifiedOn, CreatedOn) 
VALUES 
	(@WorkOrderID, @CreatedBy, @WorkOrderTitle, @WorkOrderStatusID, @PriorityID, @Deadline, @TeamID, @AssigneeID, @IncidentID, @Description, @Note, @ModifiedOn, @CreatedOn)

SET IDENTITY_INSERT WorkOrder OFF
SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("WorkOrderID", reader["WorkOrderID"]));
					command.Parameters.Add(new SqlParameter("CreatedBy", reader["CreatedBy"]));
					command.Parameters.Add(new SqlParameter("WorkOrderTitle", reader["WorkOrderTitle"]));
					command.Parameters.Add(new SqlParameter("WorkOrderStatusID", reader["WorkOrderStatusID"]));
					command.Parameters.Add(new SqlParameter("PriorityID", reader["PriorityID"]));
					command.Parameters.Add(new SqlParameter("Deadline", reader["Deadline"]));
					// Looks up the team with the old row's group value, using the column name as
					// spelled. A group with no mapping gives null, which becomes DBNull so the
					// work order has no team.
					command.Parameters.Add(new SqlParameter("TeamID", groupToTeam[reader["AssigeeGroupID"]] ?? DBNull.Value));
					command.Parameters.Add(new SqlParameter("AssigneeID", reader["AssigneeID"]));
					command.Parameters.Add(new SqlParameter("IncidentID", reader["IncidentID"]));
					command.Parameters.Add(new SqlParameter("Description", reader["Description"]));
					command.Parameters.Add(new SqlParameter("Note", reader["Note"]));
					command.Parameters.Add(new SqlParameter("ModifiedOn", reader["ModifiedOn"]));
					command.Parameters.Add(new SqlParameter("CreatedOn", reader["CreatedOn"]));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		/// <summary>
		/// Same as CreateWorkOrder for a history row, keeping both WorkOrderHistoryID and
		/// WorkOrderID from the old database.
		/// </summary>
		private long CreateWorkOrderHistory(SqlDataReader reader, SqlConnection newConnection, Hashtable groupToTeam)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT WorkOrderHistory ON

INSERT INTO WorkOrderHistory 
	(WorkOrderHistoryID, WorkOrderID, CreatedBy, WorkOrderTitle, WorkOrderStatusID, PriorityID, Deadline, TeamID, AssigneeID, IncidentID, Description, Note, ModifiedOn, CreatedOn) 
VALUES 
	(@WorkOrderHistoryID, @WorkOrderID, @CreatedBy, @WorkOrderTitle, @WorkOrderStatusID, @PriorityID, @Deadline, @TeamID, @AssigneeID, @IncidentID, @Description, @Note, @ModifiedOn, @CreatedOn)

SET IDENTITY_INSERT WorkOrderHistory OFF
SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("WorkOrderHistoryID", reader["WorkOrderHistoryID"]));
					command.Parameters.Add(new SqlParameter("WorkOrderID", reader["WorkOrderID"]));
					command.Parameters.Add(new SqlParameter("CreatedBy", reader["CreatedBy"]));
					command.Parameters.Add(new SqlParameter("WorkOrderTitle", reader["WorkOrderTitle"]));
					command.Parameters.Add(new SqlParameter("WorkOrderStatusID", reader["WorkOrderStatusID"]));
					command.Parameters.Add(new SqlParameter("PriorityID", reader["PriorityID"]));
					command.Parameters.Add(new SqlParameter("Deadline", reader["Deadline"]));
					command.Parameters.Add(new SqlParameter("TeamID", groupToTeam[reader["AssigeeGroupID"]] ?? DBNull.Value));
					command.Parameters.Add(new SqlParameter("AssigneeID", reader["AssigneeID"]));
					command.Parameters.Add(new SqlParameter("IncidentID", reader["IncidentID"]));
					command.Parameters.Add(new SqlParameter("Description", reader["Description"]));
					command.Parameters.Add(new SqlParameter("Note", reader["Note"]));
					command.Parameters.Add(new SqlParameter("ModifiedOn", reader["ModifiedOn"]));
					command.Parameters.Add(new SqlParameter("CreatedOn", reader["CreatedOn"]));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		/// <summary>
		/// Returns a map from each old GroupID to the list of its member UserIDs, built from one
		/// pass over User_Group. Example: rows (3,7), (3,9), (4,7) give 3 -&gt; [7, 9] and 4 -&gt;
		/// [7]. A duplicate membership row adds the user twice, and CreateUser's Contains check
		/// absorbs that.
		/// </summary>
		private Hashtable GetGroupToUsers(SqlConnection oldConnection)
		{
			Hashtable groupToUsers = new Hashtable();

			using (SqlCommand command = new SqlCommand("SELECT * FROM User_Group", oldConnection))
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						long groupID = (long)reader["GroupID"];

						if (groupToUsers.ContainsKey(groupID))
						{
							List<long> users = groupToUsers[groupID] as List<long>;

							users.Add((long)reader["UserID"]);
						}
						else
						{
							List<long> users = new List<long>();
							users.Add((long)reader["UserID"]);

							groupToUsers[groupID] = users;
						}
					}
				}
			}

			return groupToUsers;
		}

		/// <summary>
		/// Builds the same kind of map for business units, from BusinessUnitID to member UserIDs.
		/// CreateUser uses it only for users who end up with no team.
		/// </summary>
		private Hashtable GetBusinessUnitToUsers(SqlConnection oldConnection)
		{
			Hashtable groupToUsers = new Hashtable();

			using (SqlCommand command = new SqlCommand("SELECT * FROM User_BusinessUnit", oldConnection))
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						long groupID = (long)reader["BusinessUnitID"];

						if (groupToUsers.ContainsKey(groupID))
						{
							List<long> users = groupToUsers[groupID] as List<long>;

							users.Add((long)reader["UserID"]);
						}
						else
						{
							List<long> users = new List<long>();
							users.Add((long)reader["UserID"]);

							groupToUsers[groupID] = users;
						}
					}
				}
			}

			return groupToUsers;
		}

		#endregion

		#region Object Upgrading Utilities

		/// <summary>
		/// Has no try block, so a failure here stops the whole upgrade before any user is touched.
		/// </summary>
		private void DeleteAllReferences(SqlConnection newConnection)
		{
			string sqlUpdate = @"UPDATE IncidentTemplate SET ServiceID = NULL";

			using (SqlCommand command = newConnection.CreateCommand())
			{
				command.CommandText = sqlUpdate;
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Produces 40 uppercase hex characters from 20 cryptographically random bytes.
		/// BitConverter separates the bytes with dashes, for example "0A-FF", and removing the
		/// dashes gives "0AFF".
		/// </summary>
		private static string RandomPasswordHash()
		{
			byte[] bytes = new byte[20];
			using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
			{
				rng.GetBytes(bytes);
			}
			return BitConverter.ToString(bytes).Replace("-", string.Empty);
		}

    /// <summary>
    /// Writes one fixed version string into every DatabaseVersion row. The value is hard-coded in
    /// the statement.
    /// </summary>
    private void ResetDatabaseVersion(SqlConnection newConnection)
    {
      string sqlUpdate = @"UPDATE DatabaseVersion SET VersionNumber='5.0.10.0'";

      using (SqlCommand command = newConnection.CreateCommand())
      {
        command.CommandText = sqlUpdate;
        command.ExecuteNonQuery();
      }
    }

		/// <summary>
		/// Copies an incident with its old IncidentID and returns the identity value. A failed
		/// insert returns 0, and so does a failed read of a value used in the insert. The old
		/// ServiceUserID becomes ContactID. Team and account are translated through the maps, and a
		/// value with no mapping becomes NULL.
		/// </summary>
		private long CreateIncident(SqlDataReader reader, SqlConnection newConnection, Hashtable groupToTeam, Hashtable businessUnitToAccount)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT Incident ON

INSERT INTO Incident 
	(IncidentID, CreatedBy, Title, ContactID, IncidentStatusID, PriorityID, TeamID, ClosureClassificationID, IncidentOriginID, AssigneeID, 
	AccountID, ServiceID, Description, Resolution, Note, ModifiedOn, CreatedOn) 
VALUES 
	(@IncidentID, @CreatedBy, @Title, @ContactID, @IncidentStatusID, @PriorityID, @TeamID, @ClosureClassificationID, @IncidentOriginID, @AssigneeID, 
	@AccountID, @ServiceID, @Description, @Resolution, @Note, @ModifiedOn, @CreatedOn)

SET IDENTITY_INSERT Incident OFF
SELECT @@IDENTITY";

			object accountObject = businessUnitToAccount[reader["BusinessUnitID"]];
			// A key with no mapping gives null, which is not a long, so the account becomes 0 and
			// is later stored as DBNull.
			long account = accountObject is long ? (long)accountObject : 0;

			object teamObject = groupToTeam[reader["GroupID"]];
			long team = teamObject is long ? (long)teamObject : 0;

			long? categoryID = null;
			try
			{
				// Unboxing DBNull to long? throws, and so does reading a column the old table
				// lacks. The empty catch turns both cases into "no category".
				categoryID = (long?)reader["IncidentCategoryID"];
			}
			catch
			{
			}

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("IncidentID", reader["IncidentID"]));
					command.Parameters.Add(new SqlParameter("CreatedBy", reader["CreatedBy"]));
					command.Parameters.Add(new SqlParameter("Title", reader["Title"]));
					command.Parameters.Add(new SqlParameter("ContactID", reader["ServiceUserID"]));
					command.Parameters.Add(new SqlParameter("IncidentStatusID", reader["IncidentStatusID"]));
					command.Parameters.Add(new SqlParameter("PriorityID", reader["PriorityID"]));
					command.Parameters.Add(new SqlParameter("ClosureClassificationID", reader["ClosureClassificationID"]));
					command.Parameters.Add(new SqlParameter("IncidentOriginID", reader["IncidentOriginID"]));
					command.Parameters.Add(new SqlParameter("AssigneeID", reader["AssigneeID"]));
					command.Parameters.Add(new SqlParameter("ServiceID", reader["ServiceID"]));
					command.Parameters.Add(new SqlParameter("Description", reader["Description"]));
					command.Parameters.Add(new SqlParameter("Resolution", reader["Resolution"]));
					command.Parameters.Add(new SqlParameter("Note", reader["Note"]));
					command.Parameters.Add(new SqlParameter("ModifiedOn", reader["ModifiedOn"]));
					command.Parameters.Add(new SqlParameter("CreatedOn", reader["CreatedOn"]));

					try
					{
					  object hiddenIncidentObject = reader["HiddenIncident"];
					  bool hiddenIncident = hiddenIncidentObject is bool ? (bool)hiddenIncidentObject : false;
					  command.Parameters.Add(new SqlParameter("HiddenIncident", hiddenIncident));
					}
					catch
					{
					}

					if (0 != team)
						command.Parameters.Add(new SqlParameter("TeamID", team));
					else
						command.Parameters.Add(new SqlParameter("TeamID", DBNull.Value));

					if (0 != account)
						command.Parameters.Add(new SqlParameter("AccountID", account));
					else
						command.Parameters.Add(new SqlParameter("AccountID", DBNull.Value));

					// create the new incident.
					long newIncidentID = Convert.ToInt64(command.ExecuteScalar());

					// add category if there is one.
					if (categoryID.HasValue)
					{
						try
						{
							sqlInsert = @"
INSERT INTO Category_Incident
	(CategoryID, IncidentID)
VALUES 
	(@CategoryID, @IncidentID)";

							using (SqlCommand categoryCommand = newConnection.CreateCommand())
							{
								categoryCommand.CommandText = sqlInsert;

								// With IDENTITY_INSERT, @@IDENTITY gives back the explicit ID that
								// was inserted. The category link therefore uses the same
								// IncidentID as the old row.
								categoryCommand.Parameters.Add(new SqlParameter("IncidentID", newIncidentID));
								categoryCommand.Parameters.Add(new SqlParameter("CategoryID", categoryID.Value));

								categoryCommand.ExecuteNonQuery();
							}
						}
						catch
						{
						}
					}

					return newIncidentID;
				}
			}
			catch
			{
			}

			return 0;
		}

		/// <summary>
		/// Copies an incident history row with its old ID, translating team and account the same
		/// way CreateIncident does. A category found on the row is linked through
		/// Category_IncidentHistory.
		/// </summary>
		private long CreateIncidentHistory(SqlDataReader reader, SqlConnection newConnection, Hashtable groupToTeam, Hashtable businessUnitToAccount)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT IncidentHistory ON

INSERT INTO IncidentHistory 
	(IncidentHistoryID, IncidentID, CreatedBy, Title, ContactID, IncidentStatusID, PriorityID, TeamID, ClosureClassificationID, IncidentOriginID, AssigneeID, 
	AccountID, ServiceID, Description, Resolution, Note, ModifiedOn, CreatedOn, EndedOn) 
VALUES 
	(@IncidentHistoryID, @IncidentID, @CreatedBy, @Title, @ContactID, @IncidentStatusID, @PriorityID, @TeamID, @ClosureClassificationID, @IncidentOriginID, @AssigneeID, 
	@AccountID, @ServiceID, @Description, @Resolution, @Note, @ModifiedOn, @CreatedOn, @EndedOn)

SET IDENTITY_INSERT IncidentHistory OFF
SELECT @@IDENTITY";

			object accountObject = businessUnitToAccount[reader["BusinessUnitID"]];
			long account = accountObject is long ? (long)accountObject : 0;

			object teamObject = groupToTeam[reader["GroupID"]];
			long team = teamObject is long ? (long)teamObject : 0;

			long? categoryID = null;

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("IncidentHistoryID", reader["IncidentHistoryID"]));
					command.Parameters.Add(new SqlParameter("IncidentID", reader["IncidentID"]));
					command.Parameters.Add(new SqlParameter("CreatedBy", reader["CreatedBy"]));
					command.Parameters.Add(new SqlParameter("Title", reader["Title"]));
					command.Parameters.Add(new SqlParameter("ContactID", reader["ServiceUserID"]));
					command.Parameters.Add(new SqlParameter("IncidentStatusID", reader["IncidentStatusID"]));
					command.Parameters.Add(new SqlParameter("PriorityID", reader["PriorityID"]));
					command.Parameters.Add(new SqlParameter("ClosureClassificationID", reader["ClosureClassificationID"]));
					command.Parameters.Add(new SqlParameter("IncidentOriginID", reader["IncidentOriginID"]));
					command.Parameters.Add(new SqlParameter("AssigneeID", reader["AssigneeID"]));
					command.Parameters.Add(new SqlParameter("ServiceID", reader["ServiceID"]));
					command.Parameters.Add(new SqlParameter("Description", reader["Description"]));
					command.Parameters.Add(new SqlParameter("Resolution", reader["Resolution"]));
					command.Parameters.Add(new SqlParameter("Note", reader["Note"]));
					command.Parameters.Add(new SqlParameter("ModifiedOn", reader["ModifiedOn"]));
					command.Parameters.Add(new SqlParameter("CreatedOn", reader["CreatedOn"]));
					// Placeholder only. CreateIncidentHistoryEndedOn overwrites it for every row
					// except the newest of each incident.
					command.Parameters.Add(new SqlParameter("EndedOn", DateTime.Now));

					try
					{
						// Sits in its own try inside the insert's try, so a NULL or missing
						// category column leaves categoryID null instead of abandoning the whole
						// history row.
						categoryID = (long?)reader["IncidentCategoryID"];
					}
					catch
					{
					}

					if (0 != account)
						command.Parameters.Add(new SqlParameter("AccountID", account));
					else
						command.Parameters.Add(new SqlParameter("AccountID", DBNull.Value));

					if (0 != team)
						command.Parameters.Add(new SqlParameter("TeamID", team));
					else
						command.Parameters.Add(new SqlParameter("TeamID", DBNull.Value));

					// create the new incident history entry
					long newIncidentHistoryID = Convert.ToInt64(command.ExecuteScalar());

					// add category if there is one.
					if (categoryID.HasValue)
					{
						try
						{
							sqlInsert = @"
INSERT INTO Category_IncidentHistory
	(CategoryID, IncidentHistoryID)
VALUES 
	(@CategoryID, @IncidentHistoryID)";

							using (SqlCommand categoryCommand = newConnection.CreateCommand())
							{
								categoryCommand.CommandText = sqlInsert;

								categoryCommand.Parameters.Add(new SqlParameter("IncidentHistoryID", newIncidentHistoryID));
								categoryCommand.Parameters.Add(new SqlParameter("CategoryID", categoryID.Value));

								categoryCommand.ExecuteNonQuery();
							}
						}
						catch
						{
						}
					}

					return newIncidentHistoryID;
				}
			}
			catch
			{
			}

			return 0;
		}

		/// <summary>
		/// Removes every service the initialize script created, so that the old services can be
		/// inserted with their own IDs. It has no try block, and a failure stops the upgrade.
		/// </summary>
		private void DeleteServices(SqlConnection newConnection)
		{
			string sqlDelete = "DELETE FROM Service";

			using (SqlCommand command = newConnection.CreateCommand())
			{
				command.CommandText = sqlDelete;
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Copies one service with its old ServiceID. The manager ID is copied as it stands, since
		/// users have already been copied with their IDs.
		/// </summary>
		private long CreateService(SqlDataReader reader, SqlConnection newConnection)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT Service ON

INSERT INTO Service 
	(ServiceID, ServiceName, ServiceTypeID, ServiceManagerID, Description, Active) 
VALUES 
	(@ServiceID, @ServiceName, @ServiceTypeID, @ServiceManagerID, @Description, @Active)

SET IDENTITY_INSERT Service OFF
SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("ServiceID", reader["ServiceID"]));
					command.Parameters.Add(new SqlParameter("ServiceName", reader["ServiceName"]));
					command.Parameters.Add(new SqlParameter("ServiceTypeID", reader["ServiceTypeID"]));
					command.Parameters.Add(new SqlParameter("ServiceManagerID", reader["ServiceManagerID"]));
					command.Parameters.Add(new SqlParameter("Description", reader["Description"]));
					command.Parameters.Add(new SqlParameter("Active", reader["Active"]));
					command.Parameters.Add(new SqlParameter("Deleted", !(bool)reader["Active"]));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		private void DeleteClosureClassification(SqlConnection newConnection)
		{
			string sqlDelete = "DELETE FROM ClosureClassification";

			using (SqlCommand command = newConnection.CreateCommand())
			{
				command.CommandText = sqlDelete;
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Copies one closure classification with its old ID, so incidents that refer to it resolve
		/// to the same row.
		/// </summary>
		private long CreateClosureClassification(SqlDataReader reader, SqlConnection newConnection)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT ClosureClassification ON

INSERT INTO ClosureClassification 
	(ClosureClassificationID, ClosureClassificationName, Active) 
VALUES 
	(@ClosureClassificationID, @ClosureClassificationName, @Active)

SET IDENTITY_INSERT ClosureClassification OFF
SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("ClosureClassificationID", reader["ClosureClassificationID"]));
					command.Parameters.Add(new SqlParameter("ClosureClassificationName", reader["ClosureClassificationName"]));
					command.Parameters.Add(new SqlParameter("Active", reader["Active"]));
					command.Parameters.Add(new SqlParameter("Deleted", !(bool)reader["Active"]));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		/// <summary>
		/// The old IncidentCategory rows go into the new Category table. This clears that table
		/// first so the old IDs can be reused.
		/// </summary>
		private void DeleteIncidentCategory(SqlConnection newConnection)
		{
			string sqlDelete = "DELETE FROM Category";

			using (SqlCommand command = newConnection.CreateCommand())
			{
				command.CommandText = sqlDelete;
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Renames the IncidentCategory columns to the Category columns and keeps each parent ID as
		/// it stands. The category tree therefore keeps its shape as long as every row inserts.
		/// </summary>
		private long CreateIncidentCategory(SqlDataReader reader, SqlConnection newConnection)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT Category ON

INSERT INTO Category 
	(CategoryID, CategoryName, CategoryParentID, Active) 
VALUES 
	(@CategoryID, @CategoryName, @CategoryParentID, @Active)

SET IDENTITY_INSERT Category OFF
SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("CategoryID", reader["IncidentCategoryID"]));
					command.Parameters.Add(new SqlParameter("CategoryName", reader["IncidentCategoryName"]));
					command.Parameters.Add(new SqlParameter("CategoryParentID", reader["IncidentCategoryParentID"]));
					command.Parameters.Add(new SqlParameter("Active", reader["Active"]));
					command.Parameters.Add(new SqlParameter("Deleted", !(bool)reader["Active"]));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		private void DeleteIncidentOrigin(SqlConnection newConnection)
		{
			string sqlDelete = "DELETE FROM IncidentOrigin";

			using (SqlCommand command = newConnection.CreateCommand())
			{
				command.CommandText = sqlDelete;
				command.ExecuteNonQuery();
			}
		}

		private long CreateIncidentOrigin(SqlDataReader reader, SqlConnection newConnection)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT IncidentOrigin ON

INSERT INTO IncidentOrigin 
	(IncidentOriginID, IncidentOriginName, Active) 
VALUES 
	(@IncidentOriginID, @IncidentOriginName, @Active)

SET IDENTITY_INSERT IncidentOrigin OFF
SELECT @@IDENTITY";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("IncidentOriginID", reader["IncidentOriginID"]));
					command.Parameters.Add(new SqlParameter("IncidentOriginName", reader["IncidentOriginName"]));
					command.Parameters.Add(new SqlParameter("Active", reader["Active"]));
					command.Parameters.Add(new SqlParameter("Deleted", !(bool)reader["Active"]));

					return Convert.ToInt64(command.ExecuteScalar());
				}
			}
			catch
			{
			}

			return 0;
		}

		/// <summary>
		/// Clears the rows that depend on users before the users themselves: history before
		/// incidents and document history before documents. It keeps users 1 and 2 and gives them
		/// the SystemUser and Administrator types. Runs as one batch without a try, so an error
		/// stops the upgrade.
		/// </summary>
		private void CleanUpUsers(SqlConnection newConnection)
		{
			string sqlDelete = @"
DELETE FROM NamedUser;
DELETE FROM IncidentHistory;
DELETE FROM Incident;
DELETE FROM DocumentHistory;
DELETE FROM Document;
DELETE FROM Users WHERE UserID <> 1 AND UserID <> 2;
UPDATE Users SET UserType = 'SystemUser' WHERE UserID = 1;
UPDATE Users SET UserType = 'Administrator' WHERE UserID = 2;";

			using (SqlCommand command = newConnection.CreateCommand())
			{
				command.CommandText = sqlDelete;
				command.ExecuteNonQuery();
			}
		}

		private void AddAnonymousUser(SqlConnection newConnection)
		{
			string sqlInsert =
@"
DECLARE @NEW_ID bigint;
INSERT INTO [dbo].[Users] ([FirstName], [LastName], [Email], [ReceiveEmails], [Password], [UserName], [LanguageID], [UserType]) VALUES ('Anonymous', 'Contact', 'anonymous@anonymous', 0, '5BAA61E4C9B93F3F0682250B6CF8331B7EE68FD8', 'anonymous', NULL, 'AnonymousUser');
SET @NEW_ID = (SELECT @@IDENTITY);
INSERT INTO [dbo].[User_BusinessUnit]([UserID], [BusinessUnitID]) VALUES (@NEW_ID, 5);";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.ExecuteNonQuery();
				}
			}
			catch
			{
			}
		}

    /// <summary>
    /// Copies the old user 2's details onto the new user 2 in place, so that user keeps its ID.
    /// Only the first row read is used. If the old database has no user 2, nothing changes.
    /// </summary>
    private void CopyAdminUserData(SqlConnection oldConnection, SqlConnection newConnection)
    {
      string sqlUpdate = @"
UPDATE Users SET 
    FirstName = @FirstName, LastName = @LastName, Description = @Description, TelephoneNumber = @TelephoneNumber, Office = @Office, Email = @Email, WebPage = @WebPage, 
    Street = @Street, POBox = @POBox, City = @City, StateProvince = @StateProvince, ZIPPostalCode = @ZIPPostalCode, CountryRegionID = @CountryRegionID, 
    TelephoneHome = @TelephoneHome, TelephonePage = @TelephonePage, TelephoneMobile = @TelephoneMobile, TelephoneFax = @TelephoneFax, TelephoneIPPhone = @TelephoneIPPhone, 
    Notes = @Notes, Title = @Title, Department = @Department, Password = @Password, UserName = @UserName, GUID = @GUID, UserCreatedOn = @UserCreatedOn, 
    UserModifiedOn = @UserModifiedOn, ReceiveEmails = @ReceiveEmails
WHERE UserID = 2";
      
      using (SqlCommand command = new SqlCommand("SELECT * FROM Users WHERE UserID = 2", oldConnection))
      {
				using (SqlDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            try
            {
              using (SqlCommand updateCommand = newConnection.CreateCommand())
              {
                updateCommand.CommandText = sqlUpdate;

                updateCommand.Parameters.Add(new SqlParameter("FirstName", reader["FirstName"]));
                updateCommand.Parameters.Add(new SqlParameter("LastName", reader["LastName"]));
                updateCommand.Parameters.Add(new SqlParameter("Description", reader["Description"]));
                updateCommand.Parameters.Add(new SqlParameter("TelephoneNumber", reader["TelephoneNumber"]));
                updateCommand.Parameters.Add(new SqlParameter("Office", reader["Office"]));
                updateCommand.Parameters.Add(new SqlParameter("Email", reader["Email"]));
                updateCommand.Parameters.Add(new SqlParameter("WebPage", reader["WebPage"]));
                updateCommand.Parameters.Add(new SqlParameter("Street", reader["Street"]));
                updateCommand.Parameters.Add(new SqlParameter("POBox", reader["POBox"]));
                updateCommand.Parameters.Add(new SqlParameter("City", reader["City"]));
                updateCommand.Parameters.Add(new SqlParameter("StateProvince", reader["StateProvince"]));
                updateCommand.Parameters.Add(new SqlParameter("ZIPPostalCode", reader["ZIPPostalCode"]));
                updateCommand.Parameters.Add(new SqlParameter("CountryRegionID", reader["CountryRegionID"]));
                updateCommand.Parameters.Add(new SqlParameter("TelephoneHome", reader["TelephoneHome"]));
                updateCommand.Parameters.Add(new SqlParameter("TelephonePage", reader["TelephonePage"]));
                updateCommand.Parameters.Add(new SqlParameter("TelephoneMobile", reader["TelephoneMobile"]));
                updateCommand.Parameters.Add(new SqlParameter("TelephoneFax", reader["TelephoneFax"]));
                updateCommand.Parameters.Add(new SqlParameter("TelephoneIPPhone", reader["TelephoneIPPhone"]));
                updateCommand.Parameters.Add(new SqlParameter("Notes", reader["Notes"]));
                updateCommand.Parameters.Add(new SqlParameter("Title", reader["Title"]));
                updateCommand.Parameters.Add(new SqlParameter("Department", reader["Department"]));
                updateCommand.Parameters.Add(new SqlParameter("Password", reader["Password"]));
                updateCommand.Parameters.Add(new SqlParameter("UserName", reader["UserName"]));
                try
                {
                  // The old GUID column is read as a string. A NULL value or one that is not a
                  // valid GUID makes the constructor throw, and Guid.Empty is stored instead.
                  updateCommand.Parameters.Add(new SqlParameter("GUID", new Guid(reader["GUID"] as string)));
                }
                catch
                {
                  updateCommand.Parameters.Add(new SqlParameter("GUID", Guid.Empty));
                }
                updateCommand.Parameters.Add(new SqlParameter("UserCreatedOn", reader["UserCreatedOn"]));
                updateCommand.Parameters.Add(new SqlParameter("UserModifiedOn", reader["UserModifiedOn"]));
                updateCommand.Parameters.Add(new SqlParameter("ReceiveEmails", reader["ReceiveEmails"]));
                
                updateCommand.ExecuteNonQuery();
              }
            }
            catch
            {
            }

            return;
          }
        }
      }
    }

		/// <summary>
		/// Builds the user's team list from group membership through the team map. The account list
		/// is built only when the user has no team. The user row is inserted with its old UserID,
		/// and then one User_BusinessUnit row is written per team or account. If the insert fails
		/// the method returns early, so no memberships are written for a user that does not exist.
		/// </summary>
		private void CreateUser(SqlDataReader reader, SqlConnection newConnection, Hashtable groupToUsers, Hashtable groupToTeam, Hashtable businessUnitToAccount, Hashtable businessUnitToUsers, string[] duplicateEmails)
		{
			string sqlInsert = @"
SET IDENTITY_INSERT Users ON

INSERT INTO Users 
	(UserID, FirstName, LastName, Description, TelephoneNumber, Office, Email, WebPage, Street, POBox, City, StateProvince, ZIPPostalCode, CountryRegionID, TelephoneHome, 
	TelephonePage, TelephoneMobile, TelephoneFax, TelephoneIPPhone, Notes, Title, Department, Password, UserName, GUID, UserCreatedOn, UserModifiedOn, ReceiveEmails, UserType,
	Active) 
VALUES 
	(@UserID, @FirstName, @LastName, @Description, @TelephoneNumber, @Office, @Email, @WebPage, @Street, @POBox, @City, @StateProvince, @ZIPPostalCode, @CountryRegionID, 
	@TelephoneHome, @TelephonePage, @TelephoneMobile, @TelephoneFax, @TelephoneIPPhone, @Notes, @Title, @Department, @Password, @UserName, @GUID, @UserCreatedOn, @UserModifiedOn, 
	@ReceiveEmails, @UserType, @Active)

SET IDENTITY_INSERT Users OFF";

			long user = (long)reader["UserID"];
			string email = reader["Email"] as string;
			List<long> teams = new List<long>();

			foreach (long groupID in groupToUsers.Keys)
			{
				List<long> users = groupToUsers[groupID] as List<long>;

				foreach (long userID in users)
				{
					// Example: user 7 in groups 3 and 4, both mapped to team 12, gets team 12 once
					// because of the Contains check. Groups without a mapping add nothing.
					if (user == userID)
					{
						object teamID = groupToTeam[groupID];

						if (teamID is long)
						{
							long team = (long)teamID;

							if (!teams.Contains(team))
								teams.Add(team);
						}
					}
				}
			}

			List<long> accounts = new List<long>();
			// Team members never get account links. Only users outside every mapped team are tied
			// to the accounts of their old business units.
			if (teams.Count == 0)
			{
				foreach (long businessUnitID in businessUnitToUsers.Keys)
				{
					List<long> users = businessUnitToUsers[businessUnitID] as List<long>;

					foreach (long userID in users)
					{
						if (user == userID)
						{
							object accountID = businessUnitToAccount[businessUnitID];

							if (accountID is long)
							{
								long account = (long)accountID;

								if (!accounts.Contains(account))
									accounts.Add(account);
							}
						}
					}
				}
			}

			bool duplicate = false;
			foreach (string d in duplicateEmails)
			{
				// The comparison is an exact string match. Every user who shares a duplicated
				// email is rewritten below, not only the second and later ones.
				if (d == email)
				{
					duplicate = true;
					break;
				}
			}

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;

					command.Parameters.Add(new SqlParameter("UserID", reader["UserID"]));
					command.Parameters.Add(new SqlParameter("FirstName", reader["FirstName"]));
					command.Parameters.Add(new SqlParameter("LastName", reader["LastName"]));
					command.Parameters.Add(new SqlParameter("Description", reader["Description"]));
					command.Parameters.Add(new SqlParameter("TelephoneNumber", reader["TelephoneNumber"]));
					command.Parameters.Add(new SqlParameter("Office", reader["Office"]));
					command.Parameters.Add(new SqlParameter("WebPage", reader["WebPage"]));
					command.Parameters.Add(new SqlParameter("Street", reader["Street"]));
					command.Parameters.Add(new SqlParameter("POBox", reader["POBox"]));
					command.Parameters.Add(new SqlParameter("City", reader["City"]));
					command.Parameters.Add(new SqlParameter("StateProvince", reader["StateProvince"]));
					command.Parameters.Add(new SqlParameter("ZIPPostalCode", reader["ZIPPostalCode"]));
					command.Parameters.Add(new SqlParameter("CountryRegionID", reader["CountryRegionID"]));
					command.Parameters.Add(new SqlParameter("TelephoneHome", reader["TelephoneHome"]));
					command.Parameters.Add(new SqlParameter("TelephonePage", reader["TelephonePage"]));
					command.Parameters.Add(new SqlParameter("TelephoneMobile", reader["TelephoneMobile"]));
					command.Parameters.Add(new SqlParameter("TelephoneFax", reader["TelephoneFax"]));
					command.Parameters.Add(new SqlParameter("TelephoneIPPhone", reader["TelephoneIPPhone"]));
					command.Parameters.Add(new SqlParameter("Notes", reader["Notes"]));
					command.Parameters.Add(new SqlParameter("Title", reader["Title"]));
					command.Parameters.Add(new SqlParameter("Department", reader["Department"]));
					command.Parameters.Add(new SqlParameter("Password", reader["Password"]));
					command.Parameters.Add(new SqlParameter("UserName", reader["UserName"]));
					try
					{
						command.Parameters.Add(new SqlParameter("GUID", new Guid(reader["GUID"] as string)));
					}
					catch
					{
						command.Parameters.Add(new SqlParameter("GUID", Guid.Empty));
					}
					command.Parameters.Add(new SqlParameter("UserCreatedOn", reader["UserCreatedOn"]));
					command.Parameters.Add(new SqlParameter("UserModifiedOn", reader["UserModifiedOn"]));
					command.Parameters.Add(new SqlParameter("Active", reader["Active"]));
					command.Parameters.Add(new SqlParameter("Deleted", !(bool)reader["Active"]));

					if (duplicate)
					{
						string userName = reader["UserName"] as string;
						command.Parameters.Add(new SqlParameter("Email", userName + "@" + userName + ".com"));
						command.Parameters.Add(new SqlParameter("ReceiveEmails", false));
					}
					else
					{
						command.Parameters.Add(new SqlParameter("Email", reader["Email"]));
						command.Parameters.Add(new SqlParameter("ReceiveEmails", reader["ReceiveEmails"]));
					}

					// set  up user type if user is in any team
          if (teams.Count == 0)
            command.Parameters.Add(new SqlParameter("UserType", "ContactUser"));
          else
            command.Parameters.Add(new SqlParameter("UserType", "RegularUser"));

					// Any user in at least one team becomes a RegularUser, and everyone else
					// becomes a ContactUser.
					command.ExecuteNonQuery();
				}
			}
			catch
			{
				return;
			}

			foreach (long team in teams)
			{
				AssociateUserWithTeam(user, team, newConnection);
			}

			foreach (long account in accounts)
			{
				AssociateUserWithAccount(user, account, newConnection);
			}
		}

		/// <summary>
		/// Accounts and teams are both BusinessUnit rows, so both kinds of membership go into
		/// User_BusinessUnit. A failed insert, such as a repeated pair, is ignored.
		/// </summary>
		private void AssociateUserWithAccount(long user, long account, SqlConnection newConnection)
		{
			string sqlInsert =
@"
INSERT INTO User_BusinessUnit
	(UserID, BusinessUnitID)
VALUES
	(@UserID, @BusinessUnitID)";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;
					command.Parameters.Add(new SqlParameter("UserID", user));
					command.Parameters.Add(new SqlParameter("BusinessUnitID", account));
					command.ExecuteNonQuery();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Writes the same kind of row as AssociateUserWithAccount. Here the BusinessUnitID is a
		/// team's ID, and failures are likewise ignored.
		/// </summary>
		private void AssociateUserWithTeam(long user, long team, SqlConnection newConnection)
		{
			string sqlInsert =
@"
INSERT INTO User_BusinessUnit
	(UserID, BusinessUnitID)
VALUES
	(@UserID, @BusinessUnitID)";

			try
			{
				using (SqlCommand command = newConnection.CreateCommand())
				{
					command.CommandText = sqlInsert;
					command.Parameters.Add(new SqlParameter("UserID", user));
					command.Parameters.Add(new SqlParameter("BusinessUnitID", team));
					command.ExecuteNonQuery();
				}
			}
			catch
			{
			}
		}

		#endregion
	}
}
