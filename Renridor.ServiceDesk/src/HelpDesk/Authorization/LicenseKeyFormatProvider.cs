using System;
using System.IO;
using System.Xml.Serialization;

using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.HelpDesk.Authorization
{
    /// <summary>
    /// Turns a licence key into its licence XML. The key format is not part of this source tree,
    /// so no key can be read and every key is refused.
    /// </summary>
    [Component()]
    public class LicenseKeyFormatProvider
    {
        public string GetLicenseKeyXmlData(string key)
        {
            throw new ArgumentException("Licence key is not valid.", "key");
        }
    }

    /// <summary>
    /// The terms a licence grants, read from the licence XML.
    /// </summary>
    public class LicenseData
    {
        public Guid LicenseGuid { get; set; }
        public long NamedLicenses { get; set; }
        public bool TrialVersion { get; set; }
        public bool Upgrade { get; set; }

        public static LicenseData FromXml(string xml)
        {
            return (LicenseData)new XmlSerializer(typeof(LicenseData)).Deserialize(new StringReader(xml));
        }
    }
}
