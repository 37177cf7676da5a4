/*
 * Maps the "helpdeskConfiguration" section of the application configuration onto typed objects
 * through System.Configuration. The section holds scheduler settings, a database autodetect flag
 * and a map of help desk instances keyed by URL. Each instance has a database name, a connection
 * string and a nested map of shadows keyed by path. ConfigurationProvider reads the section once
 * and exposes it as a singleton, and other components such as TaskSchedulerTrigger read their
 * settings through Config.
 */
using System;
using System.Configuration;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    /// <summary>
    /// One instance entry. Its url attribute is the key that HelpdeskInstancesCollection uses for
    /// lookups.
    /// </summary>
    public class HelpdeskInstanceElement : ConfigurationElement
    {
        [ConfigurationProperty("url", DefaultValue = "", IsKey = true, IsRequired = true)]
        public string Url
        {
            get { return this["url"] as string; }
            set { this["url"] = value; }
        }

        [ConfigurationProperty("database", DefaultValue = "", IsRequired = true)]
        public string Database
        {
            // Surrounding whitespace is trimmed on every read, but the stored value keeps it, so a
            // value that was set can come back shorter.
            get { return (this["database"] as string).Trim(); }
            set { this["database"] = value; }
        }

        [ConfigurationProperty("connectionString", DefaultValue = "", IsRequired = true)]
        public string ConnectionString
        {
            get { return this["connectionString"] as string; }
            set { this["connectionString"] = value; }
        }

        [ConfigurationProperty("shadows", IsDefaultCollection = false)]
        public HelpdeskInstanceShadowsCollection Shadows
        {
            get { return this["shadows"] as HelpdeskInstanceShadowsCollection; }
        }
    }

    /// <summary>
    /// One shadow entry nested inside an instance, keyed by path. Unlike an instance, its
    /// connectionString is optional and reads as the empty default when it is omitted.
    /// </summary>
    public class HelpdeskInstanceShadowElement : ConfigurationElement
    {
        [ConfigurationProperty("path", DefaultValue = "", IsKey = true, IsRequired = true)]
        public string Path
        {
            get { return this["path"] as string; }
            set { this["path"] = value; }
        }

        [ConfigurationProperty("database", DefaultValue = "", IsRequired = true)]
        public string Database
        {
            get { return (this["database"] as string).Trim(); }
            set { this["database"] = value; }
        }

        [ConfigurationProperty("connectionString", DefaultValue = "", IsRequired = false)]
        public string ConnectionString
        {
            get { return this["connectionString"] as string; }
            set { this["connectionString"] = value; }
        }
    }

    /// <summary>
    /// Collection behind the instances element. Because the type is BasicMap, children are written
    /// directly as instance elements without add, remove or clear tags, and each child is keyed by
    /// its Url.
    /// </summary>
    public sealed class HelpdeskInstancesCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new HelpdeskInstanceElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((HelpdeskInstanceElement)element).Url;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }            
        }

        protected override string ElementName
        {
            get { return "instance"; }
        }

        /// <summary>
        /// The setter replaces the element at that position. Any existing element there is removed
        /// first, and then the new one is inserted at the same index.
        /// </summary>
        public HelpdeskInstanceElement this[int index]
        {
            get 
            {
                return BaseGet(index) as HelpdeskInstanceElement;
            }
            set
            {
                if (this.BaseGet(index) != null)
                    this.BaseRemoveAt(index);

                this.BaseAdd(index, value);
            }
        }

        /// <summary>
        /// Returns null when no instance has this url, since BaseGet finds no element and the as
        /// cast passes null through.
        /// </summary>
        public HelpdeskInstanceElement this[string url]
        {
            get
            {
                return this.BaseGet(url) as HelpdeskInstanceElement;
            }
        }

        /// <summary>
        /// Walks every key with an ordinal, case-sensitive comparison and stops at the first match.
        /// Keys that differ only in letter case do not match.
        /// </summary>
        public bool ContainsKey(string key)
        {
            bool result = false;

            object[] keys = this.BaseGetAllKeys();
            foreach (object k in keys)
            {
                if ((string)k == key)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Has the same shape as HelpdeskInstancesCollection, but holds the shadow children of one
    /// instance, keyed by Path.
    /// </summary>
    public sealed class HelpdeskInstanceShadowsCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new HelpdeskInstanceShadowElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((HelpdeskInstanceShadowElement)element).Path;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "shadow"; }
        }

        public HelpdeskInstanceShadowElement this[int index]
        {
            get
            {
                return BaseGet(index) as HelpdeskInstanceShadowElement;
            }
            set
            {
                if (this.BaseGet(index) != null)
                    this.BaseRemoveAt(index);

                this.BaseAdd(index, value);
            }
        }

        public HelpdeskInstanceShadowElement this[string path]
        {
            get
            {
                return this.BaseGet(path) as HelpdeskInstanceShadowElement;
            }
        }

        /// <summary>
        /// Uses the same linear, case-sensitive key scan as the instance collection.
        /// </summary>
        public bool ContainsKey(string key)
        {
            bool result = false;

            object[] keys = this.BaseGetAllKeys();
            foreach (object k in keys)
            {
                if ((string)k == key)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Scheduler settings. enable defaults to true and interval to 5, and TaskSchedulerTrigger
    /// treats interval as the number of minutes for one full round over all instances.
    /// </summary>
    public class SchedulerElement : ConfigurationElement
    {
        [ConfigurationProperty("enable", DefaultValue = true)]
        public bool Enable
        {
            get { return Convert.ToBoolean(this["enable"]); }
            set { this["enable"] = value; }
        }

        [ConfigurationProperty("interval", DefaultValue = 5)]
        public int Interval
        {
            get { return Convert.ToInt32(this["interval"]); }
            set { this["interval"] = value; }
        }
    }

    public class DatabaseElement : ConfigurationElement
    {
        [ConfigurationProperty("autodetect", DefaultValue = true)]
        public bool Autodetect
        {
            get { return Convert.ToBoolean(this["autodetect"]); }
            set { this["autodetect"] = value; }
        }
    }

    /// <summary>
    /// Root of the section. scheduler and database are single child elements, while instances is
    /// the keyed collection.
    /// </summary>
    public class HelpdeskConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("scheduler")]
        public SchedulerElement Scheduler
        {
            get { return this["scheduler"] as SchedulerElement; }
            set { this["scheduler"] = value; }
        }

        [ConfigurationProperty("database")]
        public DatabaseElement Database
        {
            get { return this["database"] as DatabaseElement; }
            set { this["database"] = value; }
        }

        [ConfigurationProperty("instances", IsDefaultCollection = false)]
        public HelpdeskInstancesCollection Instances
        {
            get { return this["instances"] as HelpdeskInstancesCollection; }
        }
    }

    /// <summary>
    /// Registered as a singleton, so the section is read from ConfigurationManager once, by the
    /// field initializer at construction. Config is null if the section is missing or is of another
    /// type, because of the as cast.
    /// </summary>
    [Component(Scope = ObjectScope.Singleton)]
    public class ConfigurationProvider
    {
        public HelpdeskConfigurationSection Config { get { return _config; } }
        private readonly HelpdeskConfigurationSection _config = ConfigurationManager.GetSection("helpdeskConfiguration") as HelpdeskConfigurationSection;
    }
}
