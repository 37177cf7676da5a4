/*
 * Runs one HTTP request against a resource handler subclass and records the outcome in
 * ResourceHandlerResultData, which callers read after the call. InvokeHandlerMethod first stores
 * the verb's default success status. FindHandlingMethod then picks a public method marked with
 * that verb's attribute, and DoInvokeHandler calls it with the request body, either raw or
 * deserialized from JSON. The returned value is mapped to a status code, an entity and a JSON
 * string. Any exception becomes a 500, with the error text spliced into the JSON of the subclass's
 * empty resource. The protected Default* helpers wrap save and delete in a unit-of-work
 * transaction and return values that this mapping understands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.Core.Json;
using Renridor.ServiceDesk.Infrastructure.Net;
using System.Reflection;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Core;
using System.Net;
using System.Text;
using Lucene.Net.QueryParsers.Classic;
using Renridor.ServiceDesk.Infrastructure;
using System.Net.Mail;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    /// <summary>
    /// Subclasses supply GetEmptyResource and public handler methods carrying the verb attributes,
    /// while the base does dispatch and result shaping. InvokeHandlerMethod does not clear the
    /// result fields at its start, so a later call on the same instance only overwrites the parts
    /// it sets.
    /// </summary>
    public abstract class ResourceHandlerBase
    {      
        /// <summary>
        /// Returns the empty resource representation used when request processing fails.
        /// </summary>
        public abstract object GetEmptyResource();

        /// <summary>
        /// Holds data from processing of the resource. Access it after calling InvokeHandlingMethod.
        /// </summary>
        public ResourceHandlerResult ResourceHandlerResultData = new ResourceHandlerResult();

        /// <summary>
        /// Holds requested resource represented by this resource handler instance.
        /// </summary>
        private readonly RequestedResource _requestedResource = IoC.Container.Resolve<RequestedResource>(); 

        /// <summary>
        /// The value is resolved from the IoC container in a field initializer, so each handler
        /// instance gets it when constructed, before any subclass constructor body runs.
        /// </summary>
        public virtual RequestedResource RequestedResource
        {
            get
            {
                return _requestedResource;
            }
        }

        /// <summary>
        /// Gets http status code set at last invokation of a handler method.
        /// </summary>
        public virtual HttpStatusCode HttpStatusCode
        {
            get
            {
                // Reads straight from the result object, so it reflects whatever
                // InvokeHandlerMethod or SetStatusCode wrote last.
                return ResourceHandlerResultData.HttpStatusCode;
            }
        }

        /// <summary>
        /// This method is the starting point for request processing. It involves reflection to find an appropriate processing method.
        /// </summary>
        public virtual void InvokeHandlerMethod(HttpMethod httpMethod, string httpRequestData, bool apiRequest)
        {
            Logger.Debug(this, "HTTP InvokeHandlerMethod. HANDLER: " + ToString());

            try
            {
                // This is set before the handler runs, so a handler can override it through
                // SetStatusCode, and a null result from a non-JSON handler keeps the success code,
                // e.g. 201 for POST. An unsupported verb throws here and ends as a 500 in the
                // catch below.
                ResourceHandlerResultData.HttpStatusCode = GetDefaultStatusCodeForMethod(httpMethod);

                MethodInfo handlingMethod = FindHandlingMethod(httpMethod);

                object returnValue = DoInvokeHandler(httpMethod, httpRequestData, handlingMethod);

                // A JSON handler must return a string, which is stored as is, without the Errors
                // and Messages splice. Any other return type throws on the cast and ends as a 500.
                if (handlingMethod.IsDefined(typeof(ResourceJsonHandlerAttribute), true))
                {
                    Logger.Info(this, "HTTP ResourceJsonHandlerAttribute");

                    if (returnValue != null)
                    {
                        ResourceHandlerResultData.JsonResourceRepresentation = (string)returnValue;
                    }
                    else
                    {
                        // A null from a JSON handler gives 409 for POST and PUT and 404 for GET,
                        // while DELETE keeps its default 200. JsonResourceRepresentation is left
                        // unchanged.
                        if (httpMethod == HttpMethod.POST)
                        {
                            ResourceHandlerResultData.HttpStatusCode = HttpStatusCode.Conflict;
                        }

                        if (httpMethod == HttpMethod.GET)
                        {
                            ResourceHandlerResultData.HttpStatusCode = HttpStatusCode.NotFound;
                        }

                        if (httpMethod == HttpMethod.PUT)
                        {
                            ResourceHandlerResultData.HttpStatusCode = HttpStatusCode.Conflict;
                        }
                    }
                }
                else if(returnValue != null)
                {
                    //Convert returnValue to stubbed return value. 
                    if (typeof(ExtendedResRep) == returnValue.GetType())
                    {
                        // The type test above compares exact types, so an instance of a subclass
                        // of ExtendedResRep takes the plain serialization branch instead.
                        ExtendedResRep resRep = returnValue as ExtendedResRep;

                        // With no resource, the body carries only errors and messages: GET yields
                        // 404 and every other verb 400. For example, a validation failure returned
                        // by DefaultSaveOrUpdateHandler during a POST gives 400.
                        if (resRep.Resource == null)
                        {
                            if (httpMethod == HttpMethod.GET)
                            {
                                //If we don't find the requested resource, we set the null value.
                                //We still keep Messages and Errors
                                ResourceHandlerResultData.HttpStatusCode = HttpStatusCode.NotFound;
                            }
                            else
                            {
                                ResourceHandlerResultData.HttpStatusCode = HttpStatusCode.BadRequest;
                            }

                            ResourceHandlerResultData.JsonResourceRepresentation = JsonConvert.SerializeObject(new ErrorsAndMessages(resRep.Errors, resRep.Messages));
                        }
                        else
                        {
                            // A resource with errors on GET becomes 404, unless the handler
                            // already set 400 through SetStatusCode. For API requests the resource
                            // is dropped from the response, but the errors stay.
                            if (resRep.Errors.Length > 0 && httpMethod == HttpMethod.GET)
                            {
                                if (ResourceHandlerResultData.HttpStatusCode != HttpStatusCode.BadRequest)
                                {
                                    ResourceHandlerResultData.HttpStatusCode = HttpStatusCode.NotFound;
                                }

                                if (apiRequest)
                                {
                                    resRep.Resource = null;
                                }
                            }
                            else if (resRep.Errors.Length > 0)
                            {
                                // Errors on any verb other than GET give 400 here, replacing both
                                // the default code and any code the handler set.
                                ResourceHandlerResultData.HttpStatusCode = HttpStatusCode.BadRequest;

                                if (apiRequest)
                                {
                                    resRep.Resource = null;
                                }
                            }
                            // Reached with or without errors; without errors, the default or
                            // handler-set status stands.
                            ResourceHandlerResultData.EntityResoruceRepresentation = resRep.Resource;
                            ResourceHandlerResultData.JsonResourceRepresentation = resRep.Serialize();
                        }
                    }
                    else
                    {
                        //Default state: JSON serialization only of the value returned by the method
                        ResourceHandlerResultData.JsonResourceRepresentation = JsonConvert.SerializeObject(returnValue);

                        //Add fields for Messages and Errors to the JSON string
                        //Quick & Sloppy implementation for now
                        int i = ResourceHandlerResultData.JsonResourceRepresentation.LastIndexOf("}");
                        // Splices the empty lists just before the last '}' of the serialized
                        // value, so {"Id":1} becomes {"Id":1,"Errors":[], "Messages":[]}. Only a
                        // JSON object is spliced; a bare string, number or array is left as
                        // serialized.
                        if (i != -1 && ResourceHandlerResultData.JsonResourceRepresentation.StartsWith("{", StringComparison.Ordinal))
                        {
                            ResourceHandlerResultData.JsonResourceRepresentation = ResourceHandlerResultData.JsonResourceRepresentation.Insert(i, ",\"Errors\":[], \"Messages\":[]");
                        }
                        // The raw object is kept alongside its JSON text.
                        ResourceHandlerResultData.EntityResoruceRepresentation = returnValue;
                    }
                }
                else
                {
                    //The action initiated by the request was good, but there was nothing to display to the user.
                }
            }
            catch(Exception ex)
            {
                // ASP.NET raises ThreadAbortException for Response.End and Redirect, so returning
                // here skips building an error body for those.
                if (ex is System.Threading.ThreadAbortException)
                    return;

                ResourceHandlerResultData.HttpStatusCode = HttpStatusCode.InternalServerError;

                StringBuilder errorMessage = new StringBuilder();

                errorMessage.Append("Error occured during request.\n");
                errorMessage.Append("Error message: ");
                errorMessage.Append(ex.Message);

                // Walks the InnerException chain, appending each message. MethodInfo.Invoke wraps
                // a handler's exception in TargetInvocationException, so an SmtpException thrown
                // by a handler is the first inner exception, and its single SMTP line replaces the
                // whole text. Because the walk reassigns ex, the final log call records the last
                // exception whose inner was examined, not the outermost one.
                while (ex.InnerException != null)
                {
                    if (ex.InnerException is SmtpException)
                    {
                        errorMessage = new StringBuilder();
                        errorMessage.Append("SMTP Error, unable to send email: " + ex.InnerException.Message);
                        break;
                    }
                    else if (ex.InnerException is ParseException)
                    {
                        // Query syntax errors from the Lucene classic parser likewise replace the
                        // accumulated wrapper messages with one short line.
                        errorMessage = new StringBuilder();
                        errorMessage.Append("Search Query Error: " + ex.InnerException.Message);
                        break;
                    }
                    else
                    {
                        errorMessage.Append("\r\n\r\n\r\n");
                        errorMessage.Append("Inner exception information:\n");
                        errorMessage.Append("Error message: ");
                        errorMessage.Append(ex.InnerException.Message);

                        ex = ex.InnerException;
                    }
                }

                // The subclass's empty resource forms the body on failure, so the response keeps
                // the usual shape with Errors filled in.
                ResourceHandlerResultData.EntityResoruceRepresentation = GetEmptyResource();
                ResourceHandlerResultData.JsonResourceRepresentation = JsonConvert.SerializeObject(ResourceHandlerResultData.EntityResoruceRepresentation);
                
                string jsonError = JsonConvert.SerializeObject(new string[] { errorMessage.ToString() });
                string jsonMessages = JsonConvert.SerializeObject(new string[] { });
                
                // Splices both arrays just before the last '}', e.g. {"Id":0} becomes
                // {"Id":0,"Errors":["Error occured during request..."],"Messages":[]}.
                int i = ResourceHandlerResultData.JsonResourceRepresentation.LastIndexOf("}");
                if(i != -1)
                {
                    ResourceHandlerResultData.JsonResourceRepresentation = ResourceHandlerResultData.JsonResourceRepresentation.Insert(i, ",\"Errors\":" + jsonError + ",\"Messages\":" + jsonMessages);
                }
                else
                {
                    // No '}' means the empty resource did not serialize to an object; for example,
                    // null serializes to the text null. The body is then built from
                    // ErrorsAndMessages alone, and here Messages holds one empty string rather
                    // than being an empty array.
                    string[] errors = new string[1];
                    string[] messages = new string[1];
                    errors[0] = errorMessage.ToString();
                    messages[0] = string.Empty;
                    ResourceHandlerResultData.JsonResourceRepresentation = JsonConvert.SerializeObject(new ErrorsAndMessages(errors, messages));
                }

                
                // Logged after the response is built, with the verb and the raw request body.
                Logger.Error(this, ex, "Exception while invoking handler method: [{0}], with request data: [{1}]", httpMethod, httpRequestData);
            }
        }

        /// <summary>
        /// Returns the default status code for a successful request with the given HTTP method.
        /// </summary>
        protected virtual HttpStatusCode GetDefaultStatusCodeForMethod(HttpMethod httpMethod)
        {
            // Success defaults: only POST differs, with 201 Created. Any other enum value throws
            // ArgumentException, which InvokeHandlerMethod turns into a 500.
            switch (httpMethod)
            {
                case HttpMethod.GET:
                    return HttpStatusCode.OK;
                case HttpMethod.POST:
                    return HttpStatusCode.Created;
                case HttpMethod.PUT:
                    return HttpStatusCode.OK;
                case HttpMethod.DELETE:
                    return HttpStatusCode.OK;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Writes the specified status code to the status code field in this instance of <see cref="ResourceHandlerResult"/> class.
        /// </summary>
        protected virtual void SetStatusCode(HttpStatusCode statusCode)
        {
            // Handlers call this mid-request, but InvokeHandlerMethod may replace the value
            // afterwards. For example, a 400 set here survives a GET whose ExtendedResRep has
            // errors, but not a null result from a JSON handler.
            ResourceHandlerResultData.HttpStatusCode = statusCode;
        }

        /// <summary>
        /// Finds a method to handle the HTTP request. Searches for methods having attribute corresponding to the <see cref="HttpMethod"/> parameter.
        /// </summary>
        /// <exception cref="NoMatchingResourceHandlingMethodFound">Raises an exception if no matching method is found</exception>
        protected virtual MethodInfo FindHandlingMethod(HttpMethod httpMethod)
        {
            Type attributeType;

            // Maps the verb to its marker attribute. The inherit flag passed to IsDefined lets an
            // attribute on an overridden base method count.
            switch (httpMethod)
            {
                case HttpMethod.GET:
                    attributeType = typeof(ResourceGetHandlerAttribute);
                    break;
                case HttpMethod.POST:
                    attributeType = typeof(ResourcePostHandlerAttribute);
                    break;
                case HttpMethod.PUT:
                    attributeType = typeof(ResourcePutHandlerAttribute);
                    break;
                case HttpMethod.DELETE:
                    attributeType = typeof(ResourceDeleteHandlerAttribute);
                    break;
                default:
                    throw new ArgumentException();
            }

            // GetMethods returns only public methods, inherited ones included, in no guaranteed
            // order. A handler must therefore be public, and when several methods carry the same
            // attribute, the first one reflection yields is picked.
            MethodInfo[] methods = GetType().GetMethods();
            foreach (MethodInfo method in methods)
            {
                if (method.IsDefined(attributeType, true))
                {
                    // This reads HttpContext.Current, so it needs a live request. When the request
                    // carries uploaded files, only a parameterless handler qualifies, because
                    // DoInvokeHandler then calls it without arguments. Without files, the first
                    // marked method is taken whatever its parameters.
                    if (HttpContext.Current.Request.Files.Count > 0)
                    {
                        if (method.GetParameters().Length == 0)
                        {
                            return method;
                        }
                    }
                    else
                    {
                        return method;
                    }
                }
            }

            // Thrown inside InvokeHandlerMethod's try, so a missing handler reaches the client as
            // a 500.
            throw new NoMatchingResourceHandlingMethodFound(this);
        }

        /// <summary>
        /// DataController for Ordinary Saving/Updating Method
        /// </summary>
        /// <param name="editedEntity"></param>
        protected object DefaultSaveOrUpdateHandler(EntityBase editedEntity)
        {
            IUnitOfWork uow = IoC.Container.Resolve<IUnitOfWork>();
            using (ITransaction _t = uow.BeginTransaction())
            {
                // Validation runs inside the transaction. On failure, an ExtendedResRep with only
                // Errors set is returned before Commit, which InvokeHandlerMethod maps to 400 (404
                // on GET) with an errors-only body.
                ValidationResult validationResult = editedEntity.ValidateForCheckin();
                if (!validationResult.IsValid)
                {
                    return new ExtendedResRep() { Errors = new string[] { new ValidationStringifier(validationResult).Message } };
                }

                IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();

                // Add is called for both new and edited entities.
                dataRepository.Add(editedEntity);

                _t.Commit();
            }

            // When returned from a non-JSON handler, null keeps the default status, e.g. 201 for
            // POST or 200 for PUT, and sets no body.
            return null;
        }

        protected object DefaultDeleteHandler<T>(long id)
        {
            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
            IUnitOfWork uow = IoC.Container.Resolve<IUnitOfWork>();
            using (ITransaction _t = uow.BeginTransaction())
            {
                // Loads the entity by type and id, then deletes it inside the transaction. The
                // null return keeps DELETE's default 200 when the calling handler is not a JSON
                // handler.
                IEntity entity = dataRepository.GetByID(typeof(T), id);

                dataRepository.Delete(entity);
                
                _t.Commit();

            }
            return null;
            
        }

        protected object DefaultDeleteHandler<T>(long[] ids)
        {
            Logger.Debug(this, "Trying to delete(DELETE) typeof(T) = [{0}] , IDs = [{1}]", typeof(T).ToString(), ids);

            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
            IUnitOfWork uow = IoC.Container.Resolve<IUnitOfWork>();

            using (ITransaction _t = uow.BeginTransaction())
            {
                // All ids share one transaction, and Commit is reached only after every delete
                // succeeds. An exception leaves the loop before Commit and propagates to
                // InvokeHandlerMethod, which reports a 500.
                foreach (long id in ids)
                {
                    IEntity entity = dataRepository.GetByID(typeof(T), id);
                    dataRepository.Delete(entity);
                }
                _t.Commit();
            }

            Logger.Debug(this, "Successfully finished delete(DELETE) typeof(T) = [{0}] , IDs = [{1}]", typeof(T).ToString(), ids);
            return null;
        }

        /// <summary>
        /// Use this method instead of calling to MethodInfo.Invoke method directly.
        /// It handles TargetInvocationException exceptions which are a cross-context interactions that throw the exceptions generated during the cross-context call.
        /// </summary>
        private object DoInvokeHandler(HttpMethod httpMethod, string httpRequestData, MethodInfo handlingMethod)
        {
            Logger.Debug(this, "HTTP DoInvokeHandler. METHOD: " + handlingMethod.Name);

            // Arguments are passed only when the method takes parameters and no files were
            // uploaded. Otherwise it is invoked with none, which fits because FindHandlingMethod
            // returns only parameterless methods when files exist.
            if (handlingMethod.GetParameters().Length > 0 && HttpContext.Current.Request.Files.Count == 0)
            {
                Logger.Debug(this, "handlingMethod.GetParameters().Length > 0 && HttpContext.Current.Request.Files.Count == 0   METHOD: " + handlingMethod.Name);

                if (handlingMethod.IsDefined(typeof(ResourceJsonHandlerAttribute), true))
                {  
                    Logger.Debug(this, "handlingMethod.IsDefined(typeof(ResourceJsonHandlerAttribute), true)   METHOD: " + handlingMethod.Name);

                    try     
                    {   //Method requires only one input parameter and it is in JSON representation            
                        // A JSON handler receives the raw request body string, unparsed, as its
                        // single argument.
                        object[] handlingMethodParameters = new object[] { httpRequestData };
                        return handlingMethod.Invoke(this, handlingMethodParameters);     
                    }
                    catch(Exception ex)
                    {
                        // Exceptions from Invoke arrive as TargetInvocationException wrappers.
                        // They are rethrown after the status is marked 500, so the outer catch
                        // builds the error body from the inner chain.
                        SetStatusCode(HttpStatusCode.InternalServerError);
                        throw ex;
                    }      
                }
                else
                {
                    try
                    {
                        // Only the first parameter is filled, from the body deserialized to that
                        // parameter's declared type. For example, the body {"Id":5} becomes an
                        // instance of that type with Id 5. A method with more parameters makes
                        // Invoke throw on the argument count.
                        Logger.Debug(this, "DESERIALIZE JSON");
                        //Convert the deserialized JSON string into .NET object specified by the type of the method parameter
                        object[] handlingMethodParameters = new object[] { JsonConvert.DeserializeObject(httpRequestData, handlingMethod.GetParameters()[0].ParameterType) };
                        Logger.Debug(this, "JSON DESERIALIZED, INVOKE");
                        return handlingMethod.Invoke(this, handlingMethodParameters);
                    }
                    catch (Exception ex)
                    {
                        SetStatusCode(HttpStatusCode.InternalServerError);
                        throw ex;
                    }
                }
            }
            else
            {
                Logger.Debug(this, "HTTP INVOKE. METHOD: " + handlingMethod.Name);
                // Reached for parameterless handlers and for every upload request; the arguments
                // are null.
                return handlingMethod.Invoke(this, null);
            }
        }
    }
}
