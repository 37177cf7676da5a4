/*
 * Answers tag lookups against the data store in two ways. Parameterized HQL queries over TagImpl
 * and its EntityUserTaggingInfo links find tags for a single tagged entity. Hand-built SQL over
 * the Tags_UserTagEntity, EntityInfo and Tags tables lists the entities carrying a tag and counts
 * tag usage. The SQL methods share one pattern: read "maxresults" into a TOP prefix or a LIMIT
 * suffix depending on PostgresServerEnabled, append the clauses GenerateFilter builds from the
 * same NameValueCollection, and hand the text to DataRepository.Find. The usage-count methods
 * UNION one SELECT per entity type, joining the entity's own table to drop deleted rows when a
 * table binding exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Environment;
using Renridor.ServiceDesk.HelpDesk;


namespace Renridor.ServiceDesk.Automation.Tagging
{
    /// <summary>
    /// Repository for the Tag entity.
    /// </summary>
    [Serializable, Component(Name="Automation.TagRepository")]
    public class TagRepository : NamedEntityRepositoryBase<ITag>
    {
        /// <summary>
        /// HQL used by GetAllTagsForTaggedEntityByUser; callers must bind :user, :entitytype and
        /// :entityid. DISTINCT collapses repeated tag rows when several tagging-info rows link the
        /// same tag, user and entity.
        /// </summary>
        private const string FindTagsForUserAndTaggedEntity =
        @"SELECT DISTINCT tag
              FROM TagImpl tag
              LEFT JOIN tag.EntityUserTaggingInfo tagInfo
              WHERE (tagInfo.User = :user)
                    AND (tagInfo.TaggedEntity.EntityType = :entitytype)
                    AND (tagInfo.TaggedEntity.EntityID = :entityid)";

        /// <summary>
        /// Creates the repository on top of the given data repository.
        /// </summary>
        public TagRepository(IDataRepository dataRepository) : base(dataRepository, typeof(TagImpl), "Name")
        {
        }

        /// <summary>
        /// Builds a chain of " AND (...)" clauses from the recognised keys datatimerange,
        /// visibility, userID and entitytype, returning an empty string when none are present.
        /// Every clause starts with AND, so the result must follow an existing WHERE condition. The
        /// clauses name the aliases te and ei, so the surrounding query must define both.
        /// </summary>
        public static string GenerateFilter(NameValueCollection parameters)
        {

            string sql = string.Empty;

            if (parameters["datatimerange"] != null)
            {
                IDateTimeProvider timeProvider = IoC.Container.Resolve<IDateTimeProvider>();
                DateTime now = timeProvider.CurrentTime;
                // Copies the current time without its sub-second part; the hour, minute and second
                // kept here are dropped later when the bound is formatted as a date.
                DateTime cleanNow = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

                // dtrange is the lower bound of the range. Because it is written as yyyy-MM-dd and
                // compared with a strict greater-than, only its date part affects the query.
                DateTime dtrange = cleanNow;

                if (parameters["datatimerange"] == "Today")
                {
                    dtrange = cleanNow - TimeSpan.FromDays(0);
                }
                else if (parameters["datatimerange"] == "Yesterday")
                {
                    // Yesterday also adds an upper bound of today's date, so rows must fall before
                    // today and after the date one day back.
                    sql += string.Format(" AND (te.TimeStamp < '{0}')", cleanNow.ToString("yyyy-MM-dd"));
                    dtrange = cleanNow - TimeSpan.FromDays(1);
                }
                else if (parameters["datatimerange"] == "Last2Days")
                {
                    dtrange = cleanNow - TimeSpan.FromDays(2);
                }
                else if (parameters["datatimerange"] == "Last7Days")
                {
                    dtrange = cleanNow - TimeSpan.FromDays(7);
                }
                else if (parameters["datatimerange"] == "ThisMonth")
                {
                    // ThisMonth starts at the first day of the current month, whatever the current
                    // day is.
                    dtrange = new DateTime(now.Year, now.Month, 1);
                }
                else if (parameters["datatimerange"] == "Last30Days")
                {
                    dtrange = cleanNow - TimeSpan.FromDays(30);
                }
                else if (parameters["datatimerange"] == "LastMonth")
                {
                    // cleanNow is reset to the first of the current month so it can serve as the
                    // exclusive upper bound added below.
                    cleanNow = new DateTime(now.Year, now.Month, 1);

                    // January must roll back to December of the previous year, because now.Month -
                    // 1 would be 0 and the DateTime constructor rejects a month of 0.
                    if (now.Month == 1)
                    {
                        dtrange = new DateTime(now.Year - 1, 12, 1);
                    }
                    else
                    {
                        dtrange = new DateTime(now.Year, now.Month - 1, 1);
                    }

                    sql += string.Format(" AND (te.TimeStamp < '{0}')", cleanNow.ToString("yyyy-MM-dd"));

                }
                else if (parameters["datatimerange"] == "Last3Month")
                {
                    // The month-based ranges use fixed day counts (90, 180, 365) rather than
                    // calendar months.
                    dtrange = cleanNow - TimeSpan.FromDays(90);
                }
                else if (parameters["datatimerange"] == "Last6Month")
                {
                    dtrange = cleanNow - TimeSpan.FromDays(180);
                }
                else if (parameters["datatimerange"] == "Last12Month")
                {
                    dtrange = cleanNow - TimeSpan.FromDays(365);
                }
                else
                { // default setting
                    // Any unrecognised range value falls back to the same 30-day window as
                    // Last30Days.
                    dtrange = cleanNow - TimeSpan.FromDays(30);
                }

                string dtrangeStr = dtrange.ToString("yyyy-MM-dd");
                // The lower bound is appended for every datatimerange value, including the default
                // case.
                sql += string.Format(" AND (te.TimeStamp > '{0}')", dtrangeStr);

            }

            // Visibility values other than "public" and "private" add no clause.
            if (parameters["visibility"] != null)
            {
                if (parameters["visibility"] == "public")
                {
                    sql += " AND (te.IsPublic = 'True')";
                }
                else if (parameters["visibility"] == "private")
                {
                    sql += " AND (te.IsPublic = 'False')";
                }
            }

            if (parameters["userID"] != null)
            {
                long userId;
                // A userID that does not parse as a long is ignored, and only the parsed number is
                // written into the SQL text.
                if (long.TryParse(parameters["userID"], out userId))
                {
                    sql += string.Format(" AND (te.UserID = {0})", userId);
                }
            }

            if (parameters["entitytype"] != null)
            {
                // A value of 0 from the label lookup adds no entity-type clause; any other value
                // is written as its integer.
                int et = (int)EntityTypeLabels.GetByName(parameters["entitytype"]);
                if (et != 0)
                {
                    sql += string.Format(" AND (ei.EntityType = {0})", et);
                }
            }

            return sql;

        }
        /// <summary>
        /// Finds all tags for the tagged entity provided that belong to the user or are public
        /// </summary>
        public virtual IQueryResult GetAllTagsForTaggedEntityWithUser(IEntity taggedEntity, EntityType taggedEntityType, User user)
        {
            // Unlike the class constant, the OR condition also returns tags that any user marked
            // public on this entity.
            string findTagsForUserOrPublicAndTaggedEntity =
                @"SELECT DISTINCT tag
              FROM TagImpl tag
              LEFT JOIN tag.EntityUserTaggingInfo tagInfo
              WHERE ((tagInfo.User = :user) OR (tagInfo.IsPublic = 'True'))
                    AND (tagInfo.TaggedEntity.EntityType = :entitytype)
                    AND (tagInfo.TaggedEntity.EntityID = :entityid)";

            // HqlQuery takes alternating parameter names and values; the entity type is bound as
            // its int value to match the stored column.
            IDataQuery tagQuery =
                new HqlQuery(
                    findTagsForUserOrPublicAndTaggedEntity,
                    "user", user, 
                    "entitytype", (int)taggedEntityType, 
                    "entityid", taggedEntity.ID);

            return this.DataRepository.Find(tagQuery);
        }


        /// <summary>
        /// Finds all tags for the tagged entity provided, without any regards to the tags creator and only if they are public
        /// </summary>
        public virtual IQueryResult GetPublicTagsForTaggedEntity(IEntity entity, EntityType type)
        {
            // This query has no DISTINCT and uses an inner join, so a tag that several users
            // tagged publicly on the entity can be returned more than once.
            string findTagsForPublicAndTaggedEntity =
                @"SELECT tag
              FROM TagImpl tag
              JOIN tag.EntityUserTaggingInfo tagInfo
              WHERE (tagInfo.IsPublic = 'True')
                    AND (tagInfo.TaggedEntity.EntityType = :entitytype)
                    AND (tagInfo.TaggedEntity.EntityID = :entityid)";

            IDataQuery tagQuery =
                new HqlQuery(
                    findTagsForPublicAndTaggedEntity,                    
                    "entitytype", (int)type, 
                    "entityid", entity.ID);

            return this.DataRepository.Find(tagQuery);
        }


        /// <summary>
        /// Finds all tags for the tagged entity provided and a specific user, only if they are public
        /// </summary>
        public virtual IQueryResult GetPublicTagsForTaggedEntityByUser(IEntity taggedEntity, EntityType taggedEntityType, User user)
        {
            // Combines the user condition with IsPublic = 'True', so only this user's public
            // taggings are returned.
            string findTagsForPublicUserAndTaggedEntity =
                @"SELECT DISTINCT tag
              FROM TagImpl tag
              LEFT JOIN tag.EntityUserTaggingInfo tagInfo
              WHERE (tagInfo.User = :user)
                    AND (tagInfo.TaggedEntity.EntityType = :entitytype)
                    AND (tagInfo.TaggedEntity.EntityID = :entityid)" +
                    "AND (tagInfo.IsPublic = 'True')";

            IDataQuery tagQuery =
                new HqlQuery(
                    findTagsForPublicUserAndTaggedEntity,
                    "user", user,
                    "entitytype", (int)taggedEntityType,
                    "entityid", taggedEntity.ID);

            return this.DataRepository.Find(tagQuery);
        }


        /// <summary>
        /// Finds all tags for the tagged entity provided and a specific user, only if they are private
        /// </summary>
        public virtual IQueryResult GetPrivateTagsForTaggedEntityByUser(IEntity taggedEntity, EntityType taggedEntityType, User user)
        {
            // Same shape as the public variant but with IsPublic = 'False', returning only this
            // user's private taggings.
            string findTagsForPrivateUserAndTaggedEntity =
                @"SELECT DISTINCT tag
              FROM TagImpl tag
              LEFT JOIN tag.EntityUserTaggingInfo tagInfo
              WHERE (tagInfo.User = :user)
                    AND (tagInfo.TaggedEntity.EntityType = :entitytype)
                    AND (tagInfo.TaggedEntity.EntityID = :entityid)" +
                    "AND (tagInfo.IsPublic = 'False')";

            IDataQuery tagQuery =
                new HqlQuery(
                    findTagsForPrivateUserAndTaggedEntity,
                    "user", user,
                    "entitytype", (int)taggedEntityType,
                    "entityid", taggedEntity.ID);

            return this.DataRepository.Find(tagQuery);
        }


        /// <summary>
        /// Returns a query result of all the tags for the tagged entity and a given user combination.
        /// </summary>
        /// <param name="entity">Tagged entity</param>
        /// <param name="type">Type of the tagged entity</param>
        /// <param name="user">User</param>
        /// <returns>IQueryResult of tags</returns>
        public IQueryResult GetAllTagsForTaggedEntityByUser(IEntity entity, EntityType type, User user)
        {
            // Reuses the class constant, which has no visibility condition, so both public and
            // private taggings by the user are returned.
            IDataQuery tagQuery =
                new HqlQuery(
                    FindTagsForUserAndTaggedEntity,
                    "user", user,
                    "entitytype", (int)type,
                    "entityid", entity.ID);

            return this.DataRepository.Find(tagQuery);
        }

        /// <summary>
        /// Looks for all entities given a tag
        /// </summary>
        public IQueryResult GetAllEntitiesForTag(string tagString, NameValueCollection parameters)
        {
            // When no tag has this name, the cast yields null and 0 is bound as the tag ID below.
            TagImpl tag = GetByName(tagString) as TagImpl;

            // The query already fixes te.IsPublic = 'True', so the visibility key is removed
            // before GenerateFilter runs. This changes the caller's collection, which no longer
            // holds the key after the call.
            parameters.Remove("visibility");
            string topStr = string.Empty;
            string limitStr = string.Empty;
            string maxResults = parameters.Get("maxresults");
            int top;

            // TOP (LIMIT on PostgreSQL) is added only when maxresults parses as an int; a missing or
            // non-numeric value returns every matching row.
            if (int.TryParse(maxResults, out top))
            {
                if (PostgresServerEnabled)
                    limitStr = " LIMIT " + top;
                else
                    topStr = "TOP " + top;
            }

            // topStr sits right after SELECT and limitStr at the very end, so only one of them is
            // non-empty for a given server. The filter clauses follow the fixed tag and public
            // conditions.
            string hqlQuery =
                "SELECT "+topStr+" ei.EntityType AS EntityType, ei.EntityID as ID" +
                @"
                FROM EntityInfo ei
                JOIN Tags_UserTagEntity te ON ei.EntityInfoID = te.EntityInfoID
                WHERE (te.TagID = :tagid) AND (te.IsPublic = 'True')" + GenerateFilter(parameters) + limitStr;

            return this.DataRepository.Find(new SqlQuery(hqlQuery, "tagid", (tag != null) ? tag.ID : 0));
        }

        /// <summary>
        /// Looks for all entities given a tag
        /// </summary>
        public IQueryResult GetAllEntitiesForTagByUser(string tagString, User user, NameValueCollection parameters)
        {
            // This variant keeps the visibility key, so the caller can narrow the result to this
            // user's public or private taggings.
            TagImpl tag = GetByName(tagString) as TagImpl;
            string topStr = string.Empty;
            string limitStr = string.Empty;
            string maxResults = parameters.Get("maxresults");
            int top;

            if (int.TryParse(maxResults, out top))
            {
                if (PostgresServerEnabled)
                    limitStr = " LIMIT " + top;
                else
                    topStr = "TOP " + top;
            }

            // The tag ID (0 when the name is unknown) and the user ID are formatted into the text
            // rather than bound as parameters.
            string hqlQuery = string.Format(
                "SELECT "+topStr+@" ei.EntityType AS EntityType, ei.EntityID as ID
                FROM EntityInfo ei
                JOIN Tags_UserTagEntity te ON ei.EntityInfoID = te.EntityInfoID
                WHERE (te.TagID = {0})
                      AND (te.UserID = {1})", (tag != null) ? tag.ID : 0, user.ID);

            hqlQuery += GenerateFilter(parameters) + limitStr;

            // No parameters are passed because every value is already part of the SQL text.
            return this.DataRepository.Find(new SqlQuery(hqlQuery));
        }
        /// <summary>
        /// Gets numer of times a tag has been used in the system.
        /// </summary>
        public IQueryResult GetAllTagsFilterDeleted(NameValueCollection parameters)
        {
            // For example, maxresults "10" yields "TOP 10" after SELECT on SQL Server or " LIMIT
            // 10" at the end on PostgreSQL; a missing value adds neither.
            string topStr = string.Empty;
            string limitStr = string.Empty;
            string maxResults = parameters.Get("maxresults");
            int top;

            if (int.TryParse(maxResults, out top))
            {
                if (PostgresServerEnabled)
                    limitStr = " LIMIT " + top;
                else
                    topStr = "TOP " + top;
            }

            // The opening parenthesis begins a derived table that is closed and aliased res when
            // the outer query is appended below.
            string sql = "SELECT " + topStr + " t.Name, COUNT(*) as UsageCount, t.CreatedOn as CreatedOn FROM (";

            // Only public taggings are counted, so the visibility key is removed before the filter
            // is generated, again altering the caller's collection.
            parameters.Remove("visibility");
            string strFilter = GenerateFilter(parameters);

            EntityType[] tablesArray = EntityTypeSQLBindings.GetAllTypes();

            bool first = true;
            // Each entity type contributes one SELECT of (TagID, EntityInfoID) pairs, and the same
            // strFilter is appended to every branch.
            foreach (EntityType tableType in tablesArray)
            {
                if (first) { first = false; }
                else
                {
                    // UNION rather than UNION ALL removes duplicate (TagID, EntityInfoID) pairs
                    // across the branches before counting.
                    sql += "UNION ";
                }

                // Types without a table binding cannot be checked for a Deleted flag, so all their
                // public taggings count.
                if (EntityTypeSQLBindings.GetTableBindingFor(tableType) == null)
                {
                    sql +=
                        string.Format(
                        @"SELECT te.TagID, te.EntityInfoID
	                           FROM Tags_UserTagEntity te
	                           JOIN EntityInfo ei ON ei.EntityInfoID = te.EntityInfoID
	                           WHERE (ei.EntityType = {0}) AND (te.IsPublic = 'True')"+strFilter, (int)tableType);

                }
                else
                {
                    // With a binding, the entity's own table is joined on its ID column so that
                    // rows with Deleted = 'False' are the only ones kept.
                    sql +=
                    string.Format(
                    @"SELECT te.TagID, te.EntityInfoID
	                        FROM Tags_UserTagEntity te
	                        JOIN EntityInfo ei ON ei.EntityInfoID = te.EntityInfoID
	                        JOIN {0} ent ON ent.{1} = ei.EntityID
	                        WHERE (ei.EntityType = {2}) AND (ent.Deleted = 'False') AND (te.IsPublic = 'True')"+strFilter,
                    EntityTypeSQLBindings.GetTableBindingFor(tableType), EntityTypeSQLBindings.GetTableIDColumnFor(tableType), (int)tableType);
                }

            }

            string havingStr = string.Empty;
            string whereStr = string.Empty;
            List<object> queryParameters = new List<object>();
            // first is reused to record whether the outer WHERE keyword has been written yet.
            first = true;
            if (parameters["name"] != null)
            {
                first = false;
                whereStr = " WHERE (Name=:name) ";
                // queryParameters collects alternating names and values in the shape SqlQuery
                // takes.
                queryParameters.Add("name");
                queryParameters.Add(parameters["name"]);
            }

            if (parameters["textsearch"] != null)
            {
                if (first)
                {
                    first = false;
                    whereStr = " WHERE (t.Name LIKE :textsearch) ";
                }
                else
                {
                    whereStr += " AND (t.Name LIKE :textsearch) ";
                }
                queryParameters.Add("textsearch");
                // The search text is wrapped in % for a substring match, so "net" also matches
                // "network".
                queryParameters.Add("%" + parameters["textsearch"] + "%");
            }

            if (parameters["usagecount"] != null)
            {
                int usageCount;
                if (int.TryParse(parameters["UsageCount"], out usageCount))
                {
                    // The usage count is compared exactly, so usagecount=3 produces HAVING
                    // (COUNT(*)=3).
                    havingStr = string.Format(" HAVING (COUNT(*)={0}) ", usageCount);
                }
            }

            // COUNT(*) counts the distinct tagged entities left after the UNION for each tag name
            // and creation date. The outer WHERE applies to tag names, and HAVING applies to the
            // counts.
            sql += ") as res JOIN Tags t ON t.TagID = res.TagID "+whereStr+" GROUP BY t.Name, t.CreatedOn"+havingStr+limitStr;

            return this.DataRepository.Find(new SqlQuery(sql, queryParameters.ToArray()));
        }


        /// <summary>
        /// Gets numer of times a tag has been used in the system from an user.
        /// </summary>
        public IQueryResult GetAllTagsFromUserFilterDeleted(User user, NameValueCollection parameters)
        {
            // The visibility key is kept here, so the generated filter may restrict the count to
            // this user's public or private taggings.
            string strFilter = GenerateFilter(parameters);

            string topStr = string.Empty;
            string limitStr = string.Empty;
            string maxResults = parameters.Get("maxresults");
            int top;

            if (int.TryParse(maxResults, out top))
            {
                if (PostgresServerEnabled)
                    limitStr = " LIMIT " + top;
                else
                    topStr = "TOP " + top;
            }

            string sql = "SELECT " + topStr + " t.Name, COUNT(*) as UsageCount, t.CreatedOn as CreatedOn FROM (";

            // Each branch references :userid, which is bound once when the query is run.
            EntityType[] tablesArray = EntityTypeSQLBindings.GetAllTypes();

            bool first = true;
            foreach (EntityType tableType in tablesArray)
            {
                if (first) { first = false; }
                else
                {
                    sql += "UNION ";
                }

                // Without a table binding, taggings of this type are counted whether or not the
                // entity is deleted.
                if (EntityTypeSQLBindings.GetTableBindingFor(tableType) == null)
                {
                    sql +=
                        string.Format(
                        @"SELECT te.TagID, te.EntityInfoID
	                           FROM Tags_UserTagEntity te
	                           JOIN EntityInfo ei ON ei.EntityInfoID = te.EntityInfoID
	                           WHERE (ei.EntityType = {0}) AND (te.UserID = :userid) "+strFilter, (int)tableType);

                }
                else
                {
                    // With a binding, the entity table is joined so that the user's taggings of
                    // deleted entities are excluded.
                    sql +=
                    string.Format(
                    @"SELECT te.TagID, te.EntityInfoID
	                        FROM Tags_UserTagEntity te
	                        JOIN EntityInfo ei ON ei.EntityInfoID = te.EntityInfoID
	                        JOIN {0} ent ON ent.{1} = ei.EntityID
	                        WHERE (ei.EntityType = {2}) AND (te.UserID = :userid) AND (ent.Deleted = 'False' "+strFilter+")",
                    EntityTypeSQLBindings.GetTableBindingFor(tableType), EntityTypeSQLBindings.GetTableIDColumnFor(tableType), (int)tableType);
                }

            }

            sql += ") as res JOIN Tags t ON t.TagID = res.TagID GROUP BY t.Name, t.CreatedOn" + limitStr;

            // One userid value serves every UNION branch that names :userid.
            return this.DataRepository.Find(new SqlQuery(sql, "userid", user.ID));
        }


        /// <summary>
        /// PostgreSQL takes LIMIT at the end where MS SQL takes TOP after SELECT.
        /// </summary>
        private static bool PostgresServerEnabled
        {
            // The provider is resolved from the container on every read, so each query-building
            // call consults it afresh.
            get { return IoC.Container.Resolve<IPostgresServerInfoProvider>().PostgresServerEnabled; }
        }

        /// <summary>
        /// Passes the tag directly to the underlying data repository.
        /// </summary>
        public void Add(TagImpl tag)
        {
            this.DataRepository.Add(tag);
        }


    }
}
