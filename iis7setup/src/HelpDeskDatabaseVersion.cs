/*
 * Holds a four-part database version, built from four integers or parsed from a dotted string, and
 * orders versions field by field from major to revision. The setup form reads a version from a
 * database and compares it with CurrentVersion and a lower bound to decide whether an upgrade
 * applies. Equals reuses CompareTo, so two instances with the same four numbers are equal.
 */
using System;

namespace iis7setup
{
    public class HelpdeskDatabaseVersion : IComparable<HelpdeskDatabaseVersion>
    {
        private int _major;
        private int _minor;
        private int _buildNumber;
        private int _revision;

        public HelpdeskDatabaseVersion(int major, int minor, int buildNumber, int revision)
        {
            _major = major;
            _minor = minor;
            _buildNumber = buildNumber;
            _revision = revision;
        }

        /// <summary>
        /// Needs at least four dot-separated integer parts. Parts after the fourth are ignored, so
        /// "5.0.11.0.9" parses as 5.0.11.0. A missing part or non-numeric text is rethrown as a
        /// general Exception without the original error. A null string fails at Split, before the
        /// try, with its own exception.
        /// </summary>
        public HelpdeskDatabaseVersion(string version)
        {
            string[] versionParts = version.Split('.');

            try
            {
                _major = Int32.Parse(versionParts[0]);
                _minor = Int32.Parse(versionParts[1]);
                _buildNumber = Int32.Parse(versionParts[2]);
                _revision = Int32.Parse(versionParts[3]);
            }
            catch
            {
                throw new Exception("Database version string is invalid.");
            }
        }

        public int Major
        {
            get
            {
                return _major;
            }

        }

        public int Minor
        {
            get
            {
                return _minor;
            }
        }

        public int BuildNumber
        {
            get
            {
                return _buildNumber;
            }
        }

        public int Revision
        {
            get
            {
                return _revision;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", Major, Minor, BuildNumber, Revision);
        }

        /// <summary>
        /// Builds a new instance on every read, so no caller can alter a shared object.
        /// </summary>
        public static HelpdeskDatabaseVersion CurrentVersion
        {
            get
            {
                return new HelpdeskDatabaseVersion("5.0.11.0");
            }
        }

        /// <summary>
        /// Anything not of this type, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is HelpdeskDatabaseVersion))
            {
                return false;
            }

            return CompareTo((HelpdeskDatabaseVersion)obj) == 0;
        }

        #region IComparable<HelpdeskDatabaseVersion> Members

        public int CompareTo(HelpdeskDatabaseVersion version)
        {
            if (_major  < version.Major  || 
               (_major == version.Major && _minor       < version.Minor) || 
               (_major == version.Major && _minor       == version.Minor && _buildNumber < version.BuildNumber) ||
               (_major == version.Major && _minor       == version.Minor && _buildNumber == version.BuildNumber && _revision < version.Revision))
            {
                return -1;
            }

            else if (_major == version.Major && _minor == version.Minor && _buildNumber == version.BuildNumber && _revision == version.Revision)
            {
                return 0;
            }

            else if (_major > version.Major ||
                    (_major == version.Major && _minor       > version.Minor) ||
                    (_major == version.Major && _minor       == version.Minor && _buildNumber > version.BuildNumber) ||
                    (_major == version.Major && _minor       == version.Minor && _buildNumber == version.BuildNumber && _revision > version.Revision))
            {
                return 1;
            }

            return 0;
        }

        #endregion
    }
}
