/*
 * Resolves the help-desk instance identified for the current request and upgrades it. It then
 * keeps the instance's connection string, database name, data folder and database version for the
 * lifetime of this session-scoped component.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
	[Component(Scope = ObjectScope.Session)]
	public class GatherInstanceInfo : IGatherInstanceInfo
	{
		private string _connectionString;
		private string _databaseName;
		private string _dataFolder;

		public GatherInstanceInfo(InstanceIdentificationProvider instanceIdentificationProvider, HelpDeskInstanceManager helpDeskInstanceManager)
		{
			// Construction fails with NoInstanceAssociatedWithUrl when no instance is identified
			// or the instance's connection string is empty; the upgrade runs before that second
			// check.
			if (!instanceIdentificationProvider.IsIdentified)
				throw new NoInstanceAssociatedWithUrl();

			var helpdeskInstanceInfo = helpDeskInstanceManager.GetInstance(instanceIdentificationProvider);
			helpDeskInstanceManager.UpgradeInstance(helpdeskInstanceInfo);

			_connectionString = helpdeskInstanceInfo.ConnectionString;
			if (string.IsNullOrEmpty(_connectionString))
				throw new NoInstanceAssociatedWithUrl();

            _databaseName = helpdeskInstanceInfo.Database;
            // Example: database hd1 gives the folder base\instances\hd1\ and the log file
            // base\instances\hd1\logs\hd1.log.
            _dataFolder = AppDomain.CurrentDomain.BaseDirectory + "instances\\" + _databaseName + "\\";
            Logger.ConfigureInstanceLog(_dataFolder + "logs\\" + _databaseName + ".log");
            DatabaseVersion = helpdeskInstanceInfo.DatabaseVersion.ToString();
		}

		public string DataFolder
		{
			get { return _dataFolder; }
		}

		public string DatabaseName
		{
			get { return _databaseName; }
		}

		public string ConnectionString
		{
			get { return _connectionString; }
		}

	    public string DatabaseVersion { get; set; }
	}
}
