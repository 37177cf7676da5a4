// Stand-in for Microsoft.Web.Administration (the IIS 7 configuration API), not served: only the members
// iis7setup and Renridor.ServiceDesk.Setup call. Sites, applications, virtual directories, application pools
// and sections live in an applicationHost.config-like XML file, read by each new ServerManager and written by
// CommitChanges; its path is IIS_APPLICATIONHOST_CONFIG, else applicationHost.config beside this assembly.
// It configures no web server and serves nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public enum ObjectState { Starting, Started, Stopping, Stopped, Unknown }

    public enum ProcessModelIdentityType { LocalSystem, LocalService, NetworkService, SpecificUser, ApplicationPoolIdentity }

    public sealed class ServerManager : IDisposable
    {
        private readonly string _path;
        private readonly XDocument _document;

        public ServerManager()
        {
            _path = Environment.GetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG")
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "applicationHost.config");
            _document = File.Exists(_path) ? XDocument.Load(_path) : new XDocument(new XElement("configuration"));
        }

        public SiteCollection Sites
        {
            get { return new SiteCollection(Child(Child(_document.Root, "system.applicationHost"), "sites")); }
        }

        public ApplicationPoolCollection ApplicationPools
        {
            get { return new ApplicationPoolCollection(Child(Child(_document.Root, "system.applicationHost"), "applicationPools")); }
        }

        public Configuration GetApplicationHostConfiguration()
        {
            return new Configuration(_document.Root);
        }

        public void CommitChanges()
        {
            _document.Save(_path);
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike the real ServerManager, whose Dispose releases
        /// what it holds.
        /// </summary>
        public void Dispose()
        {
        }

        internal static XElement Child(XElement parent, string name)
        {
            XElement child = parent.Element(name);
            if (child == null)
            {
                child = new XElement(name);
                parent.Add(child);
            }
            return child;
        }
    }

    public sealed class SiteCollection : IEnumerable<Site>
    {
        private readonly XElement _element;

        internal SiteCollection(XElement element)
        {
            _element = element;
        }

        /// <summary>A new site gets the next id, an http binding on the port for all addresses and a root application.</summary>
        public Site Add(string name, string physicalPath, int port)
        {
            int id = _element.Elements("site").Select(s => (int?)s.Attribute("id") ?? 0).DefaultIfEmpty(0).Max() + 1;
            XElement site = new XElement("site", new XAttribute("name", name), new XAttribute("id", id),
                new XElement("bindings", new XElement("binding", new XAttribute("protocol", "http"), new XAttribute("bindingInformation", "*:" + port + ":"))));
            _element.Add(site);
            new ApplicationCollection(site).Add("/", physicalPath);
            return new Site(site);
        }

        public IEnumerator<Site> GetEnumerator()
        {
            return _element.Elements("site").Select(e => new Site(e)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class Site
    {
        private readonly XElement _element;

        internal Site(XElement element)
        {
            _element = element;
        }

        public string Name
        {
            get { return (string)_element.Attribute("name"); }
        }

        /// <summary>
        /// This property is write-only here, whereas the real property can also be read.
        /// </summary>
        public bool ServerAutoStart
        {
            set { _element.SetAttributeValue("serverAutoStart", value ? "true" : "false"); }
        }

        public ApplicationCollection Applications
        {
            get { return new ApplicationCollection(_element); }
        }

        public BindingCollection Bindings
        {
            get { return new BindingCollection(ServerManager.Child(_element, "bindings")); }
        }

        /// <summary>Records the state on the site; it is kept by the next CommitChanges.</summary>
        public ObjectState Start()
        {
            // Only the attribute is set, and Started is returned every time. The real Start asks
            // IIS to start the site and returns the state it reached.
            _element.SetAttributeValue("state", ObjectState.Started);
            return ObjectState.Started;
        }
    }

    public sealed class BindingCollection
    {
        private readonly XElement _element;

        internal BindingCollection(XElement element)
        {
            _element = element;
        }

        public Binding this[int index]
        {
            get { return new Binding(_element.Elements("binding").ElementAt(index)); }
        }
    }

    public sealed class Binding
    {
        private readonly XElement _element;

        internal Binding(XElement element)
        {
            _element = element;
        }

        public string BindingInformation
        {
            get { return (string)_element.Attribute("bindingInformation"); }
        }
    }

    public sealed class ApplicationCollection : IEnumerable<Application>
    {
        private readonly XElement _site;

        internal ApplicationCollection(XElement site)
        {
            _site = site;
        }

        public Application Add(string path, string physicalPath)
        {
            XElement application = new XElement("application", new XAttribute("path", path));
            _site.Add(application);
            new VirtualDirectoryCollection(application).Add("/", physicalPath);
            return new Application(application);
        }

        public IEnumerator<Application> GetEnumerator()
        {
            return _site.Elements("application").Select(e => new Application(e)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class Application
    {
        private readonly XElement _element;

        internal Application(XElement element)
        {
            _element = element;
        }

        public string Path
        {
            get { return (string)_element.Attribute("path"); }
        }

        /// <summary>Without its own pool an application runs in DefaultAppPool, the IIS schema default.</summary>
        public string ApplicationPoolName
        {
            get { return (string)_element.Attribute("applicationPool") ?? "DefaultAppPool"; }
            set { _element.SetAttributeValue("applicationPool", value); }
        }

        public VirtualDirectoryCollection VirtualDirectories
        {
            get { return new VirtualDirectoryCollection(_element); }
        }
    }

    public sealed class VirtualDirectoryCollection : IEnumerable<VirtualDirectory>
    {
        private readonly XElement _application;

        internal VirtualDirectoryCollection(XElement application)
        {
            _application = application;
        }

        public VirtualDirectory Add(string path, string physicalPath)
        {
            XElement directory = new XElement("virtualDirectory", new XAttribute("path", path), new XAttribute("physicalPath", physicalPath));
            _application.Add(directory);
            return new VirtualDirectory(directory);
        }

        public IEnumerator<VirtualDirectory> GetEnumerator()
        {
            return _application.Elements("virtualDirectory").Select(e => new VirtualDirectory(e)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class VirtualDirectory
    {
        private readonly XElement _element;

        internal VirtualDirectory(XElement element)
        {
            _element = element;
        }

        public string Path
        {
            get { return (string)_element.Attribute("path"); }
        }

        public string PhysicalPath
        {
            get { return (string)_element.Attribute("physicalPath"); }
            set { _element.SetAttributeValue("physicalPath", value); }
        }
    }

    public sealed class ApplicationPoolCollection
    {
        private readonly XElement _element;

        internal ApplicationPoolCollection(XElement element)
        {
            _element = element;
        }

        /// <summary>Null when no pool has that name.</summary>
        public ApplicationPool this[string name]
        {
            get
            {
                XElement pool = _element.Elements("add").FirstOrDefault(e => (string)e.Attribute("name") == name);
                return pool == null ? null : new ApplicationPool(pool);
            }
        }
    }

    public sealed class ApplicationPool
    {
        private readonly XElement _element;

        internal ApplicationPool(XElement element)
        {
            _element = element;
        }

        public ApplicationPoolProcessModel ProcessModel
        {
            get { return new ApplicationPoolProcessModel(ServerManager.Child(_element, "processModel")); }
        }
    }

    public sealed class ApplicationPoolProcessModel
    {
        private readonly XElement _element;

        internal ApplicationPoolProcessModel(XElement element)
        {
            _element = element;
        }

        /// <summary>Without an identityType a pool runs as ApplicationPoolIdentity, the IIS 7.5 schema default.</summary>
        public ProcessModelIdentityType IdentityType
        {
            get
            {
                string value = (string)_element.Attribute("identityType");
                return value == null ? ProcessModelIdentityType.ApplicationPoolIdentity : (ProcessModelIdentityType)Enum.Parse(typeof(ProcessModelIdentityType), value);
            }
            set { _element.SetAttributeValue("identityType", value); }
        }

        /// <summary>
        /// This property is read-only here, unlike the real one, which can also be set.
        /// </summary>
        public string UserName
        {
            get { return (string)_element.Attribute("userName") ?? string.Empty; }
        }
    }

    public sealed class Configuration
    {
        private readonly XElement _root;

        internal Configuration(XElement root)
        {
            _root = root;
        }

        /// <summary>The section of a location (a site name), kept as &lt;location path="..."&gt; with the section path as nested elements.</summary>
        public ConfigurationSection GetSection(string sectionPath, string locationPath)
        {
            XElement location = _root.Elements("location").FirstOrDefault(e => (string)e.Attribute("path") == locationPath);
            if (location == null)
            {
                location = new XElement("location", new XAttribute("path", locationPath));
                _root.Add(location);
            }
            XElement section = location;
            foreach (string name in sectionPath.Split('/'))
            {
                section = ServerManager.Child(section, name);
            }
            return new ConfigurationSection(section);
        }
    }

    public sealed class ConfigurationSection
    {
        private readonly XElement _element;

        internal ConfigurationSection(XElement element)
        {
            _element = element;
        }

        /// <summary>
        /// The indexer has only a setter here, whereas the real indexer can also read an attribute.
        /// </summary>
        public object this[string attributeName]
        {
            set { _element.SetAttributeValue(attributeName, value is bool ? value.ToString().ToLowerInvariant() : value); }
        }
    }
}
