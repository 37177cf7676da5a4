/*
 * Moves languages between stored form, XML and CSV, and between the label containers compiled into
 * the program and a built-in English language. Conversions from XML or CSV build an unsaved
 * Language through AddLabel, and one bad GUID rejects the whole file. ImportLanguage then checks
 * that language against the embedded labels and stores or merges it in one transaction. Exports
 * feed name and GUID/value pairs into ToXml or ToCsv, whose shapes the converters read back.
 * Constructing the service also installs Translate as the global label translator, which resolves
 * the default language afresh on every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.Infrastructure.Csv;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// Imports and exports languages. The XML form is
    /// &lt;language name="..."&gt;&lt;label&gt;&lt;guid/&gt;&lt;value/&gt;&lt;/label&gt;...&lt;/language&gt;,
    /// the CSV form has the columns Language, Guid and Value. The built-in (embedded) language
    /// is the English text of the label containers of the Renridor.ServiceDesk assemblies.
    /// Building the service points the labels at the default language's translations.
    /// </summary>
    [Component]
    public class LanguageService
    {
        /// <summary>
        /// Name written into embedded exports; importing such a file back through ImportLanguage
        /// stores a language under this name.
        /// </summary>
        private const string EmbeddedLanguageName = "English (embedded)";

        private readonly LanguageRepository _languageRepository;
        private readonly IDataRepository _dataRepository;
        private readonly IUnitOfWork _unitOfWork;

        public LanguageService(LanguageRepository languageRepository, IDataRepository dataRepository, IUnitOfWork unitOfWork)
        {
            _languageRepository = languageRepository;
            _dataRepository = dataRepository;
            _unitOfWork = unitOfWork;
            // A static hook: every new LanguageService sets it again, and since Translate uses no
            // instance state, it makes no difference which instance set it.
            UniqueLabel.Translation = Translate;
        }

        /// <summary>
        /// The default language's text of a label; null (the English text) where there is none,
        /// or where the call has no help-desk instance to read it from.
        /// </summary>
        private static string Translate(Guid guid)
        {
            try
            {
                // Zero means no default language is set, and the labels keep their English text.
                long languageId = IoC.Container.Resolve<OptionsService>().DefaultLanguage;
                if (languageId == 0) return null;
                Language language = IoC.Container.Resolve<LanguageRepository>().GetByID(languageId);
                return language == null || language.Deleted ? null : language.Load(guid.ToString());
            }
            catch (Exception)
            {
                // Any failure while resolving services or reading the language falls back to null,
                // so showing a label never throws from here.
                return null;
            }
        }

        public static IEnumerable<Type> GetAllLabelContainerTypes()
        {
            // Only assemblies already loaded into the domain are searched. When an assembly loads
            // only in part, the types that did load are kept. Sorting by full name keeps the
            // export order the same between runs with the same assemblies.
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetName().Name.StartsWith("Renridor.ServiceDesk"))
                .SelectMany(a =>
                {
                    try { return a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
                })
                .Where(t => t.IsSubclassOf(typeof(LanguageLabelsContainer)))
                .OrderBy(t => t.FullName)
                .ToList();
        }

        public static IEnumerable<LanguageContainerInfo> GetAllLanguageContainerInfos()
        {
            return GetAllLabelContainerTypes().Select(type => new LanguageContainerInfo(type)).ToList();
        }

        public static Language ConvertXmlToLanguage(Stream stream)
        {
            // With no resolver, external DTDs and entities are not fetched while the document
            // loads.
            XmlDocument document = new XmlDocument { XmlResolver = null };
            try
            {
                document.Load(stream);
            }
            catch (XmlException)
            {
                // Badly formed XML gives null, the same answer as a document that is not a
                // language.
                return null;
            }
            return ConvertXmlToLanguage(document);
        }

        /// <summary>
        /// The language the document describes, not stored; null when it is no language document.
        /// </summary>
        public static Language ConvertXmlToLanguage(XmlDocument document)
        {
            XmlElement root = document.DocumentElement;
            if (root == null || root.Name != "language" || string.IsNullOrEmpty(root.GetAttribute("name")))
                return null;
            Language language = new Language { Name = root.GetAttribute("name") };
            foreach (XmlElement element in root.SelectNodes("label"))
            {
                XmlNode guid = element.SelectSingleNode("guid");
                XmlNode value = element.SelectSingleNode("value");
                // One label without a guid element, or with an unparsable GUID, rejects the whole
                // document; a missing value element gives a null value, which ImportLanguage later
                // treats as empty text.
                if (guid == null || !AddLabel(language, guid.InnerText, value == null ? null : value.InnerText))
                    return null;
            }
            return language;
        }

        /// <summary>
        /// The language the CSV text describes, not stored; null when it is no language CSV.
        /// </summary>
        public static Language ConvertCsvToLanguage(Stream stream)
        {
            List<string[]> rows = CsvReader.ReadAll(new StreamReader(stream, Encoding.UTF8));
            // The header must start with Language, Guid and Value in that order, and at least one
            // data row must follow; extra columns are ignored.
            if (rows.Count < 2 || rows[0].Length < 3 || rows[0][0] != "Language" || rows[0][1] != "Guid" || rows[0][2] != "Value")
                return null;
            // The first data row names the language, and every row must repeat that name exactly:
            // rows naming A, A, B return null at the third row.
            Language language = new Language { Name = rows[1][0] };
            foreach (string[] row in rows.Skip(1))
            {
                if (row.Length < 3 || row[0] != language.Name || !AddLabel(language, row[1], row[2]))
                    return null;
            }
            return string.IsNullOrEmpty(language.Name) ? null : language;
        }

        private static bool AddLabel(Language language, string guid, string value)
        {
            Guid parsed;
            // The GUID is parsed and written back with Guid.ToString(), so braced, upper-case or
            // space-padded forms of one GUID all store the lower-case hyphenated form that
            // Translate passes to Load.
            if (!Guid.TryParse(guid.Trim(), out parsed))
                return false;
            language.Labels.Add(new StoredLanguageLabel { Language = language, Guid = parsed.ToString(), Value = value });
            return true;
        }

        public static XElement ExportEmbeddedLanguageToXml()
        {
            return ToXml(EmbeddedLanguageName, EmbeddedLabels().Select(l => new KeyValuePair<string, string>(l.Guid.ToString(), l.DefaultValue)));
        }

        public static Stream ExportEmbeddedLanguageToCsv()
        {
            return ToCsv(EmbeddedLanguageName, EmbeddedLabels().Select(l => new KeyValuePair<string, string>(l.Guid.ToString(), l.DefaultValue)));
        }

        public static XElement ExportLanguageToXml(Language language)
        {
            return ToXml(language.Name, language.Labels.Select(l => new KeyValuePair<string, string>(l.Guid, l.Value)));
        }

        public static Stream ExportLanguageToCsv(Language language)
        {
            return ToCsv(language.Name, language.Labels.Select(l => new KeyValuePair<string, string>(l.Guid, l.Value)));
        }

        private static IEnumerable<UniqueLabel> EmbeddedLabels()
        {
            // Built from the label fields of every container that GetAllLabelContainerTypes finds,
            // in container-name order; DefaultValue is the English text that gets exported.
            return GetAllLanguageContainerInfos().SelectMany(c => c.LabelInfos).Select(l => l.UniqueLabel);
        }

        private static XElement ToXml(string name, IEnumerable<KeyValuePair<string, string>> labels)
        {
            // A null name or value is written as empty; an export with an empty name will not
            // import again, because ConvertXmlToLanguage requires a name.
            return new XElement("language", new XAttribute("name", name ?? string.Empty),
                labels.Select(l => new XElement("label", new XElement("guid", l.Key), new XElement("value", l.Value ?? string.Empty))));
        }

        /// <summary>
        /// The CSV text, positioned after what was written.
        /// </summary>
        private static Stream ToCsv(string name, IEnumerable<KeyValuePair<string, string>> labels)
        {
            DataTable table = new DataTable();
            // The column names match the header that ConvertCsvToLanguage checks.
            table.Columns.Add("Language");
            table.Columns.Add("Guid");
            table.Columns.Add("Value");
            foreach (KeyValuePair<string, string> label in labels)
                table.Rows.Add(name, label.Key, label.Value);
            MemoryStream stream = new MemoryStream();
            // UTF-8 without a byte-order mark, which the reader decodes as UTF-8. The writer is
            // not disposed here, since disposing it would also close the returned MemoryStream.
            StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
            CsvWriter.WriteToStream(writer, table, true, true);
            return stream;
        }

        public LanguageImportResult ImportLanguage(XmlDocument document)
        {
            return ImportLanguage(ConvertXmlToLanguage(document));
        }

        public LanguageImportResult ImportLanguage(Language language)
        {
            // Strict import: any missing or empty label refuses the language.
            return ImportLanguage(language, false, false);
        }

        /// <summary>
        /// Stores the language, or its labels into the stored language of that name. Labels of
        /// the embedded language it lacks, and labels with empty text, refuse it unless allowed;
        /// allowed, the empty ones are left out (they show the English text) and the result is
        /// Ignored.
        /// </summary>
        public LanguageImportResult ImportLanguage(Language language, bool allowMissingLabels, bool allowEmptyText)
        {
            if (language == null || !language.ValidateForCheckin().IsValid)
                return LanguageImportResult.InvalidLanguageData;

            bool ignored = false;
            // Only labels with text go on; a null value counts as empty too.
            List<StoredLanguageLabel> labels = language.Labels.Where(l => !string.IsNullOrEmpty(l.Value)).ToList();
            if (labels.Count < language.Labels.Count)
            {
                if (!allowEmptyText) return LanguageImportResult.LabelHasEmptyText;
                ignored = true;
            }
            HashSet<string> given = new HashSet<string>(labels.Select(l => l.Guid));
            // Missing labels are checked against the labels with text only, so an empty label also
            // counts as missing: with allowEmptyText true and allowMissingLabels false, one empty
            // embedded label still gives LanguageHasMissingLabels.
            if (EmbeddedLabels().Any(l => !given.Contains(l.Guid.ToString())))
            {
                if (!allowMissingLabels) return LanguageImportResult.LanguageHasMissingLabels;
                ignored = true;
            }

            using (ITransaction transaction = _unitOfWork.BeginTransaction())
            {
                // GetByName may return a deleted language; its labels are merged and its Deleted
                // flag is left as it was.
                Language stored = _languageRepository.GetByName(language.Name);
                if (stored == null)
                {
                    // A new language keeps only the labels with text.
                    language.Labels.Clear();
                    foreach (StoredLanguageLabel label in labels) language.Labels.Add(label);
                    _dataRepository.Add(language);
                }
                else
                {
                    foreach (StoredLanguageLabel label in labels)
                    {
                        // Existing labels are matched by GUID string. Stored labels absent from
                        // the import keep their text, so an import adds and overwrites labels but
                        // never removes any.
                        StoredLanguageLabel found = stored.Labels.FirstOrDefault(l => l.Guid == label.Guid);
                        if (found != null)
                        {
                            found.Value = label.Value;
                        }
                        else
                        {
                            label.Language = stored;
                            stored.Labels.Add(label);
                        }
                    }
                    _dataRepository.Add(stored);
                }
                transaction.Commit();
            }
            // Runs only after a commit; refused imports return earlier and leave SSLabelsItems
            // untouched.
            LanguageLabelsContainer.SSLabelsItems.Clear();
            // Ignored reports that empty or missing labels were let through, even though
            // everything with text was stored.
            return ignored ? LanguageImportResult.Ignored : LanguageImportResult.Valid;
        }
    }

    /// <summary>
    /// A label container and its labels.
    /// </summary>
    public class LanguageContainerInfo
    {
        public LanguageContainerInfo(Type type)
        {
            Name = type.Name;
            // Takes public static fields typed as UniqueLabel, or typed otherwise (such as ILabel,
            // as the containers declare them) but holding a UniqueLabel; the field value is read
            // only when the type test fails.
            LabelInfos = type.GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => typeof(UniqueLabel).IsAssignableFrom(f.FieldType) || f.GetValue(null) is UniqueLabel)
                .Select(f => new LanguageLabelInfo(f.Name, (UniqueLabel)f.GetValue(null)))
                .ToList();
        }

        public string Name { get; private set; }
        public IEnumerable<LanguageLabelInfo> LabelInfos { get; private set; }
    }

    /// <summary>
    /// A label by the name of its field.
    /// </summary>
    public class LanguageLabelInfo
    {
        public LanguageLabelInfo(string name, UniqueLabel uniqueLabel)
        {
            Name = name;
            UniqueLabel = uniqueLabel;
        }

        public string Name { get; private set; }
        public UniqueLabel UniqueLabel { get; private set; }
    }
}
