// Stand-in for SQL Server Management Objects (SMO), not served for System.Data.SqlClient: runs a
// script batch by batch over the connection it is given.
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace Microsoft.SqlServer.Management.Common
{
	public class ServerConnection
	{
		private IDbConnection _connection;

		public ServerConnection(IDbConnection connection)
		{
			_connection = connection;
		}

		/// <summary>
		/// Splits the script on lines holding only GO and runs each non-empty batch in turn.
		/// </summary>
		public void ExecuteNonQuery(string sqlCommand)
		{
			foreach (string batch in Regex.Split(sqlCommand, @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
			{
				if (batch.Trim().Length == 0)
				{
					continue;
				}

				using (IDbCommand command = _connection.CreateCommand())
				{
					command.CommandText = batch;
					command.ExecuteNonQuery();
				}
			}
		}
	}
}

namespace Microsoft.SqlServer.Management.Smo
{
	using Microsoft.SqlServer.Management.Common;

	public class Server
	{
		public Server(ServerConnection serverConnection)
		{
			ConnectionContext = serverConnection;
		}

		public ServerConnection ConnectionContext { get; private set; }
	}
}
