## The global search of SearchService (NVelocity template, rendered by SearchQueryLoader).
## Values: authenticated_user_id (absent when nobody is signed in), exclude_hidden, search_users,
## search_tags, is_postgres; plain_conditions, tag_conditions and mytag_conditions list the numbers N
## of the query parameters SearchParameters.GenerateQueryParameters names: contains{N}d, like{N}d and
## user{N}d for a plain word, tagName{N}d for a tag. Every condition must hold.
## Each row found is (EntityType, ID, Title), EntityType numbered as HelpDesk.EntityType.
SELECT found.EntityType, found.ID, found.Title FROM (
    SELECT 1 AS EntityType, i.IncidentID AS ID, i.Title AS Title
    FROM Incident i
    WHERE (i.Deleted = 'False')
#if($exclude_hidden)
        AND (i.ContactID = #if($authenticated_user_id)$authenticated_user_id#else 0#end)
#end
#foreach($n in $plain_conditions)
        AND (LOWER(i.Title) LIKE LOWER(:like${n}d) OR LOWER(i.Description) LIKE LOWER(:like${n}d)
#if($is_postgres)
            OR to_tsvector('simple', CONCAT(i.Title, ' ', i.Description)) @@ websearch_to_tsquery('simple', :contains${n}d))
#else
            OR CONTAINS((i.Title, i.Description), :contains${n}d))
#end
#end
#if($search_users)
    UNION ALL
    SELECT 2 AS EntityType, u.UserID AS ID, CONCAT(u.FirstName, ' ', u.LastName) AS Title
    FROM Users u
    WHERE (u.Deleted = 'False')
#foreach($n in $plain_conditions)
        AND (LOWER(u.UserName) LIKE LOWER(:user${n}d) OR LOWER(u.FirstName) LIKE LOWER(:user${n}d)
            OR LOWER(u.LastName) LIKE LOWER(:user${n}d) OR LOWER(u.Email) LIKE LOWER(:user${n}d))
#end
#end
) found
WHERE (1 = 1)
#if($search_tags)
## tag: a public tag, or one the signed-in user keeps private; mytag: a tag the signed-in user set.
#foreach($n in $tag_conditions)
    AND EXISTS (SELECT te.TagID FROM Tags_UserTagEntity te
        JOIN Tags t ON t.TagID = te.TagID
        JOIN EntityInfo ei ON ei.EntityInfoID = te.EntityInfoID
        WHERE (ei.EntityType = found.EntityType) AND (ei.EntityID = found.ID) AND (t.Name = :tagName${n}d)
            AND ((te.IsPublic = 'True')#if($authenticated_user_id) OR (te.UserID = $authenticated_user_id)#end))
#end
#foreach($n in $mytag_conditions)
    AND EXISTS (SELECT te.TagID FROM Tags_UserTagEntity te
        JOIN Tags t ON t.TagID = te.TagID
        JOIN EntityInfo ei ON ei.EntityInfoID = te.EntityInfoID
        WHERE (ei.EntityType = found.EntityType) AND (ei.EntityID = found.ID) AND (t.Name = :tagName${n}d)
            AND (te.UserID = #if($authenticated_user_id)$authenticated_user_id#else 0#end))
#end
#end
ORDER BY found.EntityType, found.ID
