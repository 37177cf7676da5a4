namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A deleted row keeps its unique values (user name, e-mail) with a mark naming its ID, so that
    /// a new row may take them; restoring it takes the mark off again.
    /// </summary>
    public static class DeleatableHelper
    {
        private const string DeletedMark = "#deleted#";

        public static string Mark(string value, EntityWithHistory owner)
        {
            return string.IsNullOrEmpty(value) || value.EndsWith(DeletedMark + owner.ID) ? value : value + DeletedMark + owner.ID;
        }

        public static string Reset(string value, EntityWithHistory owner)
        {
            return value != null && value.EndsWith(DeletedMark + owner.ID) ? value.Substring(0, value.Length - (DeletedMark + owner.ID).Length) : value;
        }
    }
}
