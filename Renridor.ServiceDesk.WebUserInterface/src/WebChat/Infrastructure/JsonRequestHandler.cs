/*
 * Base HTTP handler for chat endpoints that answer with JSON. It wraps each request in a unit of
 * work resolved from IoC, calling Finish in a finally block so it runs even if the handler throws.
 * It then authenticates the caller or falls back to anonymous, and stores the context for
 * subclasses. Whatever GenerateResponse returns is serialized with Json.NET and followed by a
 * newline, and then the AdditionalRequestProcessing hook runs.
 */
using System.Web;
using System.Web.SessionState;
using Newtonsoft.Json;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;


namespace WebChat.Infrastructure
{
    public abstract class JsonRequestHandler : IHttpHandler, IRequiresSessionState
    {
        private HttpContext _httpContext;

        public abstract object GenerateResponse();

        public HttpContext Context
        {
            get { return _httpContext; }
        }

        /// <summary>
        /// Each instance keeps the current request's context in a field, so ASP.NET must not reuse
        /// an instance across requests.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // Global starts the unit of work only for pages, so a chat request opens its own.
            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            unitOfWork.Start();
            try
            {
                ProcessJsonRequest(context);
            }
            finally
            {
                unitOfWork.Finish();
            }
        }

        private void ProcessJsonRequest(HttpContext context)
        {
            bool authenticated;
            AuthenticationHelper.AuthenticateOrUseAnonymous(
                IoC.Container.Resolve<IdentityContext>(),
                context.Request,
                context.Response,
                true,
                out authenticated);

            context.Response.ContentType = "application/JSON";
            // This must be set before GenerateResponse, because subclasses read the request
            // through Context, which is null until this point.
            _httpContext = context;
            object obj = GenerateResponse();
            // A null response writes no JSON, only the newline below.
            if (obj != null)
            {
                string jsonText = JsonConvert.SerializeObject(obj);
                context.Response.Write(jsonText);
            }
            context.Response.Write("\n");
            AdditionalRequestProcessing();
        }

        public virtual void AdditionalRequestProcessing()
        {
        }
    }
}
