/*
 * Reads and writes editable reports stored as JSON files in a report folder under the instance
 * data folder, and each save also writes a history copy and adds Lucene index entries. POST
 * assigns a new GUID, writes report\<guid>.json plus a history copy whose ParentGuid points back
 * to it, and indexes both. PUT either overwrites a named report through SaveDocument or restores a
 * deleted one through the report repository. DELETE re-reads a report through GetHandler, sets its
 * Deleted flag and saves it through SaveDocument. GET goes through GetData, which returns the file
 * only when its Deleted flag matches the requested route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using System.IO;
using Directory = System.IO.Directory;
using System.Text;
using System.Text.RegularExpressions;
using Renridor.ServiceDesk.HelpDesk.Reports;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Search;
using Lucene.Net.Analysis;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Util;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Analysis.Standard;

using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System.Net;

using Lucene.Net.Documents;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	/// <summary>
	/// Matches three URI types: the bare report-edit address, a named report and a named deleted
	/// report. GetHandler and PutHandler branch on which one the request resolved to.
	/// </summary>
	[ResourceHandler(typeof(ReportEditResourceURI),
		typeof(ReportEditReportNameResourceURI),
		typeof(ReportEditReportNameDeletedResourceURI))]
	[Component]
	public class ReportEditResourceHandler : ResourceHandlerBase
	{
		public override object GetEmptyResource()
		{
			return new ReportEditResource();
		}

		/// <summary>
		/// Dispatches on the matched URI type. GetData reads named reports from disk with
		/// deletedResources false and deleted ones with true. The bare address yields a resource
		/// built from the URI alone, without touching storage, and any other type throws
		/// ApplicationException.
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			var requestedResource = IoC.Container.Resolve<RequestedResource>();
			var reportRepository = IoC.Container.Resolve<ReportRepository>();
			if (requestedResource.IsResourceType(typeof(ReportEditReportNameResourceURI)))
			{
				var resourceURI = requestedResource.GetResource<ReportEditReportNameResourceURI>();
				return GetData(false, resourceURI);
			}
			else if (requestedResource.IsResourceType(typeof(ReportEditReportNameDeletedResourceURI)))
			{
				var resourceURI = requestedResource.GetResource<ReportEditReportNameDeletedResourceURI>();
				return GetData(true, resourceURI);
			}
			else if (requestedResource.IsResourceType(typeof(ReportEditResourceURI)))
			{
				return new ExtendedResRep(new ReportEditResource(requestedResource.GetResource<ReportEditResourceURI>()));
			}
			else throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
		}


		/// <summary>
		/// Creates a report from the posted JSON. If validation finds errors, the response is a
		/// ReportResource carrying them and nothing is written. Otherwise the handler writes the
		/// report file, its first history copy and two index entries, and answers 201 Created with
		/// the stored JSON and its URLs.
		/// </summary>
		[ResourcePostHandler]
		public object PostHandler(ReportEditResource data)
		{
			JObject jsonObject = (JObject)JsonConvert.DeserializeObject(data.Data.Value);
			string[] errors = ValidateReport(jsonObject);
			if (errors != null)
				return new ExtendedResRep(new ReportResource()) { Errors = errors };

			// Format "N" yields 32 hex digits with no dashes, used as both file name and URL
			// segment. Removing before adding replaces any Guid the client sent, because
			// JObject.Add throws on a duplicate property name.
			string guid = Guid.NewGuid().ToString("N");
			jsonObject.Remove("Guid");
			jsonObject.Add(new JProperty("Guid", guid));


			
			var gatherIstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
			// DataFolder is concatenated without a separator, so it must end in one; the report
			// folder is created on first use.
			string folderPath = gatherIstanceInfo.DataFolder + @"report\";
			if (!Directory.Exists(folderPath))
				Directory.CreateDirectory(folderPath);
			string filePath = folderPath + guid + ".json";
			string value = JsonConvert.SerializeObject(jsonObject);

			using (FileStream fs = File.Create(filePath))
			{
				AddText(fs, value);
			}


			var resource = new ReportEditResource();
			// The response carries the JSON including the server-assigned Guid, and both links end
			// in that Guid, e.g. api/reportedit/<guid>.
			resource.Data.Value = JsonConvert.SerializeObject(jsonObject);
			resource.URI.Value = UrlHelper.GetUrl("api/reportedit/" + guid);
			resource.URL.Value = UrlHelper.GetUrl("reportedit/" + guid);
			resource.SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels));


			string inxedxDir = gatherIstanceInfo.DataFolder + @"report\index\";
			if (!Directory.Exists(inxedxDir))
				Directory.CreateDirectory(inxedxDir);
			// The index entry holds the trimmed text as posted, not the JSON with the new Guid.
			// The new Guid goes into its own guid field, and the empty parent means no parentguid
			// field.
			IndexReport(data.Data.Value.Trim(), guid, string.Empty, inxedxDir);




			//Sad da još uradim spremanje u report/history
			folderPath = folderPath + "\\history\\";
			// The history copy is the same JSON with ParentGuid set to the live report's Guid and
			// Guid replaced by a new one. It is written as history\<historyGuid>.json below the
			// report folder.
			if(!Directory.Exists(folderPath))
				Directory.CreateDirectory(folderPath);
			string historyGuid = Guid.NewGuid().ToString("N");
			filePath = folderPath + "\\" + historyGuid + ".json";

			jsonObject.Add(new JProperty("ParentGuid", guid));
			jsonObject.Remove("Guid");
			jsonObject.Add(new JProperty("Guid", historyGuid));

			value = JsonConvert.SerializeObject(jsonObject);
			using (FileStream fs = File.Create(filePath))
			{
				AddText(fs, value);
			}

			// The history copy gets its own index entry, linked to the live report through the
			// parentguid field.
			IndexReport(data.Data.Value.Trim(), historyGuid, guid, inxedxDir);




			SetStatusCode(HttpStatusCode.Created);
			return new ExtendedResRep(resource);
		}

		/// <summary>
		/// Updates a report. On the deleted-report route it clears Deleted on the repository entity
		/// inside a transaction, without touching the JSON files. On the named route it validates
		/// the body and overwrites the file through SaveDocument. Both successes return null, as
		/// does a request matching neither route.
		/// </summary>
		[ResourcePutHandler]
		public object PutHandler(ReportEditResource data)
		{
			var requestedResource = IoC.Container.Resolve<RequestedResource>();
			var dataRepository = IoC.Container.Resolve<IDataRepository>();
			var reportRepository = IoC.Container.Resolve<ReportRepository>();

			if (requestedResource.IsResourceType(typeof(ReportEditReportNameDeletedResourceURI)))
			{
				var resourceURI = requestedResource.GetResource<ReportEditReportNameDeletedResourceURI>();
				string reportName = resourceURI.GetUriVariableValue("ReportName");

				// A deleted report that cannot be found gives an error resource instead of an
				// exception.
				Report reportDeleted = reportRepository.FindDeletedByReportName(reportName);
				if (reportDeleted == null)
				{
					var notFoundResource = new ReportEditResource();
					return new ExtendedResRep(notFoundResource) { Errors = new[] { ResourceNotFoundLabels.ReportNotFoundOrUnDeleted.ToString() } };
				}

				var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
				using(ITransaction transaction = unitOfWork.BeginTransaction())
				{
					reportDeleted.Deleted = false;
					reportDeleted.HistoryToSave = true;
					dataRepository.Add(reportDeleted);
					transaction.Commit();
				}
				
			}
			else if (requestedResource.IsResourceType(typeof(ReportEditReportNameResourceURI)))
			{
				// Validation runs before anything is written, so a rejected body leaves the stored
				// file and its history unchanged.
				string[] errors = ValidateReport((JObject)JsonConvert.DeserializeObject(data.Data.Value));
				if (errors != null)
					return new ExtendedResRep(new ReportResource()) { Errors = errors };

				SaveDocument(data);
			}
			return null;
		}

		/// <summary>
		/// Re-reads the report through GetHandler, sets its Deleted flag and saves it back. This writes a fresh
		/// history copy and a fresh index entry. The casts throw if GetHandler returns anything
		/// other than an ExtendedResRep holding a ReportEditResource.
		/// </summary>
		[ResourceDeleteHandler]
		public object DeleteHandler()
		{
			var msg = (ExtendedResRep)GetHandler();
			var resource = (ReportEditResource)msg.Resource;
			// Every error path in GetData leaves Data.Value unassigned, so a failed read is
			// returned as it stands, with its Errors.
			if (string.IsNullOrEmpty(resource.Data.Value))
				return msg;

			JObject jsonObject = (JObject)JsonConvert.DeserializeObject(resource.Data.Value);
			// The indexer sets or overwrites Deleted. Afterwards GetData on the named route
			// reports this file as not found, while the deleted route returns it.
			jsonObject["Deleted"] = true;
			resource.Data.Value = JsonConvert.SerializeObject(jsonObject);

			SaveDocument(resource);

			return null;
		}

		/// <summary>
		/// Overwrites report\&lt;ReportName&gt;.json with the body unchanged, then writes a history
		/// copy and indexes it. The name is read from the request URI as a
		/// ReportEditReportNameResourceURI. The history copy's ParentGuid is the Guid inside the
		/// body, not the file name.
		/// </summary>
		private void SaveDocument(ReportEditResource data)
		{
			var requestedResource = IoC.Container.Resolve<RequestedResource>();
			var resourceURI = requestedResource.GetResource<ReportEditReportNameResourceURI>();
			var reportName = resourceURI.GetUriVariableValue("ReportName");

			var gatherIstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
			string folderPath = gatherIstanceInfo.DataFolder + @"report\";
			if (!Directory.Exists(folderPath))
				Directory.CreateDirectory(folderPath);
			string file = folderPath + "\\" + reportName + ".json";
			// Rejects names that resolve outside the report folder, such as ones containing ..\,
			// before the file is created.
			if (!IsFileInFolder(folderPath, file))
				throw new ApplicationException("Invalid report name: " + reportName);

			// File.Create truncates an existing file, so the whole report is replaced; a name with
			// no file yet creates one.
			using (FileStream fs = File.Create(file))
			{
				AddText(fs, data.Data.Value);
			}



			// spremanje u report/history
			string folerPath = folderPath + "\\history\\";
			Directory.CreateDirectory(folerPath);
			string historyGuid = Guid.NewGuid().ToString("N");
			file = folerPath + "\\" + historyGuid + ".json";
			// The history JSON takes the body's Guid as ParentGuid and gets a new Guid of its own.
			// Removing before adding avoids JObject.Add throwing on an existing property.
			JObject jsonObject = (JObject)JsonConvert.DeserializeObject(data.Data.Value);
			string currentGuid = (string)jsonObject["Guid"];
			jsonObject.Remove("ParentGuid");
			jsonObject.Add(new JProperty("ParentGuid", currentGuid));
			jsonObject.Remove("Guid");
			jsonObject.Add(new JProperty("Guid", historyGuid));

			string value = JsonConvert.SerializeObject(jsonObject);
			using (FileStream fs = File.Create(file))
			{
				AddText(fs, value);
			}

			string inxedxDir = gatherIstanceInfo.DataFolder + @"report\index\";
			if (!Directory.Exists(inxedxDir))
				Directory.CreateDirectory(inxedxDir);
			// If the body has no Guid, the cast gives null and ?? turns it into an empty parent,
			// so the index entry gets no parentguid field.
			IndexReport(data.Data.Value.Trim(), historyGuid, currentGuid ?? string.Empty, inxedxDir);


		}

		/// <summary>
		/// Resolves both paths to full paths and compares the report folder with the file's
		/// directory, ignoring case and trailing separators. With folder C:\data\report\, name "a"
		/// gives C:\data\report\a.json, whose directory equals the folder, so the result is true.
		/// Name "..\a" resolves to C:\data\a.json, whose directory is C:\data, so the result is
		/// false.
		/// </summary>
		private static bool IsFileInFolder(string folderPath, string filePath)
		{
			string folder = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			string fileFolder = Path.GetDirectoryName(Path.GetFullPath(filePath));
			return string.Equals(folder, fileFolder, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Writes the UTF-8 bytes at the stream's current position. GetBytes emits no byte order
		/// mark, so the file holds only the encoded text.
		/// </summary>
		private void AddText(FileStream fs, string value)
		{
			byte[] info = new UTF8Encoding(true).GetBytes(value);
			fs.Write(info, 0, info.Length);
		}

		/// <summary>
		/// Adds one document for a report to the Lucene index in indexDirectory, creating the index
		/// when none exists. It then merges the index down to one segment and closes the writer,
		/// which commits the change, before opening a searcher over the result.
		/// </summary>
		private void IndexReport(string resourceReport, string guid, string parentGuid, string indexDirectory)
		{
			// LimitTokenCountAnalyzer stops each field after 25000 tokens, so text beyond that is
			// stored but not searchable.
			Analyzer analyzer = new LimitTokenCountAnalyzer(new WhitespaceAndAtSymbolAnalyzer(), 25000);

			FSDirectory directory = FSDirectory.Open(indexDirectory);
			
			IndexWriter writer;
			// APPEND on a directory without an index would throw, so the first report takes the
			// CREATE branch.
			if (DirectoryReader.IndexExists(directory)) //because directory exists, re-open for append
			{
				writer = new IndexWriter(directory, new IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer) { OpenMode = OpenMode.APPEND });// re-use the same FSDirectory object!            
			}
			else //because file doesn't exist, create new
			{
				writer = new IndexWriter(directory, new IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer) { OpenMode = OpenMode.CREATE });            
			}

			int docCount = writer.NumDocs;
			docCount++;

			Document doc = new Document();

			string text = resourceReport;

			// The data field stores the whole report text and is tokenized for search.
			Field field = new Field("data", text, Field.Store.YES, Field.Index.ANALYZED);
			doc.Add(field);

			// The guid is lowercased and not analyzed, so it is one exact term and lookups must
			// use the lowercase form.
			field = new Field("guid", guid.ToLower(), Field.Store.YES, Field.Index.NOT_ANALYZED);
			doc.Add(field);



			const string id1 = "1";
			// Every document gets the same constant id1 and id2 values, so a query requiring both
			// matches all documents.
			Field index_id1 = new Field("id1", id1, Field.Store.YES, Field.Index.NOT_ANALYZED);
			doc.Add(index_id1);

			const string id2 = "2";
			Field index_id2 = new Field("id2", id2, Field.Store.YES, Field.Index.NOT_ANALYZED);
			doc.Add(index_id2);

			// An empty parentGuid adds no field at all rather than an empty term.
			if (parentGuid.Length > 0)
			{
				field = new Field("parentguid", parentGuid.ToLower(), Field.Store.YES, Field.Index.NOT_ANALYZED);
				doc.Add(field);
			}

			field = new Field("text", "ovo je testni string za probavanje", Field.Store.YES, Field.Index.ANALYZED);
			doc.Add(field);

			writer.AddDocument(doc);
			// ForceMerge merges segments on every save, so each call costs more as the index grows.
			writer.ForceMerge(1);
			// Disposing the writer commits the added document and releases the index write lock.
			// This has to happen before the reader below opens, or the new document would not be
			// visible.
			writer.Dispose();





			IndexSearcher searcher = new IndexSearcher(DirectoryReader.Open(directory));


			Query id1Query = new TermQuery(new Term("id1", id1));
			Query id2Query = new TermQuery(new Term("id2", id2));
			var booleanQuery = new BooleanQuery();
			booleanQuery.Add(id1Query, Occur.MUST);
			booleanQuery.Add(id2Query, Occur.MUST);
			searcher.Search(booleanQuery, 1);



			QueryParser queryParser = new QueryParser(LuceneVersion.LUCENE_48, "text", analyzer);
			Query query = queryParser.Parse("probavanje");
			TopDocs hits2 = searcher.Search(query, searcher.IndexReader.MaxDoc);
			for (int i = 0; i < hits2.ScoreDocs.Length; i++)
			{
				Document hitDoc = searcher.Doc(hits2.ScoreDocs[i].Doc);
				hitDoc.Get("data");
			}


			Query queryRefType = new TermQuery(new Term("guid", guid));
			hits2 = searcher.Search(queryRefType, searcher.IndexReader.MaxDoc);



			queryRefType = new TermQuery(new Term("parentguid", parentGuid));
			hits2 = searcher.Search(queryRefType, searcher.IndexReader.MaxDoc);

			queryRefType = new TermQuery(new Term("guid", "2123648db9024482944b83fa44164855"));
			hits2 = searcher.Search(queryRefType, searcher.IndexReader.MaxDoc);

			queryRefType = new TermQuery(new Term("guid", "2123648DB9024482944B83FA44164855"));
			hits2 = searcher.Search(queryRefType, searcher.IndexReader.MaxDoc);


			queryParser = new QueryParser(LuceneVersion.LUCENE_48, "guid",  analyzer);
			query = queryParser.Parse(guid);
			hits2 = searcher.Search(query, searcher.IndexReader.MaxDoc);



			// Disposing the reader and the directory releases the index files; the next call
			// reopens them.
			searcher.IndexReader.Dispose();
			directory.Dispose();
		}

		private void TestLucene(string name)
		{
			Analyzer analyzer = new WhitespaceAndAtSymbolAnalyzer();

			var gatherIstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
			string inxedxDir = gatherIstanceInfo.DataFolder + @"report\index\";
			if(!Directory.Exists(inxedxDir))
				Directory.CreateDirectory(inxedxDir);

			FSDirectory directory = FSDirectory.Open(inxedxDir);
			IndexWriter writer = new IndexWriter(directory, new IndexWriterConfig(LuceneVersion.LUCENE_48, new LimitTokenCountAnalyzer(analyzer, 25000)) { OpenMode = OpenMode.APPEND });

			Document doc = new Document();


			string text = "This isXXXX the text to be indexed.";
			string uri = "report3";
			Field field = new Field("fieldname", text, Field.Store.YES, Field.Index.ANALYZED);
			doc.Add(field);
			field = new Field("uri", uri, Field.Store.YES, Field.Index.ANALYZED);
			doc.Add(field);

			writer.AddDocument(doc);
			writer.ForceMerge(1);
			writer.Dispose();




			writer = new IndexWriter(directory, new IndexWriterConfig(LuceneVersion.LUCENE_48, new LimitTokenCountAnalyzer(analyzer, 25000)) { OpenMode = OpenMode.APPEND });
			doc = new Document();

			string text2 = "This is second document ... the text to be indexed.";
			string uri2 = "report2";
			Field field2 = new Field("fieldname", text2, Field.Store.YES, Field.Index.ANALYZED);
			doc.Add(field2);
			field2 = new Field("uri", uri2, Field.Store.YES, Field.Index.ANALYZED);
			doc.Add(field2);

			writer.AddDocument(doc);
			writer.ForceMerge(1);
			writer.Dispose();





			IndexSearcher searcher = new IndexSearcher(DirectoryReader.Open(directory));

			QueryParser qp = new QueryParser(LuceneVersion.LUCENE_48, "fieldname", analyzer);
			Query query = qp.Parse("text");

			TopDocs results = searcher.Search(query, searcher.IndexReader.MaxDoc);
			for (int i = 0; i < results.ScoreDocs.Length; i++)
			{
				Document resultDoc = searcher.Doc(results.ScoreDocs[i].Doc);
				resultDoc.Get("fieldname");
			}


			searcher.IndexReader.Dispose();
			directory.Dispose();

		}

		/// <summary>
		/// Loads report\&lt;ReportName&gt;.json and returns it only when its Deleted flag matches
		/// deletedResources. Each of these cases produces the same not-found-or-deleted error: a
		/// name outside the folder, a null parse result, an absent Deleted property or a mismatched
		/// flag.
		/// </summary>
		private object GetData(bool deletedResources, ResourceUriBase resourceURI)
		{
			var gatherIstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();

			string reportName = resourceURI.GetUriVariableValue("ReportName");

			string folderPath = gatherIstanceInfo.DataFolder + @"report\";
			string filePath = folderPath + reportName + ".json";
			if (!IsFileInFolder(folderPath, filePath))
				return new ExtendedResRep(new ReportEditResource()) { Errors = new[] { ResourceNotFoundLabels.ReportNotFoundOrDeleted.ToString() } };

			string document = ReportHandlerHelper.GetDocumentFromStorage(filePath);
			string previousDocument;
			// Removes every "</script" followed by optional whitespace and an optional ">",
			// ignoring case, and repeats until nothing changes, because one removal can join
			// pieces into a new match. For example, "</scr</scriptipt>" becomes "</script>" after
			// one pass and an empty string after the second.
			do
			{
				previousDocument = document;
				document = Regex.Replace(document, @"</script\s*>?", "", RegexOptions.IgnoreCase);
			} while (document != previousDocument);

			ReportEditResource report = new ReportEditResource();


			JObject jsonObject = (JObject)JsonConvert.DeserializeObject(document);
			// An empty document deserializes to null.
			if (jsonObject == null)
				return new ExtendedResRep(report) {Errors = new[] {ResourceNotFoundLabels.ReportNotFoundOrDeleted.ToString()}};

			// Deleted must be present; a file without it is treated as not found on both routes.
			JToken guidJ = jsonObject["Deleted"];
			if (guidJ != null)
			{
				bool deleted = (bool)guidJ;
				if (deletedResources)
				{
					if(!deleted)
						return new ExtendedResRep(report) { Errors = new[] { ResourceNotFoundLabels.ReportNotFoundOrDeleted.ToString() } };
					// The returned links use the Guid stored in the JSON, not the name from the
					// URI, with "/deleted" appended on the deleted route. For example, Guid "abc"
					// with Deleted true gives api/reportedit/abc/deleted.
					reportName = (string)jsonObject["Guid"] + "/deleted";
				}
				else
				{
					if (deleted)
						return new ExtendedResRep(report) { Errors = new[] { ResourceNotFoundLabels.ReportNotFoundOrDeleted.ToString() } };
					reportName = (string)jsonObject["Guid"];
				}
			}
			else
				return new ExtendedResRep(report) { Errors = new[] { ResourceNotFoundLabels.ReportNotFoundOrDeleted.ToString() } };

			report.Data.Value = document;
			report.URI.Value = UrlHelper.GetUrl("api/reportedit/" + reportName);
			report.URL.Value = UrlHelper.GetUrl("reportedit/" + reportName);
			report.SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels));

			return new ExtendedResRep(report);
		}

		/// <summary>
		/// Returns null when the report passes and an array of error texts otherwise; callers test
		/// the result against null. ServerSideJavaScriptCode must be present in the JSON, and a
		/// value containing "&lt;script" or "&lt;/script&gt;" is rejected.
		/// </summary>
		private string[] ValidateReport(JObject jsonObject)
		{
			List<string> resources = new List<string>();

			string ssJSCode = jsonObject.Value<string>("ServerSideJavaScriptCode");
			if (ssJSCode.Contains("</script>") || ssJSCode.Contains("<script"))
				resources.Add(ReportLabels.ScriptTagsInServerSideJS.ToString());

			if (resources.Count == 0)
				return null;
			return resources.ToArray();
		}

	}
}
