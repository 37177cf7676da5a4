using System;
using System.Collections;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.ImportExport
{
    /// <summary>
    /// Where and how users are imported from a directory: the LDAP path, its account, the
    /// filter, the translation of the entry's fields and the template of the new users.
    /// </summary>
    [Component]
    public class ImportUsersFromActiveDirectorySchema : EntityWithHistory
    {
        public virtual string Name { get; set; }
        public virtual string Path { get; set; }
        public virtual string Username { get; set; }
        public virtual string Password { get; set; }
        public virtual string Filter { get; set; }
        public virtual string Translation { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual DateTime SynchronisedOn { get; set; }
        public virtual UserTemplateBase UserTemplateBase { get; set; }

        public override ValidationResult ValidateForCheckin()
        {
            ValidationResult result = base.ValidateForCheckin();
            if (string.IsNullOrEmpty(Name))
                result.Errors.Add(new ConstraintViolation(UserValidationLabels.NameIsRequired));
            return result;
        }
    }

    [Component]
    public class ImportUsersFromActiveDirectorySchemaRepository : RepositoryBase<ImportUsersFromActiveDirectorySchema>
    {
        public ImportUsersFromActiveDirectorySchemaRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        /// <summary>
        /// The schemas that are not deleted, by name.
        /// </summary>
        public new virtual IList GetAll()
        {
            ArrayList list = new ArrayList();
            foreach (object schema in DataRepository.Find(new HqlQuery("from ImportUsersFromActiveDirectorySchema s where s.Deleted = false order by s.Name")))
                list.Add(schema);
            return list;
        }
    }
}
