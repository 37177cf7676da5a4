using System;
using System.Security.Cryptography;
using System.Text;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A user's password, kept as the upper-case hex SHA-1 of its text (the form the user rows
    /// hold). A password made for an NTLM-authenticated login matches any user's password.
    /// </summary>
    public class Password
    {
        private readonly string _hash;
        private readonly bool _ntlmAuthenticated;

        public Password(string plainText)
        {
            if (!string.IsNullOrEmpty(plainText))
            {
                using (SHA1 sha1 = SHA1.Create())
                {
                    _hash = BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(plainText))).Replace("-", "");
                }
            }
        }

        public Password(bool ntlmAuthenticated)
        {
            _ntlmAuthenticated = ntlmAuthenticated;
        }

        private Password(string hash, bool ntlmAuthenticated)
        {
            _hash = hash;
            _ntlmAuthenticated = ntlmAuthenticated;
        }

        internal static Password FromHash(string hash)
        {
            return new Password(hash, false);
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(_hash); }
        }

        /// <summary>
        /// True when this password, as given at login, opens the stored one.
        /// </summary>
        public bool Matches(Password stored)
        {
            return _ntlmAuthenticated || (!IsEmpty && string.Equals(_hash, stored._hash, StringComparison.OrdinalIgnoreCase));
        }

        public override string ToString()
        {
            return _hash ?? string.Empty;
        }
    }
}
