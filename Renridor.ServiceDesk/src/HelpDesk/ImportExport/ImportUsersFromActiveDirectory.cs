/*
 * Binds to the directory root when constructed and searches it on Import. Each entry found is
 * turned into a user built from the template, and its attributes are translated onto that user.
 * When the translated user name already belongs to a user, that existing user gets the values
 * instead, so re-importing updates rather than duplicates. Each user is saved through
 * ImportUsersFromFile.Save in its own transaction, and Dispose releases the root entry.
 */
using System;
using System.Collections;
using System.DirectoryServices;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.HelpDesk.ImportExport
{
    /// <summary>
    /// Makes users from the directory entries an LDAP filter finds below a path
    /// (LDAP://server/base); a user whose user name is already taken gets the entry's fields.
    /// </summary>
    public class ImportUsersFromActiveDirectory : IDisposable
    {
        private readonly DirectoryEntry _root;
        private readonly string _filter;
        private readonly UserPropertyTranslator _translator;

        public ImportUsersFromActiveDirectory(string path, string username, string password, string filter, UserPropertyTranslator translator)
        {
            // With no user name, the entry binds with the current process's credentials and the
            // password is ignored.
            _root = string.IsNullOrEmpty(username) ? new DirectoryEntry(path) : new DirectoryEntry(path, username, password);
            _filter = filter;
            _translator = translator;
        }

        public void Import(UserTemplateBase template)
        {
            UserRepository userRepository = IoC.Container.Resolve<UserRepository>();
            // An empty filter becomes "(objectClass=*)", which matches every object below the
            // root.
            using (DirectorySearcher searcher = new DirectorySearcher(_root, string.IsNullOrEmpty(_filter) ? "(objectClass=*)" : _filter))
            {
                foreach (SearchResult entry in searcher.FindAll())
                {
                    // Gives the attribute's first value as text, or null when the entry lacks it
                    // or it has no values, so Translate leaves that field unchanged.
                    Func<string, string> value = name =>
                    {
                        ResultPropertyValueCollection values = entry.Properties.Contains(name) ? entry.Properties[name] : null;
                        return values == null || values.Count == 0 ? null : Convert.ToString(values[0]);
                    };
                    User user = template.ConstructEntity();
                    _translator.Translate(user, value);
                    // The new user is translated first only to learn its user name, and a user
                    // with no user name is always saved as new.
                    User existing = string.IsNullOrEmpty(user.Username) ? null : userRepository.GetByUsername(user.Username);
                    if (existing != null)
                    {
                        user = existing;
                        // Fields the entry lacks keep the existing user's values.
                        _translator.Translate(user, value);
                    }
                    // The entry's path names the record in the warning Save logs for an invalid
                    // user.
                    ImportUsersFromFile.Save(this, user, entry.Path);
                }
            }
        }

        public void Dispose()
        {
            _root.Dispose();
        }
    }
}
