/*
 * Serves GET for work-order listings: all, deleted, and those of a given team, either live or
 * deleted. A fileformat=csv query switches the response from the usual ExtendedResRep to a CSV
 * download written straight to the HTTP response. Both paths share GetResource, which also rejects
 * team URIs whose TeamID does not name a live team. The CSV path passes such errors through
 * unchanged. Otherwise it flattens the listing's entities into a DataTable, which CsvWriter
 * renders as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Net;

using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.Core.Json;
using Renridor.ServiceDesk.Automation.Tagging;
using System.Data;
using System.IO;
using Renridor.ServiceDesk.Infrastructure.Csv;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(
        typeof(WorkOrdersResourceURI),
        typeof(WorkOrdersDeletedResourceURI),
        typeof(WorkOrdersTeamTeamIDResourceURI),
        typeof(WorkOrdersTeamTeamIDDeletedResourceURI)
        )]
    [Component]
    public class WorkOrdersResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public Object GetHandler()
        {
            // CSV is checked first. Any other fileformat value, or none, falls back to the
            // ExtendedResRep representation.
            if (IsFormat("CSV")) return GetCsvFileResource();
            return GetResource();
        }

        public override object GetEmptyResource()
        {
            return new WorkOrdersResource();
        }

        private object GetResource()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            WorkOrdersResource workOrdersResource;

            if (requestedResource.IsResourceType(typeof(WorkOrdersResourceURI)))
            {
                workOrdersResource = new WorkOrdersResource(requestedResource.GetResource<WorkOrdersResourceURI>());
            }
            else if (requestedResource.IsResourceType(typeof(WorkOrdersDeletedResourceURI)))
            {
                workOrdersResource = new WorkOrdersResource(requestedResource.GetResource<WorkOrdersDeletedResourceURI>());
            }
            else if (requestedResource.IsResourceType(typeof(WorkOrdersTeamTeamIDResourceURI)))
            {
                BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                // The team must exist, must not be deleted and must have BusinessUnitType Team. A
                // business unit of another type with that ID counts as not found.
                BusinessUnit team = businessUnitRepository.GetByID(requestedResource.GetResource<WorkOrdersTeamTeamIDResourceURI>().GetLongUriVariableValue("TeamID"));

                if (team == null || team.Deleted || team.BusinessUnitType != BusinessUnitType.Team)
                {
                    return new ExtendedResRep(new WorkOrdersResource()) { Errors = new[] { ResourceNotFoundLabels.TeamNotFoundOrDeleted.ToString() } };
                }

                workOrdersResource = new WorkOrdersResource(requestedResource.GetResource<WorkOrdersTeamTeamIDResourceURI>());
            }
            else if (requestedResource.IsResourceType(typeof(WorkOrdersTeamTeamIDDeletedResourceURI)))
            {
                BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                // The deleted-work-orders variant still requires a live team, checked in the same
                // way as above.
                BusinessUnit team = businessUnitRepository.GetByID(requestedResource.GetResource<WorkOrdersTeamTeamIDDeletedResourceURI>().GetLongUriVariableValue("TeamID"));

                if (team == null || team.Deleted || team.BusinessUnitType != BusinessUnitType.Team)
                {
                    return new ExtendedResRep(new WorkOrdersResource()) { Errors = new[] { ResourceNotFoundLabels.TeamNotFoundOrDeleted.ToString() } };
                }

                workOrdersResource = new WorkOrdersResource(requestedResource.GetResource<WorkOrdersTeamTeamIDDeletedResourceURI>());
            }
            else
            {
                throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
            }

            // This line is reached only after one of the four branches assigned
            // workOrdersResource; errors and unknown types have already returned or thrown.
            return new ExtendedResRep(workOrdersResource);
        }

        private bool IsFormat(string format)
        {
            string val = HttpContext.Current.Request.QueryString.Get("fileformat");
            // The query value is upper-cased before the comparison, so csv, Csv and CSV all match
            // IsFormat("CSV"). Callers must therefore pass the format in upper case.
            return val != null && format == val.ToUpperInvariant();
        }

        private object GetCsvFileResource()
        {
            // GetResource returns an ExtendedResRep on every path that does not throw, so the cast
            // holds. A team-not-found result carries one error and is returned for normal
            // serialization instead of a file.
            ExtendedResRep ext = GetResource() as ExtendedResRep;
            if (ext.Errors.Length > 0)
            {
                return ext;
            }
            string csv = Export((ext.Resource as WorkOrdersResource).GetEntities());
            if (csv != null)
            {
                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.ContentType = "application/csv";
                HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"workorders.csv\"");
                // The content length is the byte count in the response's own encoding, so a
                // non-ASCII character can count as more than one byte; for example, é is two bytes
                // in UTF-8.
                HttpContext.Current.Response.AddHeader("content-length", HttpContext.Current.Response.ContentEncoding.GetByteCount(csv).ToString());
                HttpContext.Current.Response.Write(csv);
                // CompleteRequest ends ASP.NET pipeline processing once the CSV is written. The
                // method then returns null because the body is already in the response.
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            else // No permission:
            {
                SetStatusCode(HttpStatusCode.Forbidden);
            }
            return null;
        }

        /// <summary>
        /// Builds a DataTable whose column order, as added here, sets the CSV header order: Title,
        /// Contact, User, Status, Priority, Description, Team, Account, ModifiedOn, CreatedOn.
        /// </summary>
        private string Export(IEnumerable entities)
        {
            DataTable dataTable = new DataTable();
            DataColumn dataColumn = null;
            dataColumn = new DataColumn();
            dataColumn.DataType = typeof(String);
            dataColumn.ColumnName = "Title";
            dataTable.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = typeof(String);
            dataColumn.ColumnName = "Contact";
            dataTable.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = typeof(String);
            dataColumn.ColumnName = "User";
            dataTable.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = typeof(String);
            dataColumn.ColumnName = "Status";
            dataTable.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            // Priority is the only numeric column. The enum is cast to long below to match this
            // Int64 type.
            dataColumn.DataType = typeof(Int64);
            dataColumn.ColumnName = "Priority";
            dataTable.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = typeof(String);
            dataColumn.ColumnName = "Description";
            dataTable.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = typeof(String);
            dataColumn.ColumnName = "Team";
            dataTable.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = typeof(String);
            dataColumn.ColumnName = "Account";
            dataTable.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = typeof(DateTime);
            dataColumn.ColumnName = "ModifiedOn";
            dataTable.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = typeof(DateTime);
            dataColumn.ColumnName = "CreatedOn";
            dataTable.Columns.Add(dataColumn);
            TaggingService taggingService = IoC.Container.Resolve<TaggingService>();
            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();

            DataRow dataRow = null;
            foreach (WorkOrder workOrder in entities)
            {
                dataRow = dataTable.NewRow();
                dataRow["Title"] = workOrder.Data.Title;
                // A related entity that is null leaves its cell unset, so that cell stays DBNull
                // in the row.
                if (workOrder.Data.Contact != null)
                {
                    dataRow["Contact"] = workOrder.Data.Contact.Name;
                }
                if (workOrder.Data.User != null)
                {
                    dataRow["User"] = workOrder.Data.User.Name;
                }
                if (workOrder.Data.Status != null)
                {
                    dataRow["Status"] = workOrder.Data.Status.Name;
                }
                Priority wop = workOrder.Data.Priority;
                // A work order whose priority enum has the value 2 writes 2 here: the underlying
                // number, not the enum name.
                dataRow["Priority"] = (long)workOrder.Data.Priority;
                if (workOrder.Data.Account != null)
                {
                    dataRow["Account"] = workOrder.Data.Account.Name;
                }
                if (workOrder.Data.Team != null)
                {
                    dataRow["Team"] = workOrder.Data.Team.Name;
                }
                dataRow["ModifiedOn"] = workOrder.ModifiedOn;
                dataRow["CreatedOn"] = workOrder.CreatedOn;
                dataRow["Description"] = workOrder.Data.Description;
                // Rows keep the order in which the entities enumerate.
                dataTable.Rows.Add(dataRow);
            }
            using (var sw = new StreamWriter(new MemoryStream()))
            {
                CsvWriter.WriteToStream(sw, dataTable, true /* include headers */, true /* set autonumeric format */);
                // Flush pushes the buffered text into the MemoryStream before rewinding; without
                // it, ReadToEnd could miss the tail of the CSV.
                sw.Flush();
                // Rewinding to position 0 makes ReadToEnd return everything written rather than an
                // empty string.
                sw.BaseStream.Position = 0;
                return new StreamReader(sw.BaseStream).ReadToEnd();
            }
        }
    }
}
