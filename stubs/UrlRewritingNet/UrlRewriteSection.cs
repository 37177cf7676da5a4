// Stand-in for UrlRewritingNet.UrlRewrite (not served): the <urlrewritingnet> section of Web.config.
using System.Configuration;

namespace UrlRewritingNet.Configuration
{
    public class UrlRewriteSection : ConfigurationSection
    {
        /// <summary>
        /// When true, a request for a file or folder that exists is never rewritten.
        /// </summary>
        [ConfigurationProperty("rewriteOnlyVirtualUrls", DefaultValue = true)]
        public bool RewriteOnlyVirtualUrls
        {
            get { return (bool)this["rewriteOnlyVirtualUrls"]; }
        }

        [ConfigurationProperty("defaultProvider", DefaultValue = "")]
        public string DefaultProvider
        {
            get { return (string)this["defaultProvider"]; }
        }

        [ConfigurationProperty("providers")]
        public ProviderSettingsCollection Providers
        {
            get { return (ProviderSettingsCollection)this["providers"]; }
        }

        [ConfigurationProperty("rewrites")]
        public RewriteSettingsCollection Rewrites
        {
            get { return (RewriteSettingsCollection)this["rewrites"]; }
        }
    }

    public class RewriteSettingsCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new RewriteSettings();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((RewriteSettings)element).Name;
        }
    }

    /// <summary>
    /// One rule: virtualUrl is matched against "~/path?query", destinationUrl is what it becomes.
    /// </summary>
    public class RewriteSettings : ConfigurationElement
    {
        /// <summary>
        /// Only these attributes are declared, so any other UrlRewritingNet rule attribute in
        /// Web.config, such as redirect or rewriteUrlParameter, is rejected by the configuration
        /// system as unrecognized.
        /// </summary>
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("provider", DefaultValue = "")]
        public string Provider
        {
            get { return (string)this["provider"]; }
        }

        [ConfigurationProperty("virtualUrl", IsRequired = true)]
        public string VirtualUrl
        {
            get { return (string)this["virtualUrl"]; }
        }

        [ConfigurationProperty("destinationUrl", IsRequired = true)]
        public string DestinationUrl
        {
            get { return (string)this["destinationUrl"]; }
        }

        [ConfigurationProperty("ignoreCase", DefaultValue = true)]
        public bool IgnoreCase
        {
            get { return (bool)this["ignoreCase"]; }
        }
    }
}
