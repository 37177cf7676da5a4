/*
 * Stores user-interface translations as a Language holding StoredLanguageLabel rows keyed by label
 * GUID string, with repositories that find languages by name and labels by language and GUID. Load
 * answers a single GUID by scanning the language's labels, which is how LanguageService.Translate
 * reads text. LanguageImportResult and the validation labels carry the outcomes and messages of
 * importing and saving a language.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A language of the user interface: the translations of the labels, by label GUID.
    /// </summary>
    [Component]
    public class Language : EntityWithHistory
    {
        /// <summary>
        /// Starts empty so a new, unsaved language can take labels at once; Labels hands out this
        /// same list, and LanguageService adds to it and clears it through that property.
        /// </summary>
        private IList<StoredLanguageLabel> _labels = new List<StoredLanguageLabel>();

        public virtual string Name { get; set; }

        public virtual IList<StoredLanguageLabel> Labels
        {
            get { return _labels; }
        }

        /// <summary>
        /// The stored text of the label with the GUID (in Guid.ToString() form), or null.
        /// </summary>
        public virtual string Load(string guid)
        {
            // Linear scan with an exact, case-sensitive match, so guid must be in the same form
            // AddLabel stores; if a GUID appears twice, the first match wins.
            foreach (StoredLanguageLabel label in _labels)
            {
                if (label.Guid == guid) return label.Value;
            }
            return null;
        }

        /// <summary>
        /// Only the name is checked, so a language with no labels passes; ImportLanguage relies on
        /// this check to turn a nameless language into InvalidLanguageData.
        /// </summary>
        public override ValidationResult ValidateForCheckin()
        {
            ValidationResult result = new ValidationResult();
            if (string.IsNullOrEmpty(Name))
                result.Errors.Add(new ConstraintViolation(LanguageValidationLabels.FailedToCreateLanguage));
            return result;
        }
    }

    /// <summary>
    /// The text of one label in one language.
    /// </summary>
    [Component]
    public class StoredLanguageLabel : EntityBase
    {
        public virtual Language Language { get; set; }
        public virtual string Guid { get; set; }
        public virtual string Value { get; set; }
    }

    [Component]
    public class LanguageRepository : FilteredRepository<Language>
    {
        public LanguageRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        protected override string OrderBy
        {
            get { return "e.Name"; }
        }

        /// <summary>
        /// Every language that is not deleted, as a list; GetByFilter and GetDeletedByFilter return
        /// the query result without copying it.
        /// </summary>
        public virtual IList GetAllLanguages()
        {
            return ToList(Find(false, null));
        }

        public virtual IQueryResult GetByFilter(NameValueCollection filter)
        {
            return Find(false, filter);
        }

        public virtual IEnumerable GetDeletedByFilter(NameValueCollection filter)
        {
            return Find(true, filter);
        }

        /// <summary>
        /// The language of that name, deleted or not.
        /// </summary>
        public virtual Language GetByName(string name)
        {
            // Ordered by Deleted so that, where a deleted and a live language share the name,
            // FirstOrDefault takes the one that sorts first; ImportLanguage uses this lookup, so
            // it can merge into a deleted language.
            return DataRepository.Find(new HqlQuery("from Language l where l.Name = :name order by l.Deleted", "name", name)).Cast<Language>().FirstOrDefault();
        }

        /// <summary>
        /// Same name lookup limited to one Deleted state; with more than one match, FirstOrDefault
        /// takes whichever the query returns first.
        /// </summary>
        public virtual Language GetNotDeletedByName(string name)
        {
            return DataRepository.Find(new HqlQuery("from Language l where l.Deleted = false and l.Name = :name", "name", name)).Cast<Language>().FirstOrDefault();
        }

        public virtual Language GetDeletedByName(string name)
        {
            return DataRepository.Find(new HqlQuery("from Language l where l.Deleted = true and l.Name = :name", "name", name)).Cast<Language>().FirstOrDefault();
        }
    }

    [Component]
    public class StoredLanguageLabelRepository : RepositoryBase<StoredLanguageLabel>
    {
        public StoredLanguageLabelRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual StoredLanguageLabel GetLabel(Language language, string guid)
        {
            // Matches the GUID string exactly, so the GUID must be given in the stored form; the
            // result is null when the language has no such label.
            return DataRepository.Find(new HqlQuery("from StoredLanguageLabel l where l.Language = :language and l.Guid = :guid", "language", language, "guid", guid)).Cast<StoredLanguageLabel>().FirstOrDefault();
        }

        public virtual void Add(StoredLanguageLabel label)
        {
            DataRepository.Add(label);
        }
    }

    /// <summary>
    /// How an import of a language ended. Ignored: stored, with the missing or empty labels
    /// the caller allowed left out.
    /// </summary>
    public enum LanguageImportResult
    {
        /// <summary>
        /// Valid: stored with every embedded label present and no label empty.
        /// </summary>
        Valid,
        Ignored,
        /// <summary>
        /// Refusals: LanguageHasMissingLabels and LabelHasEmptyText come from the checks the caller
        /// did not allow, and InvalidLanguageData comes from a null or nameless language.
        /// </summary>
        LanguageHasMissingLabels,
        LabelHasEmptyText,
        InvalidLanguageData
    }

    public class LanguageValidationLabels : LanguageLabelsContainer
    {
        public static readonly ILabel FailedToCreateLanguage = Label("Failed to create the language.").WithGuid("{3C2B6F0E-8A41-4E5B-9D2F-1B7C6A5E4D01}");
        public static readonly ILabel FailedToImportLanguageFromCsvData = Label("Failed to import the language from CSV data").WithGuid("{3C2B6F0E-8A41-4E5B-9D2F-1B7C6A5E4D02}");
        public static readonly ILabel FailedToImportLanguageFromXmlData = Label("Failed to import the language from XML data").WithGuid("{3C2B6F0E-8A41-4E5B-9D2F-1B7C6A5E4D03}");
        public static readonly ILabel FailedToImportLanguageFromXmlDataBadXmlStructure = Label("Failed to import the language: the file is not well-formed XML.").WithGuid("{3C2B6F0E-8A41-4E5B-9D2F-1B7C6A5E4D04}");
        public static readonly ILabel FailedToSaveLanguage = Label("Failed to save the language.").WithGuid("{3C2B6F0E-8A41-4E5B-9D2F-1B7C6A5E4D05}");
        public static readonly ILabel LanguageHasMissingLabels = Label("The language has missing labels.").WithGuid("{3C2B6F0E-8A41-4E5B-9D2F-1B7C6A5E4D06}");
        public static readonly ILabel NoEmptyTextIsAllowed = Label("No empty text is allowed.").WithGuid("{3C2B6F0E-8A41-4E5B-9D2F-1B7C6A5E4D07}");
        public static readonly ILabel NoFileSentWithRequest = Label("No file was sent with the request.").WithGuid("{3C2B6F0E-8A41-4E5B-9D2F-1B7C6A5E4D08}");
    }
}
