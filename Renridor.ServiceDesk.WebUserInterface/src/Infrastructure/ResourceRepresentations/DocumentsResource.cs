/*
 * Represents a list of documents, optionally scoped to one namespace and split into live and
 * deleted variants, together with the predefined views available for the request. Each typed
 * constructor asks DocumentRepository for candidates using the URI's query values and runs them
 * through FilterCategories for the category and maxresults parameters. It stores one
 * DocumentResource per survivor, addressed by its parent namespace ID and its own ID, and
 * LoadViews then fills Views for the authenticated user. The parameterless constructor leaves both
 * properties unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Collections;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class DocumentsResource 
        : ResourceRepresentation<DocumentsResource>
    {
        #region METHODS

        public DocumentsResource()
        { }

        public DocumentsResource(DocumentsNamespaceNameResourceURI resourceURI)
            : base(resourceURI)
        {
            DocumentRepository repository = IoC.Container.Resolve<DocumentRepository>();
            // NamespaceID is parsed from the URI path, and the repository call limits the
            // candidates to that namespace.
            long namespaceID = resourceURI.GetLongUriVariableValue("NamespaceID");
            
            List<DocumentResource> items = new List<DocumentResource>();
            // The live query result is unwrapped with GetItems before filtering, whereas the
            // deleted query below is passed straight through as an enumerable.
            foreach (Document document in FilterCategories(resourceURI, repository.GetDocumentsByFilter(namespaceID, resourceURI.GetQueryValueVariables()).GetItems()))
            {
                // The item URI is built from document.Data.Parent.ID, so each returned document
                // needs its parent namespace loaded.
                items.Add(new DocumentResource(new DocumentNamespaceNameDocumentNameResourceURI(document.Data.Parent.ID, document.ID)));
            }
            Items.Value = items.ToArray();
            LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
        }

        public DocumentsResource(DocumentsNamespaceNameDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            DocumentRepository repository = IoC.Container.Resolve<DocumentRepository>();
            long namespaceID = resourceURI.GetLongUriVariableValue("NamespaceID");

            List<DocumentResource> items = new List<DocumentResource>();
            foreach (Document document in FilterCategories(resourceURI, repository.GetDeletedDocumentsByFilter(namespaceID, resourceURI.GetQueryValueVariables())))
            {
                // Deleted documents get the deleted item URI so each entry resolves to the deleted
                // record.
                items.Add(new DocumentResource(new DocumentNamespaceNameDocumentNameDeletedResourceURI(document.Data.Parent.ID, document.ID)));
            }

            Items.Value = items.ToArray();
            LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
        }

        public DocumentsResource(DocumentsResourceURI resourceURI)
            : base(resourceURI)
        {
            DocumentRepository repository = IoC.Container.Resolve<DocumentRepository>();

            List<DocumentResource> items = new List<DocumentResource>();
            foreach (Document document in FilterCategories(resourceURI, repository.GetDocumentsByFilter(resourceURI.GetQueryValueVariables()).GetItems()))
            {
                items.Add(new DocumentResource(new DocumentNamespaceNameDocumentNameResourceURI(document.Data.Parent.ID, document.ID)));
            }
            Items.Value = items.ToArray();
            LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
        }

        public DocumentsResource(DocumentsDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            DocumentRepository repository = IoC.Container.Resolve<DocumentRepository>();

            List<DocumentResource> items = new List<DocumentResource>();
            foreach (Document document in FilterCategories(resourceURI, repository.GetDeletedDocumentsByFilter(resourceURI.GetQueryValueVariables())))
            {
                items.Add(new DocumentResource(new DocumentNamespaceNameDocumentNameDeletedResourceURI(document.Data.Parent.ID, document.ID)));
            }
            Items.Value = items.ToArray();
            LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
        }

        /// <summary>
        /// Applies the category and maxresults query parameters to the repository results. Without
        /// a category parameter every result is copied through unchanged and maxresults is ignored.
        /// </summary>
        public List<Document> FilterCategories(ResourceUriBase resourceURI, IEnumerable results)
        {
            List<long> categoryIds = new List<long>();
            int maxResult = 0; // 0 = no max

            List<Document> documents = new List<Document>();

            NameValueCollection queryValueParams = resourceURI.GetQueryValueVariables();
            string categoryValue = queryValueParams.Get("category");
            if (!string.IsNullOrEmpty(categoryValue))
            {
                // The category value is a semicolon-separated list of IDs. Blank entries are
                // skipped, long.Parse accepts surrounding spaces, and a non-numeric entry such as
                // the x in "3;x" makes it throw FormatException.
                string[] orderCategoryIds = categoryValue.Split(';');

                foreach (string categoryID in orderCategoryIds)
                {
                    if (categoryID != null && string.Empty != categoryID.Trim())
                    {
                        categoryIds.Add(long.Parse(categoryID));
                    }
                }

                // maxresults is read only inside this branch. A missing, zero or negative value
                // leaves the output unlimited, and a non-numeric value makes int.Parse throw.
                string resultIntValue = queryValueParams.Get("maxresults");
                if (!string.IsNullOrEmpty(resultIntValue))
                {
                    maxResult = int.Parse(resultIntValue);
                }

                // A document is kept when its number of (document category, requested ID) matches
                // equals the count of requested IDs. For category=3;5, a document in categories 3,
                // 5 and 7 scores 2 and is kept, while one in category 3 alone scores 1 and is
                // dropped. A value such as ";" leaves no IDs, so every document scores 0 against a
                // count of 0 and is kept.
                foreach (Document document in results)
                {
                    //loop over each category
                    int categoryMatchCounter = 0;
                    foreach (Category category in document.Data.Categories)
                    {
                        //see if it matches the category passed in
                        foreach (long filterCategoryID in categoryIds)
                        {
                            int requestedCategory = (int)filterCategoryID;
                            if (requestedCategory == category.ID)
                            {
                                //we have a match
                                categoryMatchCounter += 1;
                            }
                        }
                    }

                    //does the match counter match the catagoryIDs counter
                    if (categoryMatchCounter == categoryIds.Count)
                    {
                        documents.Add(document);
                    }
                    // Checked after each candidate, so the loop stops as soon as the kept count
                    // reaches maxResult; with maxresults=2, no candidate after the second kept one
                    // is examined.
                    if (maxResult > 0 && maxResult <= documents.Count)
                    {
                        break;
                    }
                }
            }
            else
            {
                foreach (Document document in results)
                {
                    documents.Add(document);
                }
            }

            return documents;
        }

        /// <summary>
        /// Fills Views with the predefined views that GetByUserOrPublic returns for the
        /// authenticated user, the URI template and the requested URI, each wrapped as a
        /// FilterResource addressed by its view ID. Needs an IdentityContext in the container.
        /// </summary>
        private void LoadViews(string uriTemplate, string requestedUri)
        {
            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
            PredefinedViewRepository repository = IoC.Container.Resolve<PredefinedViewRepository>();

            List<FilterResourceFragment> views = new List<FilterResourceFragment>();
            foreach (PredefinedView view in repository.GetByUserOrPublic(identityContext.AuthenticatedUser, uriTemplate, requestedUri))
            {
                views.Add(new FilterResource(new ViewByIdResourceURI(view.ID)));
            }
            Views.Value = views.ToArray();
        }
        #endregion

        #region PROPERTIES

        /// <summary>
        /// Both arrays stay null when the parameterless constructor is used.
        /// </summary>
        public readonly Property<DocumentResource[]> Items = new Property<DocumentResource[]>();
        public readonly Property<FilterResourceFragment[]> Views = new Property<FilterResourceFragment[]>();

        #endregion
    }
}
