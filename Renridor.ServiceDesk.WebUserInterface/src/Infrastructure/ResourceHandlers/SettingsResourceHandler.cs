/*
 * Reads and updates application settings. A PUT copies the submitted SettingsResource into
 * OptionsService inside a transaction, validates it with ValidateForCheckin, then checks the
 * instance URL list for duplicates and for an "http" prefix; any failure returns an ExtendedResRep
 * carrying one error message before Commit is reached. Only after that transaction commits does
 * UpdateInstances rewrite the stored Instance rows in separate transactions and call
 * SearchForInstances.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    using System.Linq;
    using Desktops;
    using Renridor.ServiceDesk.Infrastructure.DataAccess;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.Infrastructure.Domain;
    using ResourceRepresentations;
    using HelpDesk.Configuration;
    using Renridor.ServiceDesk.Infrastructure.Core;
    using Renridor.ServiceDesk.Infrastructure.Web;
    using Instancing;

    [ResourceHandler(typeof(SettingsResourceURI))]
    [Component]
    public class SettingsResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        public override object GetEmptyResource()
        {
            return new SettingsResource();
        }

        [ResourcePutHandler]
        public object PutHandler(SettingsResource data)
        {
            Logger.Debug(this, "Application User is trying to change Settings resource");

            var options = IoC.Container.Resolve<OptionsService>();
            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();

            using (ITransaction transaction = unitOfWork.BeginTransaction())
            {
                // Options are changed before validation, so ValidateForCheckin checks the
                // submitted values; any early return below leaves this transaction uncommitted.
                data.CopyTo(options);

                ValidationResult validationResult = options.ValidateForCheckin();

                if (!validationResult.IsValid)
                {
                    var errorResource = new ExtendedResRep
                                            {
                                                Errors = new[]
                                                             {
                                                                 new ValidationStringifier(validationResult).Message
                                                             }
                                            };
                    return errorResource;
                }

                foreach (string url in data.Instances.Value)
                {
                    string theUrl = url;
                    if(data.Instances.Value.Count(o => o.Trim() != string.Empty && o == theUrl) > 1)
                    {
                        var errorResource = new ExtendedResRep
                        {
                            Errors = new[]
                                                             {
                                                                 SettingsLabels.DuplicateInstanceUrl + " URL: " + theUrl
                                                             }
                        };
                        return errorResource;
                    }
                    string u = url.Trim().TrimEnd('/');
                    if (u != string.Empty && !u.StartsWith("http"))
                    {
                        var errorResource = new ExtendedResRep
                        {
                            Errors = new[]
                                                             {
                                                                 SettingsLabels.InvalidInstanceUrl + " URL: " + u
                                                             }
                        };
                        return errorResource;
                    }
                }

                // Committed only when every URL passed; the instance rewrite below runs after this
                // transaction is disposed, so it is not part of it.
                transaction.Commit();
            }

            UpdateInstances(data.Instances.Value);

            Logger.Debug(this, "Application User has changed settings resource");
            // Success returns null, unlike the error paths, which return an ExtendedResRep holding
            // the message.
            return null;
        }

        private static ExtendedResRep GetResourceBase()
        {
            var exresourceRep = new ExtendedResRep(new SettingsResource());

            return exresourceRep;
        }

        /// <summary>
        /// Deletes every instance and then adds each URL back under the shadow of the instance the
        /// request reached, so the stored set always matches the submitted list. If an add fails
        /// partway, the earlier deletes and adds stay committed.
        /// </summary>
        private void UpdateInstances(string[] urls)
        {
            // Logs the list as submitted, before any trimming.
            Logger.Warn(this, "Instance URLs are being updated: [{0}]", string.Join(", ", urls));
            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            IApplicationUrlProvider applicationUrlProvider = IoC.Container.Resolve<IApplicationUrlProvider>();
            InstanceRepository instanceRepository = IoC.Container.Resolve<InstanceRepository>();
            var m = IoC.Container.Resolve<HelpDeskInstanceManager>();
            // Every stored instance gets the shadow of the instance the current request
            // identifies, with trailing slashes removed.
            string shadow = m.GetInstance(IoC.Container.Resolve<InstanceIdentificationProvider>()).Shadow.TrimEnd('/');

            // All deletions commit together before any add starts, so an empty or all-blank list
            // leaves no instances stored.
            using(ITransaction transaction = unitOfWork.BeginTransaction())
            {
                foreach (Instance instance in instanceRepository.GetAll())
                {
                    instanceRepository.Delete(instance);
                }
                transaction.Commit();
            }

            foreach (string u0 in urls)
            {
                string u = u0.Trim();
                if (u != string.Empty)
                {
                    // Each URL is added and committed in its own transaction; blank entries add
                    // nothing.
                    using (ITransaction transaction = unitOfWork.BeginTransaction())
                    {
                        var instanceFactory = IoC.Container.Resolve<IEntityFactory>();
                        Instance newInstance = instanceFactory.CreateEntity<Instance>();
                        newInstance.Url = u.TrimEnd('/');
                        newInstance.Shadow = shadow;
                        dataRepository.Add(newInstance);
                        transaction.Commit();
                    }
                }
            }

            // Called once, after every add has committed.
            m.SearchForInstances();
        }
    }
}
