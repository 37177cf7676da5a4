/*
 * Builds the work order list representation for four URI kinds: all, deleted, by team and deleted
 * by team. Each constructor fetches work orders from the repository using the URI's query values
 * and narrows them with FilterCategories. It then wraps every remaining order as a
 * WorkOrderResource addressed under a URI of the same kind, and loads the predefined views
 * available for the request. FilterCategories also keeps the filtered list in _entities, which
 * GetEntities returns.
 */
using Renridor.ServiceDesk.Automation;
using Renridor.ServiceDesk.Chat;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
  public class WorkOrdersResource : ResourceRepresentation<WorkOrdersResource>
  {
    /// <summary>
    /// Holds the list last returned by FilterCategories; it stays null when the parameterless
    /// constructor is used.
    /// </summary>
    private IEnumerable _entities;
    public readonly Property<WorkOrderResource[]> Items = new Property<WorkOrderResource[]>();

    public readonly Property<FilterResourceFragment[]> Views = new Property<FilterResourceFragment[]>();

    public WorkOrdersResource()
    {
    }

    public WorkOrdersResource(WorkOrdersResourceURI resourceURI) : base(resourceURI)
    {
      var items = new List<WorkOrderResource>();
      var workOrderRepository = IoC.Container.Resolve<WorkOrderRepository>();
      var workOrders = FilterCategories(resourceURI, workOrderRepository.FindByFilterSortedByModifiedOn(resourceURI.GetQueryValueVariables()).GetItems());

      foreach (var item in workOrders)
      {
        items.Add(new WorkOrderResource(new WorkOrderByIdResourceURI(item.ID)));
      }

      Items.Value = items.ToArray();

      LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
    }

    public WorkOrdersResource(WorkOrdersDeletedResourceURI resourceURI) : base(resourceURI)
    {
      var items = new List<WorkOrderResource>();
      var workOrderRepository = IoC.Container.Resolve<WorkOrderRepository>();
      var workOrders = FilterCategories(resourceURI, workOrderRepository.GetDeletedWorkOrders(resourceURI.GetQueryValueVariables()));

      foreach (var item in workOrders)
      {
        items.Add(new WorkOrderResource(new WorkOrderByIdDeletedResourceURI(item.ID)));
      }

      Items.Value = items.ToArray();

      LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
    }

    public WorkOrdersResource(WorkOrdersTeamTeamIDResourceURI resourceURI) : base(resourceURI)
    {
      var items = new List<WorkOrderResource>();
      var workOrderRepository = IoC.Container.Resolve<WorkOrderRepository>();
      // TeamID is read as an array of values, and each resulting item is addressed under its own
      // team's ID from item.Data.Team.
      var workOrders = FilterCategories(resourceURI, workOrderRepository.FindWorkOrdersByTeams(resourceURI.GetUriVariableValueArray("TeamID"),
        resourceURI.GetQueryValueVariables()));

      foreach (var item in workOrders)
      {
        items.Add(new WorkOrderResource(new WorkOrderIDTeamTeamIDResourceURI(item.ID, item.Data.Team.ID)));
      }

      Items.Value = items.ToArray();

      LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
    }

    public WorkOrdersResource(WorkOrdersTeamTeamIDDeletedResourceURI resourceURI) : base(resourceURI)
    {
      var items = new List<WorkOrderResource>();
      var workOrderRepository = IoC.Container.Resolve<WorkOrderRepository>();
      var workOrders = FilterCategories(resourceURI, workOrderRepository.FindDeletedWorkOrdersByTeams(resourceURI.GetUriVariableValueArray("TeamID"),
        resourceURI.GetQueryValueVariables()));

      foreach (var item in workOrders)
      {
        items.Add(new WorkOrderResource(new WorkOrderIDTeamTeamIDDeletedResourceURI(item.ID, item.Data.Team.ID)));
      }

      Items.Value = items.ToArray();

      LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
    }

    public IEnumerable GetEntities()
    {
      return this._entities;
    }

    /// <summary>
    /// The query keys "category" and "maxresults" drive the filter. Without a category, every
    /// result is kept in its original order and maxresults is ignored.
    /// </summary>
    public List<WorkOrder> FilterCategories(ResourceUriBase resourceURI, IEnumerable results)
    {
      var categories = new List<long>();
      int maxResults = 0;
      var myFilteredResults = new List<WorkOrder>();

      var queryVariables = resourceURI.GetQueryValueVariables();

      var cat = queryVariables.Get("category");
      // This is assigned before filtering and the list is filled in place, so _entities ends up
      // with the same contents that are returned.
      this._entities = myFilteredResults;
      
      if (string.IsNullOrEmpty(cat))
      {
        foreach (WorkOrder wo in results)
        {
          myFilteredResults.Add(wo);
        }
        return myFilteredResults;
      }
      

      // IDs are separated by semicolons and blank entries are skipped, so "3;;7" yields [3, 7],
      // and a non-numeric entry makes long.Parse throw. A value made only of separators yields no
      // IDs, and then every work order passes.
      var teamIDs = cat.Split(';');
      foreach (string teamId in teamIDs)
      {
        if ((teamId == null) || (string.Empty == teamId.Trim()))
          continue;
        categories.Add(long.Parse(teamId));
      }
      
      string stringMaxResults = queryVariables.Get("maxresults");
      if (!string.IsNullOrEmpty(stringMaxResults))
      {
        maxResults = int.Parse(stringMaxResults);
      }

      foreach (WorkOrder wo in results)
      {
        // Counts matching (work-order category, requested ID) pairs, and the order is kept when
        // the count equals the number of requested IDs. For the request "3;7", categories {3, 7,
        // 9} give 2 and pass, while {3} gives 1 and fails. A repeated request "3;3" with {3} gives
        // 2 and passes.
        int foundCatsCounter = 0;

        foreach (Category cats in wo.Data.Categories)
          foreach (long catID in categories)
          {
            int tempID = (int) catID;
            if (tempID == cats.ID)
            {
              foundCatsCounter++;
            }
          }

        //if all cats are covered, add to the return list
        if (foundCatsCounter == categories.Count)
        {
          myFilteredResults.Add(wo);
        }

        //if we've reached the max, break
        if (maxResults > 0 && maxResults <= myFilteredResults.Count)
          break;
      }
      return myFilteredResults;
    }

    /// <summary>
    /// Fills Views with the authenticated user's own or public predefined views for this template
    /// and URI. Each is loaded by ID as a full FilterResource, so the Public flag is included.
    /// </summary>
    private void LoadViews(string uriTemplate, string requestedUri)
    {
      var identityContext = IoC.Container.Resolve<IdentityContext>();
      var viewRepository = IoC.Container.Resolve<PredefinedViewRepository>();
      var views = new List<FilterResourceFragment>();

      foreach (var item in viewRepository.GetByUserOrPublic(identityContext.AuthenticatedUser,uriTemplate, requestedUri))
      {
        views.Add(new FilterResource(new ViewByIdResourceURI(item.ID)));
      }

      this.Views.Value = views.ToArray();
    }

  }
}
