/*
 * Builds representations of help desk instances: InstancesResource asks HelpDeskInstanceManager
 * for the instances it finds and wraps each HelpdeskInstanceInfo in an InstanceInfo. Each
 * InstanceInfo copies the URL, database, full URL and shadow values into Property fields.
 */
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.WebUserInterface.Instancing;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class InstanceInfo : ResourceRepresentation<InstanceInfo>
	{
		#region Public Properties

		public readonly Property<string> Database = new Property<string>();
		
		public readonly Property<string> FullURL = new Property<string>();
		
		public readonly Property<string> Shadow = new Property<string>();

		#endregion

		public InstanceInfo(HelpdeskInstanceInfo info)
		{
			// URL is an inherited property and is set here before Initialize copies the remaining
			// three values.
			URL.Value = info.Url;
			Initialize(info);
		}

		private void Initialize(HelpdeskInstanceInfo info)
		{
			Database.Value = info.Database;
			FullURL.Value = info.FullUrl;
			Shadow.Value = info.Shadow;
		}
	}
	public class InstancesResource : ResourceRepresentation<InstancesResource>
	{
		public readonly Property<InstanceInfo[]> Items = new Property<InstanceInfo[]>();

		/// <summary>
		/// Leaves Items unset; only the URI constructor fills it.
		/// </summary>
		public InstancesResource()
		{
		}

		/// <summary>
		/// The search runs inside the constructor, so every construction with a URI queries the
		/// manager again; the items keep the order that SearchForInstances returns.
		/// </summary>
		public InstancesResource(InstancesResourceURI resourceURI)
			: base(resourceURI)
		{
			HelpDeskInstanceManager instanceManager = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<HelpDeskInstanceManager>();
			HelpdeskInstanceInfo[] instanceies = instanceManager.SearchForInstances();
			
			System.Collections.Generic.List<InstanceInfo> instanceInfos = new System.Collections.Generic.List<InstanceInfo>();
			foreach(HelpdeskInstanceInfo info in instanceies)
			{
				instanceInfos.Add(new InstanceInfo(info));
			}
			this.Items.Value = instanceInfos.ToArray(); 
		}
	}
}
