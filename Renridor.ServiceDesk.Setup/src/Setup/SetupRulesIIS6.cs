using System;
using System.Collections.Generic;
using System.IO;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Forms;
using System.ServiceProcess;
using Renridor.ServiceDesk.InstallLibrary;
using System.Security.AccessControl;

namespace Renridor.ServiceDesk.Setup
{
	/// <summary>
	/// CheckPreInstallConfiguration6a checks and starts IIS; 6b then does the site work and expects
	/// physicalPath to be filled first, for example by GetphysicalPath.
	/// </summary>
	public class SetupRulesIIS6 : SetupRules, SetupRulesInterface
	{
		/// <summary>
		/// Receives every success and error row that this class writes.
		/// </summary>
		public LogDataView LogDataView;
		/// <summary>
		/// Read for siteName, physicalPath and virtualPath, and written with physicalPath, siteID,
		/// siteUrl and user.
		/// </summary>
		public SetupData setupData;
		public Form winForm;

		public SetupRulesIIS6(Form inWinForm, LogDataView inLogDataView, SetupData inSetupData)
		{
			this.LogDataView = inLogDataView;
			this.setupData = inSetupData;
			this.winForm = inWinForm;
		}

		#region IIS 

		public void GetIISVersion()
		{
			IISVersion iisVersion = IISInfo.GetIISVersion();
			// A version of None ends the method after the error row, so the version row is written
			// only for a detected version.
			if (IISVersion.None == iisVersion)
			{
				this.LogDataView.AddLoggingLogRow(LogDataType.IISVersionError);
				return;
			}

			this.LogDataView.AddLoggingLogRow(LogDataType.IISVersion, iisVersion.ToString());
		}

		/// <summary>
		/// Starts W3SVC only when it is neither running nor starting. WaitForStatus has no timeout
		/// here, so the call blocks until the service reports Running. The RunISS row is written
		/// only when nothing threw.
		/// </summary>
		public void TryRunIISIfNotRunYet()
		{
			bool ok = true;
			try
			{
				ServiceController myDs = new ServiceController("W3SVC");
				if ((myDs.Status != ServiceControllerStatus.Running) && (myDs.Status != ServiceControllerStatus.StartPending))
				{
					myDs.Start();
					myDs.WaitForStatus(ServiceControllerStatus.Running);
				}
			}
			catch (Exception e)
			{
				this.LogDataView.AddLoggingLogRow(LogDataType.RunISSError, e.Message);
				ok = false;
			}

			if (ok)
			{
				this.LogDataView.AddLoggingLogRow(LogDataType.RunISS);
			}
		}


		/// <summary>
		/// Adds the ServerComment of each IIsWebServer under w3svc and selects the first entry.
		/// When no site is added, setting SelectedIndex to 0 throws, and the failure is logged as
		/// EnumerateWebSiteError.
		/// </summary>
		public void TryToEnumerateIISWebSite(ComboBox siteComboBox)
		{
			try
			{
				DirectoryEntry iisDirEntry = new DirectoryEntry("IIS://localhost/w3svc");
				foreach (DirectoryEntry iisChildDirEntry in iisDirEntry.Children)
				{
					if (iisChildDirEntry.SchemaClassName == "IIsWebServer" &&
						iisChildDirEntry.Properties["ServerComment"].Value != null)
					{
						siteComboBox.Items.Add(iisChildDirEntry.Properties["ServerComment"].Value.ToString());
					}
				}
				siteComboBox.SelectedIndex = 0;
				this.LogDataView.AddLoggingLogRow(LogDataType.EnumerateWebSite);
			}
			catch (Exception e)
			{
				this.LogDataView.AddLoggingLogRow(LogDataType.EnumerateWebSiteError, e.Message);
			}
		}

