/*
 * Read-only holder of a help desk owner's name, email and creation time. Values are stored exactly
 * as given to the constructor, with no checks, so null strings pass through to the getters.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    using System;

    /// <summary>
    /// holds initialization information.
    /// </summary>
    public class HelpdeskOwnerInfo
    {
        private string _name;
        private string _email;
        private DateTime _createdOn;

        public HelpdeskOwnerInfo(string name, string email, DateTime createdOn)
        {
            this._name = name;
            this._email = email;
            this._createdOn = createdOn;
        }

        public string Name
        {
            get { return this._name; }
        }

        public string Email
        {
            get { return this._email; }
        }

        public DateTime CreatedOn
        {
            get { return this._createdOn; }
        }
    }
}
