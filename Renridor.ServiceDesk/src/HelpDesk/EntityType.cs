using System;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// The kinds of record that can be tagged; the number is what EntityInfo stores.
    /// 0 means no known type.
    /// </summary>
    public enum EntityType
    {
        Incident = 1,
        User = 2
    }

    /// <summary>
    /// Entity types by the names requests give them.
    /// </summary>
    public static class EntityTypeLabels
    {
        /// <summary>
        /// The type of the given name, case ignored; 0 for a name that is no type.
        /// </summary>
        public static EntityType GetByName(string name)
        {
            EntityType type;
            if (Enum.TryParse(name, true, out type) && Enum.IsDefined(typeof(EntityType), type))
                return type;
            return 0;
        }
    }

    /// <summary>
    /// The table and ID column that hold each entity type.
    /// </summary>
    public static class EntityTypeSQLBindings
    {
        public static EntityType[] GetAllTypes()
        {
            return new EntityType[] { EntityType.Incident, EntityType.User };
        }

        /// <summary>
        /// The table of the type, or null when it has none.
        /// </summary>
        public static string GetTableBindingFor(EntityType type)
        {
            switch (type)
            {
                case EntityType.Incident: return "Incident";
                case EntityType.User: return "Users";
                default: return null;
            }
        }

        public static string GetTableIDColumnFor(EntityType type)
        {
            switch (type)
            {
                case EntityType.Incident: return "IncidentID";
                case EntityType.User: return "UserID";
                default: return null;
            }
        }
    }
}