		/// <summary>
		/// The path is lowercased first, so the suffix test ignores case and the stored value is
		/// lowercase. For example, c:\app\setup\setup.exe gives c:\app\setup, which ends with
		/// "setup", so c:\app is stored.
		/// </summary>
		public void GetphysicalPath()
		{
			string installedFolder = Application.ExecutablePath.ToLowerInvariant();
			installedFolder = Path.GetDirectoryName(installedFolder);
			if (installedFolder.EndsWith("setup"))
			{
				installedFolder = Path.GetDirectoryName(installedFolder);
			}

			this.setupData.physicalPath = installedFolder;
		}

		/// <summary>
		/// Only checks: it logs the IIS version and makes sure W3SVC is running.
		/// </summary>
		public void CheckPreInstallConfiguration6a()
		{
			GetIISVersion();
			TryRunIISIfNotRunYet();
		}

		public void CheckPreInstallConfiguration6b()
		{
			string siteName = this.setupData.siteName;
			string physicalPath = this.setupData.physicalPath;
			string virtualPath = this.setupData.virtualPath;

			// An empty physicalPath skips creation. A failure here is not caught, so it ends the
			// method before any IIS work.
			if (!Directory.Exists(physicalPath) && physicalPath != string.Empty)
			{
				Directory.CreateDirectory(physicalPath);
			}

			InstallAspNetOnIIS();
			// These locals keep their defaults when a step below throws, and they are copied into
			// SetupData after the try. siteID 0 means that no site matched siteName.
			int siteID = 0;
			string siteUrl = string.Empty;
			string user = string.Empty;
			string domainName = string.Empty;
			string anonUser = string.Empty;

			this.setupData.siteID = 0;
			this.setupData.siteUrl = string.Empty;
			this.setupData.user = string.Empty;

			try
			{
				// Loop through web sites to find one that matches
				// the IIS site name entered to the Wizard
				using (DirectoryEntry site = new DirectoryEntry("IIS://localhost/w3svc"))
				{
					foreach (DirectoryEntry childDirectory in site.Children)
					{
						if (childDirectory.SchemaClassName == "IIsWebServer" &&
						   childDirectory.Properties["ServerComment"].Value != null &&
						   childDirectory.Properties["ServerComment"].Value.ToString() == siteName)
						{
							// The child name of a web server entry is its numeric site ID, for
							// example 1, and int.Parse throws otherwise. The matched site is also
							// started before the loop stops.
							siteID = int.Parse(childDirectory.Name);
							childDirectory.Invoke("Start", null);
							break;
						}
					}

					if (siteID == 0)
					{
						this.LogDataView.AddLoggingLogRow(LogDataType.WebSiteFoundError, siteName);
					}
					else
					{
						this.LogDataView.AddLoggingLogRow(LogDataType.WebSiteFound, siteName);
					}
				}

				using (DirectoryEntry site = new DirectoryEntry("IIS://localhost/w3svc/" + siteID + "/root"))
				{
					// Records whether the virtual directory was added rather than found, which
					// picks between the two log rows below.
					bool vDirectorycoreated = false;

					// Virtual directory to publish the Web Service and create (if required)
					using (DirectoryEntry vCoreDirectory = site)
					{
						try
						{
							// Virtual directory to publish the Web Service and create (if required)
							DirectoryEntry vDirectory = null;
							// With a virtualPath, the root's children are compared by exact,
							// case-sensitive name, and the last match wins; if none matches, a new
							// IIsWebVirtualDir is added. With an empty virtualPath, the root
							// itself is configured, because vCoreDirectory is the same object as
							// site.
							if (virtualPath != string.Empty)
							{
								// Search for a child matching the given name and type
								foreach (DirectoryEntry child in site.Children)
								{
									if (child.SchemaClassName == "IIsWebVirtualDir" &&
										child.Name == virtualPath)
									{
										vDirectory = child;
									}
								}

								// Couldn't find such child so lets create one!
								if (vDirectory == null)
								{
									vDirectory = site.Children.Add(virtualPath, "IIsWebVirtualDir");
									vDirectorycoreated = true;
								}
							}
							else
							{
								vDirectory = vCoreDirectory;
							}

							if (vDirectory == null)
							{
								this.LogDataView.AddLoggingLogRow(LogDataType.VirtualDirError, siteID.ToString());
							}
							else
							{
								// SetInfo saves the three puts before AppCreate turns the
								// directory into an application, and CommitChanges then writes the
								// entry.
								vDirectory.Invoke("Put", new object[] { "Path", physicalPath });
								vDirectory.Invoke("Put", new object[] { "AuthFlags", 1 });
								vDirectory.Invoke("Put", new object[] { "AccessRead", true });
								vDirectory.Invoke("SetInfo", new object[0]);
								vDirectory.Invoke("AppCreate", new object[] { true });
								vDirectory.CommitChanges();

								//created
								if (vDirectorycoreated == true)
								{
									this.LogDataView.AddLoggingLogRow(LogDataType.VirtualDirCreated, virtualPath, siteID.ToString());
								}
								else
								{
									this.LogDataView.AddLoggingLogRow(LogDataType.VirtualDirFound, virtualPath, siteID.ToString());
								}

							}

							try
							{
								// GetDomainName comes from SetupRules. Its value prefixes a
								// configured pool account that has no domain part; for example,
								// svcdesk with domain corp gives corp\svcdesk.
								domainName = GetDomainName();

								// On IIS 5 and 5.1 the account is the local ASPNET account, for
								// example SRV01\ASPNET. Other versions read it from the
								// application pool of the site root.
								if (IISInfo.GetIISVersion() == IISVersion.IIS5 || IISInfo.GetIISVersion() == IISVersion.IIS51)
								{
									user = Environment.MachineName + "\\ASPNET";
								}
								else
								{
									// The application pool of the site root defines the user
									using (DirectoryEntry vdir = new DirectoryEntry("IIS://localhost/w3svc/" + siteID + "/root"))
									{
										string appPoolId = (vdir.Properties["AppPoolId"].Value as String);
										// When the root has no pool ID, the account running this
										// installer is used.
										if (appPoolId == null || appPoolId.Trim() == String.Empty)
										{
											user = WindowsIdentity.GetCurrent().Name;
										}
										else
										{
											// Rebinding the same entry to w3svc lets it walk the
											// server's children to the IIsApplicationPools
											// container. The loop stops after the first such
											// container, and if no pool name matches after
											// trimming, user stays empty.
											vdir.Path = "IIS://localhost/w3svc";
											foreach (DirectoryEntry applicationPools in vdir.Children)
											{
												if (applicationPools.SchemaClassName == "IIsApplicationPools")
												{
													DirectoryEntries apools = applicationPools.Children;
													foreach (DirectoryEntry apool in apools)
													{
														if (apool.Name.Trim() == appPoolId.Trim())
														{
															int AppPoolIdentityType = (int)apool.Properties["AppPoolIdentityType"].Value;
															// 0 maps to SYSTEM, 1 to LOCAL SERVICE and 2 to NETWORK
															// SERVICE. 3 is a configured account, which is taken
															// from WAMUserName and prefixed with the domain unless
															// it already holds one. Any other value throws, and the
															// throw is logged as WebSiteUserError.
															switch (AppPoolIdentityType)
															{
																case 0:
																	user = @"NT AUTHORITY\SYSTEM";
																	break;
																case 1:
																	user = @"NT AUTHORITY\LOCAL SERVICE";
																	break;
																case 2:
																	user = @"NT AUTHORITY\NETWORK SERVICE";
																	break;
																case 3:
																	user = Convert.ToString(apool.Properties["WAMUserName"].Value).Contains("\\")
																	? Convert.ToString(apool.Properties["WAMUserName"].Value)
																	: domainName + "\\" + apool.Properties["WAMUserName"].Value;
																	break;
																default:
																	throw new Exception("Failed to detect IIS App Pool user. Unknown AppPoolIdentityType: " + AppPoolIdentityType);
															}
														}
													}
													break;
												}
											}
										}
									}
								}
								// If vDirectory is null, this throws, and the attempt is logged as
								// WebSiteUserError, which leaves anonUser empty.
								anonUser = vDirectory.InvokeGet("AnonymousUserName") as string;
								vDirectory.CommitChanges();
								this.LogDataView.AddLoggingLogRow(LogDataType.WebSiteUser, user);
							}
							catch (Exception e)
							{
								this.LogDataView.AddLoggingLogRow(LogDataType.WebSiteUserError, e.Message);
							}
							// Saves the root entry whether or not the account lookup succeeded,
							// because that lookup catches its own errors.
							vCoreDirectory.CommitChanges();
						}
						finally
						{
							// Disposing here also disposes site, since both variables hold the
							// same object.
							if (vCoreDirectory != null)
							{
								vCoreDirectory.Dispose();
							}
						}

						// Builds the URL from the site's ServerBindings, whose entries have the
						// form IP:port:host. When several bindings exist, only the first is used.
						using (DirectoryEntry site1 = new DirectoryEntry("IIS://localhost/w3svc/" + siteID))
						{
							try
							{
								string[] tempSplitList = null;
								string cannonical = null;

								PropertyValueCollection pvc = site1.Properties["ServerBindings"];

								if (pvc.Value is string)
								{
									tempSplitList = (pvc.Value as string).Split(':');
								}
								else if (pvc.Value is Object[])
								{
									Object[] oList = (Object[])pvc.Value;
									tempSplitList = (oList[0] as string).Split(':');
								}

								if (tempSplitList == null)
								{
									siteUrl = "http://localhost/" + virtualPath;
								}
								else
								{
									cannonical = tempSplitList[2];
									if (tempSplitList[2] == string.Empty)
									{
										cannonical = "localhost";
									}

									if (tempSplitList[1] != "80")
									{
										siteUrl = "http://" + cannonical + ":" + tempSplitList[1];
									}
									else
									{
										siteUrl = "http://" + cannonical;
									}

									if (string.Empty != virtualPath)
									{
										siteUrl += "/" + virtualPath;
									}
								}
							}
							finally
							{
								if (site1 != null)
								{
									site1.Dispose();
								}
							}

							this.LogDataView.AddLoggingLogRow(LogDataType.WebSiteURL, siteUrl);
						}
					}
				}
			}
			catch (Exception e)
			{
				// siteID 0 means that no site had been matched when the exception was thrown, so
				// the two error rows separate that case from a failure after a match.
				if (siteID == 0)
				{
					this.LogDataView.AddLoggingLogRow(LogDataType.WebSiteURLError1, e.Message);
				}
				else
				{
					this.LogDataView.AddLoggingLogRow(LogDataType.WebSiteURLError2, e.Message);
				}
			}

			// Results are stored, and the remaining steps run, even when the block above failed.
			// Each step works with whatever siteID, user and anonUser were reached and logs its
			// own outcome.
			this.setupData.siteID = siteID;
			this.setupData.siteUrl = siteUrl;
			this.setupData.user = user;

			RegisterAspNetWithWwebSite(siteID, virtualPath);

			EnableAspInWebServiceExtensions();

			SetExpireDate(siteName, virtualPath, siteID);

			SetISAPIFilter(virtualPath, siteID);

			SetWritePermissionForUser(user, anonUser, physicalPath);

			SetSQLPermission(user);
		}

