using System;
using System.Web;
using Renridor.ServiceDesk.HelpDesk.Reports;
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using renridor.ssjs;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(ReportReportNameResourceURI))]
    public class ReportResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new ReportResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            if (requestedResource.IsResourceType(typeof (ReportReportNameResourceURI)))
            {
                var report = requestedResource.GetResource<ReportReportNameResourceURI>();
                // The name is URL-encoded before it is used in the path and the links. For
                // example, "a b" looks up "a+b.json", and "/" or "\" become %2f and %5c, so the
                // name cannot add path segments.
                string urlDecodedReportName = HttpUtility.UrlEncode(report.GetUriVariableValue("ReportName"));
                Logger.Info(this, "Loading report [{0}]", urlDecodedReportName);

                IGatherInstanceInfo dataGatherer = IoC.Container.Resolve<IGatherInstanceInfo>();
                string jsonFilePath = dataGatherer.DataFolder + @"report\" + urlDecodedReportName + ".json";
                string content = ReportHandlerHelper.GetDocumentFromStorage(jsonFilePath);
                ReportResource reportResource = new ReportResource();

                reportResource.Data.Value = content;
                // The request's query string is copied into both links. An empty string means no
                // "?" is added.
                string variablesForGetReQuest = report.GetQueryValueVariables().ToString();
                if (variablesForGetReQuest != string.Empty)
                {
                    variablesForGetReQuest = "?" + variablesForGetReQuest;
                }
                reportResource.URI.Value = UrlHelper.GetUrl("api/report/" + urlDecodedReportName + variablesForGetReQuest);
                reportResource.URL.Value = UrlHelper.GetUrl("report/" + urlDecodedReportName + variablesForGetReQuest);

                reportResource.SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels));

                // A null result means a script step gave no string. The stored report is then
                // returned without JsonResult.
                ReportResource reportResultResource = GetReportResult(reportResource);
                if (reportResultResource != null)
                {
                    return new ExtendedResRep(reportResultResource);
                }
                else
                {
                    return new ExtendedResRep(reportResource);
                }
            }
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }

        /// <summary>
        /// Runs three scripts in PoJson. The first checks that Data is an object literal that can
        /// be stringified. The second runs ServerSideJavaScriptCode with reportResRep2 in scope and
        /// stores its value in JsonResult. The third combines both results. The method returns null
        /// when any step yields a non-string.
        /// </summary>
        public ReportResource GetReportResult(ReportResource reportResource)
        {
            // The token is set before the resource is serialized below, so the server-side script
            // can read it from reportResRep2.
            reportResource.CreateToken();

            string header = @"
                function f1() 
                {   
                    try {
                        var poJson = new PoJson();                                     
                        reportResRepData.JsonResult = '';                            
                        var jsonText =  poJson.Stringify(reportResRepData);                    
                        return  jsonText;                    
                    }
                    catch(exception) 
                    {
                         throw exception; // Rethrow the error for next error handler.
                    }   
                }
                f1();
                ";

            PoJson poJson = new PoJson();
            try
            {
                // Data.Value is spliced in as JavaScript source, so it must be a valid expression,
                // such as an object literal.
                var result = poJson.Evaluate("var reportResRepData = " + reportResource.Data.Value + ";" + header);
                if (result is string)
                {
                    string newHeader =
                        @"
                    function f1() 
                    {   
                        try {
                            var poJson = new PoJson();                                                                 

                            var jsonObject  = poJson.Evaluate('var reportResRep=' + poJson.Stringify(reportResRep2) + ';' + 'var dummy429B039CDAA5490883DF938559D56C04 = """";' +  reportResRepData.ServerSideJavaScriptCode); 
                                    //THIS IS A CODE WHICH PRODUCE ERROR --> var jsonObject = poJson.Evaluate('(' + resRep.ServerSideJavaScriptCode + ')');
                            reportResRepData.JsonResult = jsonObject ;   //{'a':1};//'yyyyyyyyyyyyyyyy';//jsonObject ;
                            //reportResRepData.JsonResult = {'a':1};
                            
                            //delete SSJS because we do not want user who see /report/{ID} on GET HTTP method that see soruce code of SSJS 
                            reportResRepData.ServerSideJavaScriptCode = '';                            
                            
                            var jsonText =  poJson.Stringify(reportResRepData);     
                            return  jsonText;
                        }
                        catch(exception) 
                        {
                             throw exception; // Rethrow the error for next error handler.
                        }   
                    }
                    f1();
                    ";

                    string reportResourceAsString = JsonConvert.SerializeObject(reportResource);
                    // reportResRep2 is the whole serialized resource, including the token, with
                    // Data as a string.
                    var resultJSonObject = poJson.Evaluate("var reportResRep2 = " + reportResourceAsString + ";var reportResRepData = " + reportResource.Data.Value.ToString() + ";" + newHeader);
                    if (resultJSonObject is string)
                    {
                        string testCompareJSon = @"
                        function f1() 
                        {   
                            try {
                                var reportResRepData = new Object();
                                reportResRepData.ServerSideJavaScriptCode =  data1.ServerSideJavaScriptCode;
                                reportResRepData.ClientSideJavaScriptCode =  data1.ClientSideJavaScriptCode;
                                reportResRepData.JsonResult  =  data2.JsonResult ;                                
                                var poJson = new PoJson();                                                                                                     
                                var jsonText =  poJson.Stringify(reportResRepData);                    
                                return  jsonText;                    
                            }
                            catch(exception) 
                            {
                                 throw exception; // Rethrow the error for next error handler.
                            }   
                        }
                        f1();
                        ";
                        // Only whether this result is a string is used. The data kept is the
                        // second script's output.
                        var resultTest = poJson.Evaluate("var data1= " + result.ToString() + ";var data2= " + resultJSonObject.ToString() + ";" + testCompareJSon);
                        if (resultTest is string)
                        {
                            // The comparison ignores case, so output that differs from the stored
                            // text only by case leaves Data unchanged.
                            if (String.Compare(reportResource.Data.Value, resultJSonObject.ToString(), true) != 0)
                            {
                                reportResource.Data.Value = resultJSonObject.ToString();
                            }
                            // The token is cleared before the resource is returned.
                            reportResource.SetTokenToNull();
                            return reportResource;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }

            return null;
        }

        [ResourcePutHandler]
        public object PutHandler(ReportResource data)
        {
            // A PUT through this handler saves with HistoryToSave false, so no history entry is
            // asked for.
            return PutHandlerHelper(data, false);
        }

        private object PutHandlerHelper(ReportResource data, bool historyToSave)
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
            ReportRepository myReportRepository = IoC.Container.Resolve<ReportRepository>();
            if (requestedResource.IsResourceType(typeof(ReportReportNameResourceURI)))
            {
                string reportName = requestedResource.GetResource<ReportReportNameResourceURI>().GetUriVariableValue("ReportName");
                IUnitOfWork uow = IoC.Container.Resolve<IUnitOfWork>();
                using (ITransaction transaction = uow.BeginTransaction())
                {
                    // Returning early leaves the transaction by dispose without Commit.
                    Report myReport = myReportRepository.FindByReportName(reportName);
                    if (myReport == null)
                    {
                        return new ExtendedResRep() { Errors = new[] { new ValidationStringifier(String.Format("Cannot find specified Report: {0}, ", reportName)).Message } };
                    }

                    myReport.HistoryToSave = historyToSave;

                    // The body is copied onto the entity first, so validation runs on the merged
                    // report.
                    data.CopyTo(myReport);
                    var validationResult = myReport.ValidateForCheckin();
                    if (!validationResult.IsValid)
                    {
                        return new ExtendedResRep() { Errors = new[] { new ValidationStringifier(validationResult).Message } };
                    }
                    // The report is added only after validation passes, and only then is the
                    // transaction committed.
                    dataRepository.Add(myReport);
                    transaction.Commit();
                }
            }
            return null;
        }
    }
}
