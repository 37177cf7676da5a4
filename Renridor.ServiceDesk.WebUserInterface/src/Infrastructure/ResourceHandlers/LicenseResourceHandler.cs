/*
 * Replaces the stored set of licenses with the keys submitted in a PUT and assigns named users to
 * them. PutHandler resolves each submitted fragment to a License, either by parsing a new key or
 * by loading an existing ID. It validates each license, rejects duplicates, and sums the
 * named-license capacity against the distinct requested users. It then deletes stored licenses
 * missing from the submission and saves each submitted one with users handed out in order. A
 * failed check returns the submitted data with one error before any delete or save runs.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	using System;
	using System.Collections.Generic;
	using System.Security;
	using System.Linq;

	using Renridor.ServiceDesk.Infrastructure.Core;
	using Renridor.ServiceDesk.Infrastructure.DataAccess;
	using Renridor.ServiceDesk.Infrastructure.Domain;
	using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
	using Renridor.ServiceDesk.Infrastructure.Localization;
	using Renridor.ServiceDesk.HelpDesk;
	using Renridor.ServiceDesk.HelpDesk.Authorization;

	using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

	/// <summary>
	/// LicenseResource HTTP method hander
	/// </summary>
	[Component()]
	[ResourceHandler(typeof(LicenseResourceURI))]
	public class LicenseResourceHandler : ResourceHandlerBase
	{
		#region ResourceHandlerBase Members

		/// <summary>
		/// Empty resource is retrieved via ’blank’ resource URI.
		/// </summary>
		/// <returns></returns>
		public override object GetEmptyResource()
		{
			return new LicenseResource();
		}

		/// <summary>
		/// Return the current license info.
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			return GetResourceBase();
		}

		/// <summary>
		/// Update the license.
		/// </summary>
		/// <param name="data">The data.</param>
		[ResourcePutHandler]
		public object PutHandler(LicenseResource data)
		{
			Logger.Info(this, "Trying to add new license key to the system.");

			IEntityFactory factory = IoC.Container.Resolve<IEntityFactory>();
			LicenseRepository licenseRepository = IoC.Container.Resolve<LicenseRepository>();
			IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();

			long totalNamedLicenceCount = 0;
			List<License> licenses = new List<License>();
			License license;

			foreach (LicenceKeyFragment licenseData in data.LicenseKeys.Value)
			{
				license = null;

				//new key data
				if (!string.IsNullOrEmpty(licenseData.Key.Value)
					&& string.Empty != licenseData.Key.Value.Trim(' ', '*'))
				{
					// This branch is taken when the key is non-empty and holds something besides
					// spaces and asterisks. A key such as "* *" counts as blank and goes to the ID
					// branch below.
					try
					{
						// A key that is already stored reuses that license. Only an unknown key
						// creates a new entity.
						license = licenseRepository.GetByKey(licenseData.Key.Value);

						if (license == null)
						{
							var keyProvider = IoC.Container.Resolve<Renridor.ServiceDesk.HelpDesk.Authorization.LicenseKeyFormatProvider>();
							// The parsed result is not kept. The call serves as a format check,
							// because any exception it throws is caught below and reported as
							// LicenseIsInvalid.
							LicenseData.FromXml(keyProvider.GetLicenseKeyXmlData(licenseData.Key.Value));

							license = factory.CreateEntity<License>();
							license.LicenseKey = licenseData.Key.Value;
						}

						ValidationResult result = license.ValidateForCheckin();

						if (!result.IsValid)
						{
							return new ExtendedResRep(data)
							{
								Errors = new string[] { 
									new ValidationStringifier(result).Message 
								},
							};
						}

						// Capacity accumulates across all submitted licenses and is compared with
						// the user count after the loop.
						totalNamedLicenceCount += license.Data.NamedLicenses;
					}
					catch (Exception ex)
					{
						Logger.Error(this, ex, "Unable to parse license data.");

						return new ExtendedResRep(data)
						{
							Errors = new string[] { 
								new ValidationStringifier(
									CommonValidationLabels.LicenseIsInvalid.ToString()).Message,
							},
						};
					}
				}
				else
				{
					//just update dates
					try
					{
						// ID.Value.Value unwraps a nullable. A fragment with neither key nor ID
						// throws here and lands in the catch as an invalid license.
						license = licenseRepository.GetByID(licenseData.ID.Value.Value);

						ValidationResult result = license.ValidateForCheckin();

						if (!result.IsValid)
						{
							return new ExtendedResRep(data)
							{
								Errors = new string[] { 
									new ValidationStringifier(result).Message
								},
							};
						}

						totalNamedLicenceCount += license.Data.NamedLicenses;
					}
					catch (Exception ex)
					{
						Logger.Error(this,
							ex, 
							"Unable to get license data for licence ID: " + licenseData.ID.Value);

						return new ExtendedResRep(data)
						{
							Errors = new string[] { 
								new ValidationStringifier(
									CommonValidationLabels.LicenseIsInvalid.ToString()).Message,
							},
						};
					}
				}

				// A key repeated within one submission is rejected. SingleOrDefault is enough
				// because each key only enters the list after passing this check.
				License duplicityLicense = licenses.SingleOrDefault(delegate(License o)
				{
					return o.LicenseKey == license.LicenseKey;
				});

				if (duplicityLicense != null)
				{
					return new ExtendedResRep(data)
					{
						Errors = new string[] { 
							new ValidationStringifier(
								CommonValidationLabels.LicenseDuplicateKeys.ToString()).Message,
						},
					};
				}

				licenses.Add(license);
			}

			UserRepository userRepository = IoC.Container.Resolve<UserRepository>();
			List<User> users = new List<User>();

			// Users are deduplicated by ID, so a user submitted twice counts once against
			// capacity.
			foreach (UserResourceFragment user in data.NamedUsers.Value)
			{
				User userForAdd = users.SingleOrDefault(u => u.ID == user.ID.Value.Value);

				if (userForAdd == null)
				{
					users.Add(userRepository.GetByID(user.ID.Value.Value));
				}
			}

			//not enough licences
			if (totalNamedLicenceCount < users.Count)
			{
				// Example: licenses with 3 and 2 named seats give 5, so six distinct users fail
				// here.
				Logger.Warn(this,
					"Number of users exceeds number of named user limit for the license; license update failed.");

				return new ExtendedResRep(data)
				{
					Errors = new string[] { new ValidationStringifier(
						CommonValidationLabels.LicenseNamedUsersCountIsInvalid.ToString()).Message,
					},
				};
			}

			//unique validations of GUIDs
			foreach (License licenseLoop in licenses)
			{
				// Two different keys carrying the same license GUID are also duplicates. The key
				// comparison keeps a license from matching itself.
				License duplicityData = licenses.SingleOrDefault(lic =>
					lic.LicenseKey != licenseLoop.LicenseKey
					&& lic.Data.LicenseGuid == licenseLoop.Data.LicenseGuid);

				if (duplicityData != null)
				{
					return new ExtendedResRep(data)
					{
						Errors = new string[] { 
							new ValidationStringifier(
								CommonValidationLabels.LicenseDuplicateKeys.ToString()).Message,
						},
					};
				}
			}

			// Deletion starts only after every check has passed. Each stored license whose ID is
			// absent from the submission is removed in its own transaction.
			IQueryResult existingLicensesResult = licenseRepository.GetAll();

			foreach (License licenseLoop in existingLicensesResult)
			{
				License update = licenses.SingleOrDefault(lic => lic.ID == licenseLoop.ID);

				//there is some non-updated license
				if (update == null)
				{
					IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
					using (ITransaction transaction = unitOfWork.BeginTransaction())
					{
						dataRepository.Delete(licenseLoop);
						transaction.Commit();
					}
				}
			}

			foreach (License licenseLoop in licenses)
			{
				// Assignments are rebuilt from scratch in submission order. With seats 2 and 3 and
				// users A, B, C, D, the first license gets A and B, the second gets C and D.
				licenseLoop.NamedUsers.Clear();

				//update license count of users
				for (int i = 0; i < licenseLoop.Data.NamedLicenses && users.Count != 0; i++)
				{
					User userForAssign = users[0];
					licenseLoop.NamedUsers.Add(userForAssign);

					//remove the user from the pool
					users.Remove(userForAssign);
				}

				IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
				using (ITransaction transaction = unitOfWork.BeginTransaction())
				{
					// Add saves both new and existing licenses. Each one commits separately, so a
					// failure midway leaves the earlier ones saved.
					dataRepository.Add(licenseLoop);
					transaction.Commit();
				}
			}

			Logger.Info(this, "Updated the license.");

			// The response carries a fresh LicenseResource rather than the submitted data.
			return new ExtendedResRep(new LicenseResource());
		}
		#endregion

		/// <summary>
		/// Gets the resource base.
		/// </summary>
		/// <returns></returns>
		private static ExtendedResRep GetResourceBase()
		{
			// GET builds a new LicenseResource each time; what it reports is decided by that
			// type's constructor.
			return new ExtendedResRep(new LicenseResource());
		}
	} // LicenseResourceHandler
}
