/*
 * Reads the whole stream as UTF-8 CSV and takes the first row as the header. Each later row
 * becomes a user built from the template, with translator source fields looked up by header name.
 * Every user is saved through Save, which the directory import shares, and unlike that import no
 * existing user is looked up, so each valid row adds a new user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Csv;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.ImportExport
{
    /// <summary>
    /// Makes users from a CSV file whose first line names its fields.
    /// </summary>
    public class ImportUsersFromFile
    {
        private readonly Stream _stream;
        private readonly UserPropertyTranslator _translator;

        public ImportUsersFromFile(Stream stream, UserPropertyTranslator translator)
        {
            _stream = stream;
            _translator = translator;
        }

        /// <summary>
        /// Saves one user of the template a line, each in its own transaction; a line whose user
        /// is not valid is logged and left out.
        /// </summary>
        public void Import(UserTemplateBase template)
        {
            // All rows are read into memory before any user is saved.
            List<string[]> rows = CsvReader.ReadAll(new StreamReader(_stream, Encoding.UTF8));
            // An empty file imports nothing, and a file with only a header also imports nothing
            // because the loop below starts after it.
            if (rows.Count == 0) return;
            string[] header = rows[0];
            for (int i = 1; i < rows.Count; i++)
            {
                string[] row = rows[i];
                User user = template.ConstructEntity();
                _translator.Translate(user, field =>
                {
                    // Header names are trimmed and compared ignoring case, and the first matching
                    // column wins. A missing column, or a row shorter than the header, gives null
                    // and leaves the field unchanged.
                    int column = Array.FindIndex(header, h => string.Equals(h.Trim(), field, StringComparison.OrdinalIgnoreCase));
                    return column < 0 || column >= row.Length ? null : row[column];
                });
                Save(this, user, "line " + (i + 1));
            }
        }

        internal static void Save(object source, User user, string record)
        {
            // Validation happens inside the transaction. An invalid user returns before Commit, so
            // the transaction is disposed without committing and only the first error is logged.
            using (ITransaction transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
            {
                ValidationResult result = user.ValidateForCheckin();
                if (!result.IsValid)
                {
                    Logger.Warn(source, "User of [{0}] is not imported: [{1}]", record, result.Errors[0].ReadableRepresentation);
                    return;
                }
                IoC.Container.Resolve<IDataRepository>().Add(user);
                transaction.Commit();
            }
        }
    }
}
