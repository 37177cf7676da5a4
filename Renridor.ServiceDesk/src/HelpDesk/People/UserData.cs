/*
 * Holds the personal and contact details of a user or template, plus the business units and
 * categories it belongs to, and copies them onto a new user. Categories sit behind AddCategory and
 * ClearCategories, and business units are added through AddBusinessUnit; both Add methods skip an
 * item already present. User reads BusinessUnits on its first save to become a member of each
 * unit.
 */
using System.Collections.Generic;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// The details of a user, and of the users a user or contact template makes.
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// The list BusinessUnits hands out. User.AboutToBePersisted walks it on a first save and
        /// adds the user to every unit in it.
        /// </summary>
        private IList<BusinessUnit> _businessUnits = new List<BusinessUnit>();
        private IList<Category> _categories = new List<Category>();

        public virtual string FirstName { get; set; }
        public virtual string LastName { get; set; }
        public virtual string Email { get; set; }
        public virtual string Description { get; set; }
        public virtual string Title { get; set; }
        public virtual string Office { get; set; }
        public virtual string WebPage { get; set; }
        public virtual string Street { get; set; }
        public virtual string PoBox { get; set; }
        public virtual string City { get; set; }
        public virtual string StateProvince { get; set; }
        public virtual string ZipPostalCode { get; set; }
        public virtual string TelephoneNumber { get; set; }
        public virtual string TelephoneHome { get; set; }
        public virtual string TelephoneMobile { get; set; }
        public virtual string TelephonePage { get; set; }
        public virtual string TelephoneFax { get; set; }
        public virtual string CustomData { get; set; }
        public virtual bool ReceiveEmails { get; set; }
        public virtual BusinessUnit PrimaryBusinessUnit { get; set; }
        public virtual CountryRegion CountryRegion { get; set; }
        public virtual Language Language { get; set; }

        /// <summary>
        /// Returns the stored list itself, so an item added straight to it bypasses the duplicate
        /// check in AddBusinessUnit.
        /// </summary>
        public virtual IList<BusinessUnit> BusinessUnits
        {
            get { return _businessUnits; }
        }

        /// <summary>
        /// Gives a new user the details a template holds.
        /// </summary>
        internal void CopyTo(UserData target)
        {
            // Overwrites each field below on the target, nulls included; BusinessUnits, CustomData
            // and Language are not copied.
            target.FirstName = FirstName;
            target.LastName = LastName;
            target.Email = Email;
            target.Description = Description;
            target.Title = Title;
            target.Office = Office;
            target.WebPage = WebPage;
            target.Street = Street;
            target.PoBox = PoBox;
            target.City = City;
            target.StateProvince = StateProvince;
            target.ZipPostalCode = ZipPostalCode;
            target.TelephoneNumber = TelephoneNumber;
            target.TelephoneHome = TelephoneHome;
            target.TelephoneMobile = TelephoneMobile;
            target.TelephonePage = TelephonePage;
            target.TelephoneFax = TelephoneFax;
            target.ReceiveEmails = ReceiveEmails;
            target.PrimaryBusinessUnit = PrimaryBusinessUnit;
            target.CountryRegion = CountryRegion;
            // Categories are merged, not replaced: a target holding A, given a template with A and
            // B, ends with A and B once each.
            foreach (Category category in Categories)
                target.AddCategory(category);
        }

        public virtual IEnumerable<Category> Categories
        {
            get { return _categories; }
        }

        public virtual void AddCategory(Category category)
        {
            // A null and a category already held are ignored, so each category appears once.
            if (category != null && !_categories.Contains(category))
                _categories.Add(category);
        }

        public virtual void ClearCategories()
        {
            _categories.Clear();
        }

        public virtual void AddBusinessUnit(BusinessUnit businessUnit)
        {
            // The same unit added twice leaves a single entry.
            if (!_businessUnits.Contains(businessUnit))
                _businessUnits.Add(businessUnit);
        }
    }
}
