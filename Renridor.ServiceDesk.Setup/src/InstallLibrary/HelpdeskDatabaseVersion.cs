/*
 * Holds a four-part database version (major.minor.build.revision), built from integers or parsed
 * from a dotted string, and orders versions numerically part by part. CompareTo is the single
 * source of ordering: Equals delegates to it, and GetHashCode hashes the dotted text, so versions
 * that compare equal also hash alike. CurrentVersion builds a fresh instance on every read.
 * SQLInfo uses these comparisons to decide whether a database's stored version lies inside the
 * range it accepts.
 */
using System;

namespace Renridor.ServiceDesk.InstallLibrary
{
    public class HelpdeskDatabaseVersion : IComparable<HelpdeskDatabaseVersion>
    {
        /// <summary>
        /// Set only by the constructors and exposed through getters alone, so an instance never
        /// changes after construction.
        /// </summary>
        private int _major, _minor, _buildNumber, _revision;

        public HelpdeskDatabaseVersion(int major, int minor, int buildNumber, int revision)
        {
            _major = major;
            _minor = minor;
            _buildNumber = buildNumber;
            _revision = revision;
        }

        public HelpdeskDatabaseVersion(string version)
        {
            // Split runs outside the try, so a null string fails with NullReferenceException
            // rather than the wrapped message below.
            string[] tokens = version.Split('.');
            // Fewer than four parts (IndexOutOfRange) or a non-numeric part (FormatException) both
            // become one generic Exception with the cause dropped; parts beyond the fourth are
            // ignored, so "5.0.11.0.9" parses as 5.0.11.0.
            try
            {
                _major = int.Parse(tokens[0]);
                _minor = int.Parse(tokens[1]);
                _buildNumber = int.Parse(tokens[2]);
                _revision = int.Parse(tokens[3]);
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
        /// Each read returns a new object, so compare it with Equals or CompareTo rather than ==,
        /// which compares references.
        /// </summary>
        public static HelpdeskDatabaseVersion CurrentVersion
        {
            get { return new HelpdeskDatabaseVersion("5.0.11.0"); }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is HelpdeskDatabaseVersion))
            {
                return false;
            }
            HelpdeskDatabaseVersion version = (HelpdeskDatabaseVersion)obj;
            // Two distinct instances holding the same numbers are Equals.
            return CompareTo(version) == 0;
        }

        /// <summary>
        /// Equal versions produce the same dotted text and therefore the same hash, which keeps
        /// this consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public int CompareTo(HelpdeskDatabaseVersion version)
        {
            if (_major < version.Major ||
                _major == version.Major && _minor < version.Minor ||
                _major == version.Major && _minor == version.Minor && _buildNumber < version.BuildNumber ||
                _major == version.Major && _minor == version.Minor && _buildNumber == version.BuildNumber && _revision < version.Revision)
            {
                return -1;
            }
            else if (_major == version.Major && _minor == version.Minor && _buildNumber == version.BuildNumber && _revision == version.Revision)
            {
                return 0;
            }
            else if (_major > version.Major ||
                _major == version.Major && _minor > version.Minor ||
                _major == version.Major && _minor == version.Minor && _buildNumber > version.BuildNumber ||
                _major == version.Major && _minor == version.Minor && _buildNumber == version.BuildNumber && _revision > version.Revision)
            {
                return 1;
            }
            return 0;
        }
    }
}