		/// <summary>
		/// Runs aspnet_regiis -i from the directory of the running CLR, hidden and without the
		/// shell, and waits for it. Success is logged once it exits, whatever its exit code.
		/// </summary>
		public void InstallAspNetOnIIS()
		{
			try
			{
				string aspDir = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
				string regiis = Path.Combine(aspDir, @"aspnet_regiis.exe");
				string arguments = "-i";

				ProcessStartInfo startInfo = new ProcessStartInfo(regiis, arguments);
				startInfo.WindowStyle = ProcessWindowStyle.Hidden;
				startInfo.UseShellExecute = false;
				startInfo.CreateNoWindow = true;

				Process process = Process.Start(startInfo);
				process.WaitForExit();

				this.LogDataView.AddLoggingLogRow(LogDataType.InstallASPNETOnIss);
			}
			catch (Exception e)
			{
				this.LogDataView.AddLoggingLogRow(LogDataType.InstallASPNETOnIssError, e.Message);
			}
		}

		public void RegisterAspNetWithWwebSite(int siteID, string virtualPath)
		{
			try
			{
				string aspDir =
				   System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
				string regiis = Path.Combine(aspDir, @"aspnet_regiis.exe");
				// Targets one application path: siteID 1 and virtualPath helpdesk give "-s
				// w3svc/1/root/helpdesk", and an empty virtualPath leaves "w3svc/1/root/".
				string arguments = "-s w3svc/" + siteID + "/root/" + virtualPath;

				ProcessStartInfo startInfo = new ProcessStartInfo(regiis, arguments);
				startInfo.WindowStyle = ProcessWindowStyle.Hidden;
				startInfo.UseShellExecute = false;
				startInfo.CreateNoWindow = true;

				Process process = Process.Start(startInfo);
				process.WaitForExit();

				this.LogDataView.AddLoggingLogRow(LogDataType.RegisterASPNETOnWebSite);
			}
			catch (Exception e)
			{
				this.LogDataView.AddLoggingLogRow(LogDataType.RegisterASPNETOnWebSiteError, e.Message);
			}
		}

