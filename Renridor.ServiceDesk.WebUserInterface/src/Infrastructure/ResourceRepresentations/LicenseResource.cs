/*
 * Summarises licensing across every stored License. It keeps one LicenceKeyFragment per license,
 * the total of their named-licence counts, the non-anonymous named users and an installation date.
 * The constructor creates a fresh License through IEntityFactory and hands it to Initialise, which
 * reads InstalledOn from that entity and everything else from LicenseRepository.GetAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Authorization;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class LicenseResource
        : ResourceRepresentation<LicenseResource>
    {
        #region METHODS
        public LicenseResource()
            : base(new LicenseResourceURI())
        {
            IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityFactory.CreateEntity<License>());
        }

        public void CopyTo(License entity)
        {

        }

        private void Initialise(License entity)
        {
            LicenseRepository repository = IoC.Container.Resolve<LicenseRepository>();
            // Running total kept as a long; with two licenses of 5 and 10 named licenses it ends
            // at 15, and with no licenses it stays 0.
            long namedLicences = 0;

            List<LicenceKeyFragment> fragments = new List<LicenceKeyFragment>();
            List<UserResourceFragment> userFragments = new List<UserResourceFragment>();

            foreach (License license in repository.GetAll())
            {
                fragments.Add(new LicenceKeyFragment(license.ID, "License key with " + license.Data.NamedLicenses + " named licenses"));
                namedLicences += license.Data.NamedLicenses;

                // Anonymous users are skipped, and a user listed on several licenses is added once
                // for each license that lists them.
                foreach (User user in license.NamedUsers)
                {
                    if (!user.IsAnonymousUser)
                    {
                        userFragments.Add(new UserResourceFragment(new UserByIdResourceURI(user.ID)));
                    }
                }
            }

            this.LicenseKeys.Value = fragments.ToArray();
            this.NamedUsers.Value = userFragments.ToArray();
            this.NamedLicences.Value = namedLicences;
            // Taken from the entity passed in, which the constructor creates new rather than
            // loading it from the repository.
            this.InstalledOn.Value = entity.InstalledOn;
        }

        #endregion

        #region PROPERTIES

        public readonly Property<long> NamedLicences = new Property<long>();
        public readonly Property<LicenceKeyFragment[]> LicenseKeys = new Property<LicenceKeyFragment[]>();
        public readonly Property<System.DateTime> InstalledOn = new Property<System.DateTime>();
        public readonly Property<UserResourceFragment[]> NamedUsers = new Property<UserResourceFragment[]>();
        
        #endregion
    }
}
