/*
 * Immutable snapshot of usage figures: an incident count, a last login time and a last incident
 * time (both of which may be null), and the modified and created times. The constructor copies
 * each argument into a readonly field and the properties only return them, so nothing changes
 * after construction.
 */
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    public class HelpdeskUsageStatistic
    {
        readonly long _incidentCount;
        readonly DateTime? _lastLogin;
        readonly DateTime? _lastIncidentCreatedOn;
        readonly DateTime _modifiedOn;
        readonly DateTime _createdOn;

        public HelpdeskUsageStatistic(long incidentCount, DateTime? lastLogin, DateTime? lastIncidentCreatedOn, DateTime modifiedOn, DateTime createdOn)
        {
            _incidentCount = incidentCount;
            _lastLogin = lastLogin;
            _lastIncidentCreatedOn = lastIncidentCreatedOn;
            _modifiedOn = modifiedOn;
            _createdOn = createdOn;
        }

        public long IncidentCount
        {
            get { return _incidentCount; }
        }

        public DateTime? LastLogin
        {
            get { return _lastLogin; }
        }

        public DateTime? LastIncidentCreatedOn
        {
            get { return _lastIncidentCreatedOn; }
        }

        public DateTime ModifiedOn
        {
            get { return _modifiedOn; }
        }

        public DateTime CreatedOn
        {
            get { return _createdOn; }
        }

    }
}