		public void EnableAspInWebServiceExtensions()
		{
			// On any other version, neither the call nor a log row happens.
			if (IISInfo.GetIISVersion() == IISVersion.IIS6)
			{
				try
				{
					using (DirectoryEntry iisServer = new DirectoryEntry("IIS://localhost/w3svc"))
					{
						iisServer.Invoke("EnableWebServiceExtension", "ASP.NET v2.0.50727");
					}

					this.LogDataView.AddLoggingLogRow(LogDataType.EnableASPInWebServiceExtensions);
				}
				catch (Exception e)
				{
					this.LogDataView.AddLoggingLogRow(LogDataType.EnableASPInWebServiceExtensionsError, e.Message);
				}
			}
		}

		/// <summary>
		/// Writes the same HttpExpires value to the javascripts, images and styles folders under
		/// the application, or under the site root when virtualPath is empty. Existing
		/// IIsWebDirectory children are matched by lowercased name, and the loop stops once all
		/// three are set. Folders still missing go to CheckIsCreatedAndSetExpireDate, and
		/// SetExpireDateError2 means at least one was still not set after that.
		/// </summary>
		public void SetExpireDate(string siteName, string virtualPath, int siteID)
		{
			try
			{
				string path;
				if (string.Empty != virtualPath)
				{
					path = "IIS://localhost/w3svc/" + siteID + "/root/" + virtualPath;
				}
				else
				{
					path = "IIS://localhost/w3svc/" + siteID + "/root";
				}

				bool isImagesOk = false;
				bool isJavascriptOk = false;
				bool isStylesOk = false;

				using (DirectoryEntry directory = new DirectoryEntry(path))
				{
					directory.RefreshCache();
					foreach (DirectoryEntry directoryChild in directory.Children)
					{
						if (directoryChild.Name.ToLower() == "javascripts" && directoryChild.SchemaClassName == "IIsWebDirectory")
						{
							directoryChild.Properties["HttpExpires"].Value = "D, 2592000";
							directoryChild.CommitChanges();
							isJavascriptOk = true;
						}

						if (directoryChild.Name.ToLower() == "images" && directoryChild.SchemaClassName == "IIsWebDirectory")
						{
							directoryChild.Properties["HttpExpires"].Value = "D, 2592000";
							directoryChild.CommitChanges();
							isImagesOk = true;
						}

						if (directoryChild.Name.ToLower() == "styles" && directoryChild.SchemaClassName == "IIsWebDirectory")
						{
							directoryChild.Properties["HttpExpires"].Value = "D, 2592000";
							directoryChild.CommitChanges();
							isStylesOk = true;
						}

						if (isImagesOk && isJavascriptOk && isStylesOk)
						{
							break;
						}
					}

					// create the folders that were not found and set their expire date
					if (!isJavascriptOk)
					{
						isJavascriptOk = CheckIsCreatedAndSetExpireDate("javascripts", directory);
					}

					if (!isImagesOk)
					{
						isImagesOk = CheckIsCreatedAndSetExpireDate("images", directory);
					}

					if (!isStylesOk)
					{
						isStylesOk = CheckIsCreatedAndSetExpireDate("styles", directory);
					}

					// check if could not find the folders
					if (!isJavascriptOk || !isImagesOk || !isStylesOk)
					{
						this.LogDataView.AddLoggingLogRow(LogDataType.SetExpireDateError2);
					}
					else
					{
						this.LogDataView.AddLoggingLogRow(LogDataType.SetExpireDate);
					}
				}
			}
			catch (Exception e)
			{
				this.LogDataView.AddLoggingLogRow(LogDataType.SetExpireDateError, e.Message);
			}
		}

