/*
 * Help-desk settings are stored as text in Option rows, each keyed by a fixed setting number, and
 * each typed property maps to one number. Reads go through Get, which looks the row up by that
 * number. GetLong and GetBool parse the text with the invariant culture and fall back to 0 or
 * false when the row is missing or the text does not parse. Writes go through Set, which turns the
 * value into invariant text and then either changes the loaded row or adds a new one. No property
 * uses number 9.
 */
using System;
using System.Globalization;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.Configuration
{
    /// <summary>
    /// One row of the Options table: a setting's value as text, under the setting's number.
    /// </summary>
    [Component]
    public class Option : IEntity
    {
        /// <summary>
        /// The ID is the setting number itself, so two properties must never share a number.
        /// </summary>
        public virtual long ID { get; set; }
        public virtual string Value { get; set; }

        public virtual bool IsNew
        {
            // Always false, including for a row that Set has just built and is about to add.
            get { return false; }
        }
    }

    /// <summary>
    /// The help desk's settings, kept in the Options table (9 is the SMTP server the instance
    /// manager writes). A setting that has no row reads as empty, 0 or false.
    /// </summary>
    [Component]
    public class OptionsService
    {
        /// <summary>
        /// Every Get and Set makes its own lookup through this repository. Nothing is cached
        /// between calls, so a read always sees the row's current value.
        /// </summary>
        private readonly IDataRepository _dataRepository;

        public OptionsService(IDataRepository dataRepository)
        {
            _dataRepository = dataRepository;
        }

        /// <summary>
        /// Each property is bound to a fixed row number. Changing a number makes the property read
        /// and write a different row, so existing stored values would no longer be found. Numbers 1
        /// to 8 and 10 to 25 are used.
        /// </summary>
        public virtual string HelpDeskTitle { get { return Get(1); } set { Set(1, value); } }
        public virtual string HelpDeskUrl { get { return Get(2); } set { Set(2, value); } }
        public virtual string WelcomeMessage { get { return Get(3); } set { Set(3, value); } }
        public virtual string DateTimeFormat { get { return Get(4); } set { Set(4, value); } }
        public virtual bool OverrideDateTimeFormat { get { return GetBool(5); } set { Set(5, value); } }
        public virtual string TimeZone { get { return Get(6); } set { Set(6, value); } }
        public virtual int GmtZoneIndex { get { return (int)GetLong(7); } set { Set(7, value); } }
        public virtual long LogLevel { get { return GetLong(8); } set { Set(8, value); } }
        public virtual long DefaultLanguage { get { return GetLong(10); } set { Set(10, value); } }
        public virtual long DefaultNamespace { get { return GetLong(11); } set { Set(11, value); } }
        public virtual long DefaultServiceLevel { get { return GetLong(12); } set { Set(12, value); } }
        public virtual long DefaultEmailAccount { get { return GetLong(13); } set { Set(13, value); } }
        public virtual long ReportUser { get { return GetLong(14); } set { Set(14, value); } }
        public virtual bool SchedulerEnabled { get { return GetBool(15); } set { Set(15, value); } }
        public virtual long CreateUserEmailTemplate { get { return GetLong(16); } set { Set(16, value); } }
        public virtual long UpdateUserEmailTemplate { get { return GetLong(17); } set { Set(17, value); } }
        public virtual long ResetPasswordEmailTemplate { get { return GetLong(18); } set { Set(18, value); } }
        public virtual long RegisterContactTemplate { get { return GetLong(19); } set { Set(19, value); } }
        public virtual long NewUserRegisteredEmailTemplate { get { return GetLong(20); } set { Set(20, value); } }
        public virtual bool EnableResetPasswordEmailNotification { get { return GetBool(21); } set { Set(21, value); } }
        public virtual bool EnableRegisterContactNotification { get { return GetBool(22); } set { Set(22, value); } }
        public virtual bool EnableNewUserRegisteredEmailNotification { get { return GetBool(23); } set { Set(23, value); } }
        public virtual int MaxUploadAttachmentFileSize { get { return (int)GetLong(24); } set { Set(24, value); } }
        public virtual string AcceptableAttachmentFileExtensions { get { return Get(25); } set { Set(25, value); } }

        public virtual ValidationResult ValidateForCheckin()
        {
            return new ValidationResult();
        }

        private string Get(long id)
        {
            // A missing row gives null text instead of failing, so every unset setting starts out
            // as null.
            Option option = (Option)_dataRepository.GetByID(typeof(Option), id);
            return option == null ? null : option.Value;
        }

        private long GetLong(long id)
        {
            long value;
            // Only whole numbers in invariant form are accepted, with an optional sign and
            // surrounding spaces. For example, "42" gives 42, while "4.2", "abc", null, or a
            // number beyond long's range all give 0.
            return long.TryParse(Get(id), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private bool GetBool(long id)
        {
            bool value;
            // The text is accepted as "true" or "false" in any letter case, and anything else
            // reads as false. For example, "1" or null give false.
            return bool.TryParse(Get(id), out value) && value;
        }

        private void Set(long id, object value)
        {
            Option option = (Option)_dataRepository.GetByID(typeof(Option), id);
            // The invariant form round-trips with the getters. A true value is written as "True",
            // which GetBool reads back. Numbers are written without group separators, so GetLong
            // can parse them. A null value stores null text, which reads back as null, 0 or false.
            string text = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            if (option == null)
            {
                // The new row takes the setting number as its ID, so later reads find it through
                // GetByID.
                _dataRepository.Add(new Option { ID = id, Value = text });
            }
            else
            {
                // Only the loaded entity is changed here; no separate save call is made.
                option.Value = text;
            }
        }
    }
}
