/*
 * Serves resource requests in two ways: ProcessRequest, the IHttpHandler entry point, writes a
 * JSON body and status straight to the response inside a unit of work, while ProcessPageRequest
 * returns the ResourceHandlerResult to its caller. Both authenticate, turn off client caching and
 * map the HTTP verb. When AuthorisationHelper approves the verb, they ask UriCacheDependency for a
 * cached result before reading the body and running the handler through ResourceHandlerInvoker. OK
 * results go back to UriCacheDependency, which stores only those of GET requests.
 */
using System;
using System.Net;
using System.Web;
using System.Web.Services;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Core.Json;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Web;
using Renridor.ServiceDesk.Infrastructure.Net;
using Renridor.ServiceDesk.WebUserInterface.Desktops;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
	[WebService(Namespace = "http://www.vendor.example/api/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	public class ApiHttpHandler : IHttpHandler
	{
		/// <summary>
		/// Resolved once per instance; because IsReusable returns true, ASP.NET may reuse this
		/// instance, and with it this invoker, across requests.
		/// </summary>
		private readonly ResourceHandlerInvoker _handlerInvoker = IoC.Container.Resolve<ResourceHandlerInvoker>();

		bool IHttpHandler.IsReusable
		{
			get
			{
				return true;
			}
		}

		public void ProcessRequest(HttpContext context)
		{
			// Declared before the try so that finally can see it; it stays null, and Finish is
			// skipped, if anything fails before Resolve returns.
			IUnitOfWork unitOfWork = null;

			try
			{
				IoC.Container.ConfigureExistingObject(this);

				unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
				unitOfWork.Start();

				IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
				Renridor.ServiceDesk.Infrastructure.Core.Logger.Debug(this, "HTTP API REQUEST START " + context.Request.Url.ToString());
				// Authentication is skipped only when the request is local and its path contains
				// "/instance"; every other request goes through
				// AuthenticateOrUseAnonymousInTrasnaction.
				if (!context.Request.IsLocal || !context.Request.Url.AbsolutePath.Contains("/instance"))
				AuthenticationHelper.AuthenticateOrUseAnonymousInTrasnaction(identityContext, context.Request, context.Response, false);

				DisableClientCaching();

				RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
				ResourceHandlerResult handlerResult = null;

				HttpMethod method = GetHttpMethod(context);
				Renridor.ServiceDesk.Infrastructure.Core.Logger.Info(this, "HTTP method: [{0}]", method);
				// For GET, the lookup returns a stored result. For any other verb, it clears
				// cached entries and returns null, so writes always reach the handler. When the
				// verb is not authorised, neither happens.
				if (AuthorisationHelper.AuthorizeRequest(method))
				{
					handlerResult = UriCacheDependency.GetResourceHandlerResultCache(context, requestedResource.Resource);
                    if (handlerResult != null)
                    {
                        Renridor.ServiceDesk.Infrastructure.Core.Logger.Debug(this, "HTTP request resolved from cache. HANDLER: " + handlerResult.ToString());
                    }
				}

				if (handlerResult == null)
				{
					string requestBody = ReadHttpRequestData();
					// The final true argument is the only difference from the call in
					// ProcessPageRequest, which passes false.
					handlerResult = _handlerInvoker.InvokeResourceHandler(GetHttpMethod(context), requestBody, requestedResource.Resource, true);
					Renridor.ServiceDesk.Infrastructure.Core.Logger.Debug(this, "HTTP handler returned a result");
					// A file the handler wrote itself (and completed the request) leaves no JSON to cache.
					if (handlerResult.HttpStatusCode == HttpStatusCode.OK && handlerResult.JsonResourceRepresentation != null)
					{
						UriCacheDependency.PutResourceHandlerResult(context, handlerResult, requestedResource.Resource);
					}
				}
				else 
				{
                    Renridor.ServiceDesk.Infrastructure.Core.Logger.Debug(this, "HTTP handler NOT found");
				}

				// DisableClientCaching set Response.Buffer to true, so the status code can still
				// be set after the body is written.
				context.Response.Write(handlerResult.JsonResourceRepresentation);
				context.Response.StatusCode = (int)(handlerResult.HttpStatusCode);
                Renridor.ServiceDesk.Infrastructure.Core.Logger.Debug(this, "HTTP API REQUEST END " + context.Request.Url.ToString());
			}
			catch (Exception e)
			{
                Renridor.ServiceDesk.Infrastructure.Core.Logger.Error(this, e, "Error while processing API request.");
				throw e;
			}
			finally
			{
				if (unitOfWork != null)
				{
					unitOfWork.Finish();
				}
			}
		}

		public ResourceHandlerResult ProcessPageRequest(HttpContext context)
		{
			IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
			DisableClientCaching();
            Renridor.ServiceDesk.Infrastructure.Core.Logger.Debug(this, "HTTP REQUEST START " + context.Request.Url.ToString());
			// Authentication runs before the try, so its exceptions propagate to the caller
			// instead of becoming the 500 result below.
			if (!context.Request.IsLocal || !context.Request.Url.AbsolutePath.Contains("/instance"))
			AuthenticationHelper.AuthenticateOrUseAnonymousInTrasnaction(identityContext, context.Request, context.Response, false);

			try
			{
				RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
				ResourceHandlerResult handlerResult = null;

				HttpMethod method = GetHttpMethod(context);
				Renridor.ServiceDesk.Infrastructure.Core.Logger.Info(this, "HTTP method: [{0}]", method);
				if (AuthorisationHelper.AuthorizeRequest(method))
				{
					handlerResult = UriCacheDependency.GetResourceHandlerResultCache(context, requestedResource.Resource);
					if (handlerResult != null)
					{
						Renridor.ServiceDesk.Infrastructure.Core.Logger.Debug(this, "HTTP request resolved from cache. HANDLER: " + handlerResult.ToString());
					}
				}

				if (handlerResult == null)
				{
					string requestBody = ReadHttpRequestData();

					handlerResult = _handlerInvoker.InvokeResourceHandler(GetHttpMethod(context), requestBody, requestedResource.Resource, false);
                    Renridor.ServiceDesk.Infrastructure.Core.Logger.Debug(this, "HTTP handler returned a result");
					// The status is set on the current response here as well as carried in the
					// result; a result served from the cache skips this line.
					HttpContext.Current.Response.StatusCode = (int)handlerResult.HttpStatusCode;
                    if (handlerResult.HttpStatusCode == HttpStatusCode.Forbidden)
                    {
                        Logger.Warn(this, "Person does not have permissions to access resource on URL: [{0}]", context.Request.Url.ToString());
                        // A Forbidden result keeps its entity representation, but its JSON is
                        // replaced by an ErrorsAndMessages object holding the unauthorised-access
                        // label. Because it is not OK, it is not cached.
                        handlerResult = new ResourceHandlerResult("{}", HttpStatusCode.Forbidden, handlerResult.EntityResoruceRepresentation);
                        handlerResult.JsonResourceRepresentation = Renridor.ServiceDesk.Infrastructure.Core.Json.JsonConvert.SerializeObject(new ErrorsAndMessages(new string[] { CommonLabels.UnauthorisedAccess.ToString() }, null));
                    }
					if (handlerResult.HttpStatusCode == HttpStatusCode.OK)
					{
						UriCacheDependency.PutResourceHandlerResult(context, handlerResult, requestedResource.Resource);
					}
				}
                Renridor.ServiceDesk.Infrastructure.Core.Logger.Debug(this, "HTTP REQUEST END " + context.Request.Url.ToString());
				return handlerResult;
			}
			catch (Exception e)
			{
                Renridor.ServiceDesk.Infrastructure.Core.Logger.Error(this, e, "Exception occured while resolving HTTP Handler and Handler Result, redirecting to \"page not found\". \nRequest URL: [{0}]\n, request headers: [{1}]", context.Request.Url, string.Join(", ", context.Request.Headers.AllKeys));
				// Any failure inside the try, including an unsupported HTTP verb, becomes a 500
				// result carrying the no-matching-resource label instead of an exception.
				return new ResourceHandlerResult(JsonConvert.SerializeObject(new ErrorsAndMessages(new String[]{CommonLabels.NoMatchingResourceFoundForSuppliedUrl.ToString()}, null)), HttpStatusCode.InternalServerError, null);
			}
		}

		#region Private

		/// <summary>
		/// Reads the whole body as text, as UTF-8 unless a byte order mark names another encoding;
		/// an empty body gives an empty string.
		/// </summary>
		private string ReadHttpRequestData()
		{
			// The stream stays open: Mono reads Request.Files from it afterwards.
			using (System.IO.StreamReader streamReader = new System.IO.StreamReader(HttpContext.Current.Request.InputStream, System.Text.Encoding.UTF8, true, 1024, true))
			{
				return streamReader.ReadToEnd();
			}
		}

		private void DisableClientCaching()
		{
			// Buffering keeps output in memory until the request ends, and the remaining settings
			// tell clients not to reuse the response.
			HttpContext.Current.Response.Buffer = true;
			HttpContext.Current.Response.Expires = 0;
			HttpContext.Current.Response.AddHeader("pragma", "no-cache");
			HttpContext.Current.Response.CacheControl = "no-cache";
		}

		private HttpMethod GetHttpMethod(HttpContext context)
		{
			switch (context.Request.HttpMethod)
			{
				case "PUT":
					return HttpMethod.Put;

				case "GET":
					return HttpMethod.Get;

				case "DELETE":
					return HttpMethod.Delete;

				case "POST":
					return HttpMethod.Post;

				// Any other verb, such as HEAD or OPTIONS, throws ArgumentException;
				// ProcessRequest logs and rethrows it, while ProcessPageRequest turns it into a
				// 500 result.
				default:
					throw new ArgumentException();
			}
		}

		#endregion
	}
}