		/// <summary>
		/// Tries to add the folder and ignores any failure, such as the folder already existing. It
		/// then rescans the parent and returns true only when an IIsWebDirectory with that
		/// lowercased name is found and updated. directoryName must be lowercase to match, as every
		/// caller passes. Exceptions from the rescan propagate to SetExpireDate.
		/// </summary>
		private bool CheckIsCreatedAndSetExpireDate(string directoryName, DirectoryEntry site)
		{
			try
			{
				bool retVal = false;
				///Just do it and don't bother with result!
				try
				{
					DirectoryEntry newFolder = site.Children.Add(directoryName, "IIsWebDirectory");
					newFolder.CommitChanges();
					site.CommitChanges();
				}
				catch (Exception)
				{
				}
				///end - Just do it and don't bother

				foreach (DirectoryEntry directoryChild in site.Children)
				{
					if (directoryChild.Name.ToLower() == directoryName && directoryChild.SchemaClassName == "IIsWebDirectory")
					{
						directoryChild.Properties["HttpExpires"].Value = "D, 2592000";
						directoryChild.CommitChanges();
						retVal = true;
						break;
					}
				}

				return retVal;
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Removes each script map starting with "*" or ".*" from the application or site root,
		/// then adds one such map for the ASP.NET ISAPI DLL.
		/// </summary>
		public void SetISAPIFilter(string virtualPath, int siteID)
		{
			try
			{
				using (DirectoryEntry directoryEntry = new DirectoryEntry())
				{
					try
					{
						if (string.Empty != virtualPath)
						{
							directoryEntry.Path = "IIS://localhost/w3svc/" + siteID + "/root/" + virtualPath;
						}
						else
						{
							directoryEntry.Path = "IIS://localhost/w3svc/" + siteID + "/root";
						}

						// Matches are collected first and removed in a second loop, because the
						// first loop is still enumerating the property.
						List<string> scriptMapsToDelete = new List<string>();
						foreach (string scriptmap in directoryEntry.Properties["ScriptMaps"])
						{
							if (scriptmap.StartsWith(".*") || scriptmap.StartsWith("*"))
							{
								scriptMapsToDelete.Add(scriptmap);
							}
						}

						foreach (string toDel in scriptMapsToDelete)
						{
							directoryEntry.Properties["ScriptMaps"].Remove(toDel);
						}
					}
					catch (Exception e)
					{
						// A failure while clearing maps is logged with the path and does not stop
						// the new map from being added below.
						this.LogDataView.AddLoggingLogRow(LogDataType.SetupISAPIFilterError1, directoryEntry.Path, e.Message);
					}

					string aspDllName = string.Empty;
					// IIS 6 entries get a fourth field, giving "*,<dll path>,1,ALL"; other
					// versions get the three-field form.
					if (IISInfo.GetIISVersion() == IISVersion.IIS6)
					{
						aspDllName = @"*," + GetAspNetIsapiDllFullPath() + ",1,ALL";
					}
					else
					{
						aspDllName = @"*," + GetAspNetIsapiDllFullPath() + ",1";
					}
					directoryEntry.Properties["ScriptMaps"].Add(aspDllName);
					directoryEntry.CommitChanges();

					this.LogDataView.AddLoggingLogRow(LogDataType.SetupISAPIFilter);
				}
			}
			catch (Exception e)
			{
				this.LogDataView.AddLoggingLogRow(LogDataType.SetupISAPIFilterError2, e.Message);
			}
		}

		/// <summary>
		/// Grants the user full control twice: once on the folder itself, and once as an
		/// inherit-only rule that applies to its subfolders and files. The anonymous account gets
		/// read and execute rights the same two ways. A null or empty user is skipped.
		/// </summary>
		public void SetWritePermissionForUser(string user, string anonUser, string physicalPath)
		{
			try
			{
				if (!string.IsNullOrEmpty(user))
				{
					// Add the Access control list for this directory.
					DirectoryInfo dInfo = new DirectoryInfo(physicalPath);
					DirectorySecurity dSecurity = dInfo.GetAccessControl();
					dSecurity.AddAccessRule(new FileSystemAccessRule(user,
							FileSystemRights.FullControl, AccessControlType.Allow));

					dSecurity.AddAccessRule(new FileSystemAccessRule(user,
							FileSystemRights.FullControl,
							InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
							PropagationFlags.InheritOnly, AccessControlType.Allow));

					dInfo.SetAccessControl(dSecurity);

					this.LogDataView.AddLoggingLogRow(LogDataType.SetFolderWritePermissionForUser1, user, physicalPath);
				}
			}
			catch (Exception e)
			{
				this.LogDataView.AddLoggingLogRow(LogDataType.SetFolderWritePermissionForUserError, user, physicalPath, e.Message);
			}

			// The anonymous account is handled only when it differs from user. A failure there is
			// logged under the same error type, with user in the row.
			if (user != anonUser)
			{
				try
				{
					if (!string.IsNullOrEmpty(anonUser))
					{
						// Add the Access control list for this directory.
						DirectoryInfo dInfo = new DirectoryInfo(physicalPath);
						DirectorySecurity dSecurity = dInfo.GetAccessControl();
						dSecurity.AddAccessRule(new FileSystemAccessRule(anonUser,
								FileSystemRights.ReadAndExecute, AccessControlType.Allow));

						dSecurity.AddAccessRule(new FileSystemAccessRule(anonUser,
								FileSystemRights.ReadAndExecute,
								InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
								PropagationFlags.InheritOnly, AccessControlType.Allow));
						dInfo.SetAccessControl(dSecurity);

						this.LogDataView.AddLoggingLogRow(LogDataType.SetFolderWritePermissionForUser2, anonUser, physicalPath);
					}
				}
				catch (Exception e)
				{
					this.LogDataView.AddLoggingLogRow(LogDataType.SetFolderWritePermissionForUserError, user, physicalPath, e.Message);
				}
			}
		}

		public void SetSQLPermission(string user)
		{
			bool isError = false;
			try
			{
				string query = @"IF NOT EXISTS(SELECT name FROM master.dbo.syslogins WHERE name='{0}') BEGIN CREATE LOGIN [{1}] FROM WINDOWS; exec sp_addsrvrolemember N'{0}', 'sysadmin'; exec sp_addsrvrolemember N'{0}', 'dbcreator'; GRANT BACKUP DATABASE, BACKUP LOG, CREATE DATABASE, CREATE DEFAULT, CREATE FUNCTION, CREATE PROCEDURE, CREATE RULE, CREATE TABLE, CREATE VIEW TO [{1}]; GRANT CREATE ANY DATABASE TO [{1}]; GRANT CONNECT SQL TO [{1}]; END ELSE BEGIN ALTER LOGIN [{1}] ENABLE; exec sp_addsrvrolemember N'{0}', 'sysadmin'; exec sp_addsrvrolemember N'{0}', 'dbcreator'; GRANT BACKUP DATABASE, BACKUP LOG, CREATE DATABASE, CREATE DEFAULT, CREATE FUNCTION, CREATE PROCEDURE, CREATE RULE, CREATE TABLE, CREATE VIEW TO [{1}]; END";
				// Double quotes are removed because the query travels inside a quoted command-line
				// argument. Single quotes are then doubled for the string literals ({0}), and ] is
				// doubled for the bracketed names ({1}); for example, a'b]c becomes a''b]c and
				// a'b]]c.
				string safeUser = (user ?? string.Empty).Replace("\"", string.Empty);
				string sqlLiteralUser = safeUser.Replace("'", "''");
				string sqlIdentifierUser = safeUser.Replace("]", "]]");
				string oSQLPath = SQLInfo.GetOSQLPath();
				// Sends the same batch through osql to every server SQLInfo reports. The batch
				// creates the Windows login, or enables it if it exists, and adds the listed roles
				// and grants.
				foreach (string server in SQLInfo.EnumerateSqlServers())
				{
					try
					{
						string safeServer = (server ?? string.Empty).Replace("\"", string.Empty);
						Process process = new Process();
						process.StartInfo.FileName = oSQLPath;
						// "-E" uses Windows authentication as the installer's own account. Osql
						// output goes to standard output, which is read below.
						process.StartInfo.Arguments = " -E -S \"" + safeServer + "\" -Q \"" + string.Format(query, sqlLiteralUser, sqlIdentifierUser) + "\"";
						process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
						process.StartInfo.UseShellExecute = false;
						process.StartInfo.CreateNoWindow = true;
						process.StartInfo.RedirectStandardOutput = true;
						process.Start();
						// Standard output is read to the end before WaitForExit, so a full output
						// pipe cannot stall osql while this thread waits.
						string result = process.StandardOutput.ReadToEnd();
						process.WaitForExit();

						// Empty osql output is logged as success, and any output, such as an error
						// message, is logged with its text.
						if (result == string.Empty)
						{
							this.LogDataView.AddLoggingLogRow(LogDataType.SetSQLCreatePermToWebAppUser1);
						}
						else
						{
							this.LogDataView.AddLoggingLogRow(LogDataType.SetSQLCreatePermToWebAppUser2, "Message: " + result);
						}
						isError = true;
					}
					catch (Exception e)
					{
						this.LogDataView.AddLoggingLogRow(LogDataType.SetSQLCreatePermToWebAppUserError1, user, server, e.Message, e.StackTrace);
						isError = true;
					}
				}
			}
			catch (Exception e)
			{
				this.LogDataView.AddLoggingLogRow(LogDataType.SetSQLCreatePermToWebAppUserError2, e.Message, e.StackTrace);
				isError = true;
			}

			// isError is set on every pass and in both catches, so it stays false only when no
			// server was enumerated, which is the case this row reports.
			if (!isError)
			{
				this.LogDataView.AddLoggingLogRow(LogDataType.SetSQLCreatePermToWebAppUserError3);
			}
		}
		#endregion
	}
}
