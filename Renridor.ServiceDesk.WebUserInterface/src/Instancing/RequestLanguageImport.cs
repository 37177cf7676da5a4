using System;
using System.IO;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    [Component]
    public class RequestLanguageImport : IRequestLanguageImport
    {
        /// <summary>
        /// Imports every .xml file whose language is absent from the database or older than the
        /// file. Failures for a single file are logged and that file is skipped. A missing
        /// directory throws from GetFiles.
        /// </summary>
        public void ImportIfNeeded(string instanceLanguageDataDirectory)
        {
            Logger.Info(this, "Started to import new or modified languages from files to database.");

            var languageRepository = IoC.Container.Resolve<LanguageRepository>();
            var languageService = IoC.Container.Resolve<LanguageService>();

            var files = Directory.GetFiles(instanceLanguageDataDirectory);
            foreach (var file in files)
            {
                DateTime fileCreateTime;
                DateTime fileWriteTime;
                try
                {
                    fileCreateTime = File.GetCreationTime(file);
                    fileWriteTime = File.GetLastWriteTime(file);
                }
                catch (Exception exception)
                {
                    Logger.Error(this, exception, "Error reading file last modified time for file: [{0}]", file);
                    continue;
                }

                Language language = null;

                // The check is case-sensitive, so a file ending in ".XML" is ignored.
                if (file.EndsWith(".xml"))
                {
                    try
                    {
                        using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
                        {
                            language = LanguageService.ConvertXmlToLanguage(fileStream);

                            if (null == language)
                            {
                                Logger.Debug(this, "Error converting XML file to language, file name: [{0}]", file);
                                // Leaving through continue still disposes the stream before the
                                // next file.
                                continue;
                            }

                            Language languageInDatabase = languageRepository.GetByName(language.Name);
                            // Both times are checked because a copied file can get a new creation
                            // time but keep its old write time.
                            if (languageInDatabase == null || languageInDatabase.ModifiedOn < fileCreateTime || languageInDatabase.ModifiedOn < fileWriteTime)
                            {
                                LanguageImportResult importResult = languageService.ImportLanguage(language, true, true);
                                // When the English (International) import is Ignored and no
                                // default language is set yet (0), that language becomes the
                                // default.
                                if(language.Name == "English (International)" && importResult == LanguageImportResult.Ignored)
                                {
                                    var uow = IoC.Container.Resolve<IUnitOfWork>();
                                    OptionsService os = IoC.Container.Resolve<OptionsService>();
                                    if(os.DefaultLanguage == 0)
                                    {
                                        using (var transaction = uow.BeginTransaction())
                                        {
                                            Language default_language_en_US = languageRepository.GetByName("English (International)");
                                            if(default_language_en_US != null)
                                            {
                                                os.DefaultLanguage = default_language_en_US.ID;
                                                transaction.Commit();
                                            }
                                        }
                                    }
                                }

                                // Stamping ModifiedOn makes the stored language newer than the
                                // file, so the file is not imported again on the next run. This
                                // happens even when the import was ignored.
                                if (languageInDatabase != null)
                                {
                                    var uow2 = IoC.Container.Resolve<IUnitOfWork>();
                                    using (var transaction = uow2.BeginTransaction())
                                    {
                                        // Local time, the same clock as File.GetCreationTime and
                                        // GetLastWriteTime.
                                        languageInDatabase.ModifiedOn = DateTime.Now;
                                        transaction.Commit();
                                    }
                                }

                                Logger.Debug(this, "Tried to import new version of language from [{0}] to database, file: [{1}] and result was: [{2}]", instanceLanguageDataDirectory, file, importResult.ToString());   
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(this, exception, "Import language from file failed, file path: [{0}]", file);
                    }
                }
            }

            Logger.Info(this, "Finish importing new or modified languages from files to database.");
        }
    }
}
