using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Common;
using NUnit.Framework;

namespace Wizard.Tests
{
	[TestFixture]
	public class WizardTests
	{
		// Needs a display: run under xvfb-run.
		[Test]
		public void LicencePageRefusesAKeyAndKeepsNextDisabled()
		{
			using (UpgradeDatabaseWizardSheet sheet = new UpgradeDatabaseWizardSheet())
			{
				sheet.Show();
				sheet.Controls.Find("_licenceKeyTextBox", true)[0].Text = "ABCDE-FGHIJ-KLMNO-PQRST";

				Assert.AreEqual("Licence key is not valid.", sheet.Controls.Find("_validLicenceLabel", true)[0].Text);
				Assert.IsFalse(sheet.Controls.Find("nextButton", true)[0].Enabled);
				Assert.IsTrue(sheet.Controls.Find("backButton", true)[0].Enabled);
			}
		}

		[Test]
		public void ScriptRunsBatchByBatchSplitOnGoLines()
		{
			List<string> batches = new List<string>();
			IDbConnection connection = (IDbConnection)new RecordingProxy(typeof(IDbConnection), batches).GetTransparentProxy();

			new ServerConnection(connection).ExecuteNonQuery("CREATE TABLE GOALS (ID int)\nGO\r\nINSERT INTO GOALS VALUES (1)\n go \n\nGO\n");

			Assert.AreEqual(new[] { "CREATE TABLE GOALS (ID int)", "INSERT INTO GOALS VALUES (1)" }, batches.ConvertAll(b => b.Trim()));
		}

		// The version bounds themselves sit behind TableExists, which needs a live SQL Server.
		[Test]
		public void ServerThatCannotBeReachedOffersNoDatabaseToUpgrade()
		{
			Assert.IsEmpty(SQLHelper.GetValidDatabases("127.0.0.1,1", "sa", "sa"));
		}

		/// <summary>
		/// An IDbConnection/IDbCommand whose commands record the text they run.
		/// </summary>
		private class RecordingProxy : RealProxy
		{
			private List<string> _batches;

			public RecordingProxy(System.Type type, List<string> batches) : base(type)
			{
				_batches = batches;
			}

			public override IMessage Invoke(IMessage msg)
			{
				IMethodCallMessage call = (IMethodCallMessage)msg;
				object result = null;

				if (call.MethodName == "CreateCommand")
					result = new RecordingProxy(typeof(IDbCommand), _batches).GetTransparentProxy();
				else if (call.MethodName == "set_CommandText")
					_batches.Add((string)call.Args[0]);
				else if (call.MethodName == "ExecuteNonQuery")
					result = 0;

				return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
			}
		}
	}
}
