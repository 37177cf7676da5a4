using System.Collections.Generic;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// The categories and attachments that incident, work-order and document data hold (mapped by field).
    /// </summary>
    public abstract class CategorisedData
    {
        private IList<Category> _categories = new List<Category>();
        private ICollection<Attachment> _attachments = new List<Attachment>();

        public virtual IEnumerable<Category> Categories
        {
            get { return _categories; }
        }

        public virtual ICollection<Attachment> Attachments
        {
            get { return _attachments; }
        }

        public virtual void AddCategory(Category category)
        {
            _categories.Add(category);
        }

        public virtual void ClearCategories()
        {
            _categories.Clear();
        }

        public virtual void AddAttachment(Attachment attachment)
        {
            _attachments.Add(attachment);
        }

        /// <summary>
        /// Takes the other data's categories and attachments, in lists of its own.
        /// </summary>
        protected void CopyListsFrom(CategorisedData source)
        {
            _categories = new List<Category>(source.Categories);
            _attachments = new List<Attachment>(source.Attachments);
        }
    }
}
