/*
 * Accepts a multipart upload of exactly one file and turns it into an Attachment entity holding
 * the file's name, bytes, length and receipt time, stored inside a unit-of-work transaction. On
 * success the status is 201 Created and the body is a resource pointing at the new attachment's
 * GUID URI, the address the GUID handler serves downloads from. Any other file count, or a file
 * without a name, gives 400 Bad Request and a null body.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    using System;
    using System.IO;
    using Renridor.ServiceDesk.HelpDesk;
    using Renridor.ServiceDesk.Infrastructure.Domain;
    using System.Net;
    using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.Infrastructure.DataAccess;
    using Renridor.ServiceDesk.Infrastructure.Environment;


    /// <summary>
    /// The attachment resource handler.
    /// </summary>
    [ResourceHandler(typeof(AttachmentResourceURI))]
    [Component]
    public class AttachmentResourceHandler : ResourceHandlerBase
    {
        #region Response methods

        /// <summary>
        /// The response methods.
        /// </summary>
        [ResourcePostHandler]
        public AttachmentResource PostHandler()
        {
            // Zero or several files are rejected before any repository or transaction is resolved.
            if (System.Web.HttpContext.Current.Request.Files.Count != 1)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                return null;
            }

            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();

            using (ITransaction transaction = unitOfWork.BeginTransaction())
            {
                // With the count fixed at one, this loop runs once and returns as soon as the file
                // is stored, so the commit and the Created status happen only for a named file.
                foreach (string file in System.Web.HttpContext.Current.Request.Files.Keys)
                {
                    var postedFile = System.Web.HttpContext.Current.Request.Files[file];

                    var receivedAttachment=UploadFile(postedFile);

                    if (receivedAttachment != null)
                    {
                        dataRepository.Add(receivedAttachment);
                        transaction.Commit();
                        SetStatusCode(HttpStatusCode.Created);

                        AttachmentResource result = new AttachmentResource(new AttachmentGUIDResourceURI(receivedAttachment.GUID.ToString()));

                        return result;
                    }
                }
                
                // Reached when the single file had an empty name; the transaction is disposed
                // without a commit, so nothing is saved.
                SetStatusCode(HttpStatusCode.BadRequest);
                return null;
            }
        }

        #endregion

        #region Abstract overrides

        /// <summary>
        /// The get empty resource.
        /// </summary>
        public override object GetEmptyResource()
        {
            throw new NotSupportedException();
        }

        #endregion


        #region Methods

        /// <summary>
        /// The upload file.
        /// </summary>
        /// <param name="file">
        /// The file.
        /// </param>
        private Attachment UploadFile(System.Web.HttpPostedFile file)
        {
            // Path.GetFileName strips any directory part the client sent, so C:\docs\a.txt becomes
            // a.txt; an empty result makes the method return null.
            var filename = Path.GetFileName(file.FileName);

            if (!String.IsNullOrEmpty(filename))
            {
                // The buffer is sized from the declared content length and filled by a single Read
                // call on the posted stream.
                var receivedData = new byte[file.ContentLength];
                file.InputStream.Read(receivedData, 0, file.ContentLength);

                IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
                Attachment attachment = entityFactory.CreateEntity<Attachment>();
                attachment.Name = filename;
                attachment.Data = receivedData;
                attachment.Length = receivedData.Length;

                // ReceivedOn comes from the registered time provider, so that provider decides the
                // timestamp.
                IDateTimeProvider dateTimeProvider = IoC.Container.Resolve<IDateTimeProvider>();
                attachment.ReceivedOn = dateTimeProvider.CurrentTime;

                return attachment;
            }

            return null;
        }

        #endregion
    }
}
