/*
 * Maps a User entity to the resource fragment the web layer uses to link to it. It chooses between
 * contact and user URIs, and between live and deleted variants.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public static class HelperFunctions
    {
        public static Object GetResourceFromEntity_User(User user)
        {
            if (user == null)
            {
                // A null user yields a fragment built without a URI.
                return new UserResourceFragment();
            }

            // Contact users get contact URIs and every other User takes the user branch. In each
            // branch, Deleted picks the deleted-URI variant.
            if (user is ContactUser)
            {
                if (user.Deleted == true)
                {
                    return new ContactResourceFragment(new ContactByIdDeletedResourceURI(user.ID));
                }
                else
                {
                    return new ContactResourceFragment(new ContactByIdResourceURI(user.ID));
                }
            }
            else
            {
                if (user.Deleted == true)
                {
                    return new UserResourceFragment(new UserByIdDeletedResourceURI(user.ID));
                }
                else
                {
                    return new UserResourceFragment(new UserByIdResourceURI(user.ID));
                }
            }
        }
    }
}
