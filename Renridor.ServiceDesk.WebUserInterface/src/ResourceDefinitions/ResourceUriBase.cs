/*
 * Serves as the base for resource URI types. Each subclass carries a ResourceDefinitionAttribute
 * whose template string decides, at construction, whether the instance starts as a template
 * (_uriTemplate set) or as a concrete URI (_uri set). Helpers read template variables out of the
 * concrete Uri by matching it against the subclass's own template, parse single IDs or
 * semicolon-separated ID lists, and expose the query string. UpdateAndBindURI works the other way:
 * it binds values into the template to produce a concrete Uri.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;
using Renridor.ServiceDesk.WebUserInterface.Instancing;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions
{
    public class ResourceUriBase : IResourceUri
    {
        private string _uri;
        private string _uriTemplate;

        /// <summary>
        /// Exactly one of the two fields is set here and the other stays null, which IsUri and
        /// IsUriTemplate then report.
        /// </summary>
        public ResourceUriBase()
        {
            string uriFromAttricute = GetUriAttribute();

            if (UriHelper.IsUriTypeUriTemplate(uriFromAttricute))
                _uriTemplate = uriFromAttricute;
            else
                _uri = uriFromAttricute;
        }

        public string Uri
        {
            get { return _uri; }
            set { _uri = value; }
        }

        public string UriTemplate
        {
            get { return _uriTemplate; }
            set { _uriTemplate = value; }
        }

        /// <summary>
        /// This static form takes the URI and template type explicitly and, unlike the instance
        /// method, does not cut the URI at '&amp;'. For example, "4;9;" gives [4, 9]. Any failure
        /// inside the try, including a null idsString, is logged and replaced by a generic
        /// Exception.
        /// </summary>
        public static long[] GetUriVariableValueArray(string uri, string uriTemplateVariable, System.Type typeUriTemplate)
        {
            string idsString = UriHelper.GetUriVariableValueFromUriOverUriTemplate(uri, uriTemplateVariable, typeUriTemplate);
            List<long> ids = new List<long>();
            try
            {
                foreach (string item in idsString.Split(';'))
                    if (!string.IsNullOrEmpty(item) && item.Trim().Length > 0)
                        ids.Add(long.Parse(item));
            }
            catch (Exception e)
            {
                Logger.Error(typeof(ResourceUriBase), e, "Cannot parse to long URI Template ID for URI: [{0}]", new object[] { uri });
                throw new Exception("Invalid URL parameter value.");
            }
            return ids.ToArray();
        }

        public bool IsUri()
        {
            if (_uri != null)
                return true;
            else
                return false;
        }

        public bool IsUriTemplate()
        {
            if (_uriTemplate != null)
                return true;
            else
                return false;
        }

        public NameValueCollection GetQueryValueVariables()
        {
            return UriHelper.GetQueryValueVariables(Uri);
        }

        public string GetUriVariableValue(string uriTemplateVariable)
        {
            Type uriType = this.GetType();
            return UriHelper.GetUriVariableValueFromUriOverUriTemplate(Uri, uriTemplateVariable, uriType);
        }

        /// <summary>
        /// The URI is cut at its first '&amp;' before matching, for example "/x/5;7&amp;a=1"
        /// becomes "/x/5;7". Uri must not be null.
        /// </summary>
        public long[] GetUriVariableValueArray(string uriTemplateVariable)
        {
            string URL = Uri;
            int index = URL.IndexOf('&');
            if (index!= -1)
                URL = URL.Remove(index);

             string idsString = UriHelper.GetUriVariableValueFromUriOverUriTemplate(URL, uriTemplateVariable, GetType());
            List<long> ids = new List<long>();
            try
            {
                foreach (string item in idsString.Split(';'))
                    if (!string.IsNullOrEmpty(item) && item.Trim().Length > 0)
                        ids.Add(long.Parse(item));
            }
             catch (Exception e)
            {
                Logger.Error(this, e, "Cannot parse IDs from URI Template: [{0}]", new object[] { uriTemplateVariable });
                throw new Exception("Invalid URL parameter value.");
            }
            return ids.ToArray();
        }

        /// <summary>
        /// Convert.ToInt64 returns 0 for a null string, so an absent variable yields 0 rather than
        /// an error. Text that is not a number is logged and rethrown as
        /// NoMatchingResourceFoundForSuppliedUrl carrying the current request's raw URL, which
        /// needs an active HttpContext.
        /// </summary>
        public System.Int64 GetLongUriVariableValue(string uriTemplateVariable)
        {
            string valueAsAString = GetUriVariableValue(uriTemplateVariable);
            try
            {
                return System.Convert.ToInt64(valueAsAString);
            }
            catch (Exception e)
            {
                Logger.Error(this, e, "Cannot parse ID from URI Template: [{0}]", new object[] {uriTemplateVariable});
                throw new NoMatchingResourceFoundForSuppliedUrl(HttpContext.Current.Request.RawUrl.ToString());
            }
        }

        /// <summary>
        /// UriTemplate must be set. Values are bound against the instance's FullUrl, and only the
        /// absolute path is kept, so any query string is dropped. With ShadowPath "/app/" (length
        /// 5) and path "/app/items/5", Substring(4) gives "/items/5", keeping the leading slash.
        /// </summary>
        public void UpdateAndBindURI(NameValueCollection parameters)
        {
            InstanceIdentificationProvider instanceIdentificationProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
            UriTemplate template = new UriTemplate(UriTemplate);
            Uri baseAddress = new Uri(instanceIdentificationProvider.FullUrl);
            Uri requestUri = template.BindByName(baseAddress, parameters);
            if (instanceIdentificationProvider.ShadowPath.Length != 0)
            {
                Uri = requestUri.AbsolutePath.ToString().Substring(instanceIdentificationProvider.ShadowPath.Length - 1);
            }
            else
            {
                Uri = requestUri.AbsolutePath.ToString();
            }
        }

        /// <summary>
        /// Only ID is supplied, so a template with other variables needs UpdateAndBindURI with all
        /// of them.
        /// </summary>
        public void UpdateIdParameter(long id)
        {
            NameValueCollection nameValueCollection = new NameValueCollection();
            nameValueCollection.Add("ID", id.ToString());
            UpdateAndBindURI(nameValueCollection);
        }

        /// <summary>
        /// Every subclass needs a ResourceDefinitionAttribute. Without one, the constructor fails
        /// when it reads Template from a null attribute.
        /// </summary>
        private string GetUriAttribute()
        {
            return GetType().GetAttributeOrNull<ResourceDefinitionAttribute>().Template;
        }
    }
}
