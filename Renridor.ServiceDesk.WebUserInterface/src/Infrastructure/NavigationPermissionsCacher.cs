/*
 * Builds a copy of the navigation menu for the authenticated user, trimmed to what that user's GET
 * permissions allow, and writes it as a JavaScript file in the instance configuration folder.
 * Later calls reuse that file until ClearAllCachedNavigation deletes such files.
 * GetCalculateNavigation reads navigationconfiguration.json and walks its item tree.
 * IsHaveAtLeastOneGetPermissionForThisMenu decides whether each item is kept, ProcessTextlabel
 * swaps label markers for the user's label texts, and ProcessURI normalizes fixed URLs, fills in
 * {myid}, or expands other templated URLs into generated submenus. ProcessSubmenu repeats this for
 * nested items, and expansion draws concrete addresses from business units first and from the
 * user's concrete permission keys otherwise, all compared with UriTemplate matching.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Authorization;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Instancing;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers;
using Renridor.ServiceDesk.Infrastructure.Web;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    /// <summary>
    /// Has only static members and no instance state; what persists between calls is the per-user
    /// file on disk and the per-user label dictionary in the cache.
    /// </summary>
    public class NavigationPermissionsCacher
    {
        /// <summary>
        /// Marks every generated per-user file: GetNavigationFileNameForCurrentUser starts each
        /// name with it, and ClearAllCachedNavigation deletes any file in the configuration folder
        /// whose lowercased path contains it.
        /// </summary>
        private static readonly string _cacheNavigationConfigurationFilePrefix = "cachenavigationconfiguration";

        /// <summary>
        /// Rad samo transformaciju i snimanje datoteke ukoliko ne postoji.
        /// </summary>
        /// <returns>
        /// Relativna lokacija datoteke ili NULL ukoliko je došlo do greške pri inicijalnoj konfiguraciji ili ukoliko nije moguće kreirati kanonske linkove za datu konfiguraciju.
        /// </returns>
        public static string GetCalculateNavigation()
        {
            // DataFolder is concatenated directly with "configuration\", so it has to end with a
            // path separator for the result to name a subfolder.
            IGatherInstanceInfo gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();

            // Formiranje lokacije datoteke konfiguracije.
            string navigationConfiguratoinUrl = gatherInstanceInfo.DataFolder + @"configuration\";

            // Predviđena lokacija transformisane navigacije za konkretnog korisnika u datoteci na fajlsistemu.
            string navigationFileNameForCurrentUser = GetNavigationFileNameForCurrentUser();
            // Without an authenticated user there is no file name to cache under, so null is
            // returned before any file or permission work.
            if (navigationFileNameForCurrentUser == null)
            {
                return null;
            }
            string navigationFilePathForCurrentUser = navigationConfiguratoinUrl + navigationFileNameForCurrentUser;

            // Ukoliko je već ukoliko je transformisana navigacija već kreirana, samo vratiti relativnu lokaciju.
            if (File.Exists(navigationFilePathForCurrentUser))
            {
                // An existing file is returned without checking permissions again. Changes to
                // permissions, labels or the configuration therefore reach the user only after
                // ClearAllCachedNavigation has removed the file.
                return GetNavigationFileRelativPathCurrentPerson();
            }

            // Inicijalizuje labele za navigaciju.
            Dictionary<string, string> navigationLabels = CreateNavigationLabels();

            // Učitava navigaciju kao raw tekst.
            string navigationText = ReportHandlerHelper.GetDocumentFromStorage(navigationConfiguratoinUrl + "navigationconfiguration.json");

            // Dekompresuje navigaciju iz raw teksta.
            JObject navigationJObject = (JObject)JsonConvert.DeserializeObject(navigationText);
            // The configuration must be a JSON object whose "items" is an array of objects, since
            // each element is cast to JObject below. Reading, parsing and these casts happen
            // before the try block, so their failures propagate to the caller instead of producing
            // null.
            JArray navigationItems = (JArray)navigationJObject["items"];

            AuthorizationService authorizationService = null;

            try
            {
                // Resolvovanje AuthorizationService i proveravanje permisija za svaki element menija na osnovu svake Uri adrese.
                authorizationService = IoC.Container.Resolve<AuthorizationService>();
                // The index advances only when an item is kept. After RemoveAt the next item
                // shifts into position i, so incrementing there would skip it. Example: with items
                // A, B, C and B removed, i stays 1 and C is examined next.
                for (int i = 0; i < navigationItems.Count; )
                {
                    var jobjectMenuItem = (JObject)navigationItems[i];

                    // Procesuiranje permisija i labela.
                    if (IsHaveAtLeastOneGetPermissionForThisMenu(jobjectMenuItem, authorizationService))
                    {
                        // Procesuiranje TextLabele za customizaciju naziva menija.
                        ProcessTextlabel(jobjectMenuItem, navigationLabels);

                        // Procesuiranje Uri.
                        bool createNewSubmenu = false;
                        bool deleteThisMenuItem;
                        // ProcessURI may rewrite "url", replace a templated URL with a generated
                        // "submenu", or ask for deletion when the template yields no address the
                        // user may open.
                        ProcessURI(jobjectMenuItem, out createNewSubmenu, out deleteThisMenuItem, authorizationService);
                        if (deleteThisMenuItem)
                        {
                            navigationItems.RemoveAt(i);
                        }
                        else
                        {
                            // A submenu generated by ProcessURI holds only text/url pairs that
                            // were already filtered by permission, so it is not walked again. Any
                            // other item's own submenu is processed recursively.
                            if (createNewSubmenu == false)
                            {
                                // Rekurzivno procesuiranje za Submenu objekte.
                                ProcessSubmenu(jobjectMenuItem, authorizationService, navigationLabels);
                            }

                            i++;
                        }
                    }
                    else
                    {
                        navigationItems.RemoveAt(i);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while filtering is logged and yields null, including JObject.Add
                // rejecting a property that is already present. No file is written in that case,
                // so the next call starts over.
                Logger.Error(typeof(PageHelper), ex, "Error in GetCalculateNavigation();");
                return null;
            }

            // Kompresovanje navigacije u raw tekst.
            string navigationContent = JsonConvert.SerializeObject(navigationJObject);
            // The prefix turns the JSON into a script statement. The saved .js file then defines a
            // variable named navigationconfiguration when it is loaded.
            navigationContent = "var navigationconfiguration =" + navigationContent;

            // Snimanje transformisane navigacije za korisnika.
            using (FileStream fs = File.Create(navigationFilePathForCurrentUser))
            {
                AddText(fs, navigationContent);
            }

            // The relative path is recomputed from the authenticated user rather than derived from
            // the physical path just written.
            return GetNavigationFileRelativPathCurrentPerson();
        }

        /// <summary>
        /// Calls CacheHelper.Deletes for KeyType.Instance, the key type under which
        /// CreateNavigationLabels stores each user's labels, and then removes every generated
        /// navigation file. The next GetCalculateNavigation therefore rebuilds from the current
        /// configuration and permissions.
        /// </summary>
        public static void ClearAllCachedNavigation()
        {
            // Brise se ceo cache namenjen navigaciji.
            CacheHelper.Deletes(CacheHelper.KeyType.Instance);

            // Brise se prilagodjena navigacija za sve korisnike.
            IGatherInstanceInfo gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();

            // Formiranje lokacije datoteke konfiguracije.
            string navigationConfiguratoinUrl = gatherInstanceInfo.DataFolder + @"configuration\";

            // Only the top level of the folder is listed. GetFiles returns full paths, so the test
            // below checks the whole path and not just the file name.
            string[] files = System.IO.Directory.GetFiles(navigationConfiguratoinUrl);
            foreach (var file in files)
            {
                string lower = file.ToLower();
                if (lower.Contains(_cacheNavigationConfigurationFilePrefix.ToLower()))
                {
                    try
                    {
                        // Each deletion is attempted separately. A file that cannot be removed is
                        // logged and skipped, so the remaining files are still cleared.
                        System.IO.File.Delete(file);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(typeof(PageHelper), ex, "Could not delete cached file: [{0}]", file);
                    }
                }
            }
        }

        #region Private methods

        /// <summary>
        /// Vraca relativnu putanju trenutnog usera.
        /// </summary>
        /// <returns>
        /// Putanja do fajlas sistema koji je relativan web aplikaciji
        /// </returns>
        private static string GetNavigationFileRelativPathCurrentPerson()
        {
            IGatherInstanceInfo gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();

            string navigationFileNameForCurrentUser = GetNavigationFileNameForCurrentUser();
            if (navigationFileNameForCurrentUser == null)
            {
                return null;
            }
            // Built from DatabaseName rather than from DataFolder, as an application-relative (~)
            // path. Example: database name "main" and file
            // "cachenavigationconfiguration-domain-user.js" give
            // "~/instances/main/configuration/cachenavigationconfiguration-domain-user.js".
            return "~/instances/" + gatherInstanceInfo.DatabaseName + "/configuration/" + navigationFileNameForCurrentUser;
        }

        /// <summary>
        /// Vraca predvidjeno ime za fajl prilagodjene navigacije
        /// </summary>
        private static string GetNavigationFileNameForCurrentUser()
        {
            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
            User user = identityContext.AuthenticatedUser;
            if(user != null)
            {
                return _cacheNavigationConfigurationFilePrefix + "-" + user.Username.Replace('\\', '-') + ".js";
            }

            return null;
        }

        /// <summary>
        /// A text/url pair collected while a templated menu URL is expanded. ProcessURI turns each
        /// one into a JObject with "text" and "url" inside the generated submenu.
        /// </summary>
        private class MenuItem
        {
            public string Text { get; set; }
            public string URL { get; set; }

            public MenuItem(string text, string url)
            {
                this.Text = text;
                this.URL = url;
            }
        }

        /// <summary>
        /// Rekurzivno procesuira podmenije. Provera Uri i permisija.
        /// </summary>
        /// <param name="jobjectMenuItemIn">
        /// Navigacioni element menija koji sadrži neki submeni.
        /// </param>
        /// <param name="authorizationService">
        /// Servis sa permisijama koje ima trenutni korisnik.
        /// </param>
        private static void ProcessSubmenu(JObject jobjectMenuItemIn, AuthorizationService authorizationService, Dictionary<string, string> navigationLabels)
        {
            // Uzimanje liste podmenija iz menija.
            JArray items = GetItemsFromSubmenu(jobjectMenuItemIn);
            // An item without a "submenu" object, or whose submenu has no "itemdata" array, is a
            // leaf, so recursion stops here.
            if (items == null)
            {
                return;
            }

            // This is the same keep-or-remove walk as in GetCalculateNavigation, so i advances
            // only past kept items. The recursion is as deep as the nesting in the configuration.
            for (int i = 0; i < items.Count; )
            {
                var jobjectMenuItem = (JObject)items[i];

                if (IsHaveAtLeastOneGetPermissionForThisMenu(jobjectMenuItem, authorizationService))
                {
                    // Procesuiranje TextLabele za customizaciju naziva menija.
                    ProcessTextlabel(jobjectMenuItem, navigationLabels);

                    // Procesuiranje Uri.
                    bool createNewSubmenu = false;
                    bool deleteThisMenuItem;
                    ProcessURI(jobjectMenuItem, out createNewSubmenu, out deleteThisMenuItem, authorizationService);
                    if (deleteThisMenuItem)
                    {
                        items.RemoveAt(i);
                    }
                    else
                    {
                        if (createNewSubmenu == false)
                        {
                            // Rekurzivno procesuiranje za Submenu objekte.
                            ProcessSubmenu(jobjectMenuItem, authorizationService, navigationLabels);
                        }

                        i++;
                    }
                }
                else
                {
                    items.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Substituše label za određeni navigacioni element navigacione konfiguracije.
        /// </summary>
        /// <param name="jobject">
        /// Navigacioni element.
        /// </param>
        /// <param name="navigationLabels">
        /// Rečnik labela za navigacione elemente.
        /// </param>
        private static void ProcessTextlabel(JObject jobject, Dictionary<string, string> navigationLabels)
        {
            // Uzimanje textLabele navigacionog objekta.
            string textLabel = jobject.Value<string>("text");
            // The marker is found case-insensitively, so "label:" and "LABEL:" are handled too.
            // Text without the marker is left unchanged.
            int indexOfLabel = textLabel.IndexOf("Label:", StringComparison.OrdinalIgnoreCase);

            // Ukoliko sadrži textLabelu tada nastaje obrada, inače se samo vraća unazad.
            if (indexOfLabel != -1)
            {
                // Removing the marker's characters at indexOfLabel leaves that index pointing at
                // the start of the label name. Example: "Label:Incidents" becomes "Incidents".
                string modifiedTextLabel = textLabel.Remove(indexOfLabel, "Label:".Length);

                // Uzmi naziv bez razmaka nakon Label: substring, tako da dobijemo prazan stvban.
                int indexOfSpace = modifiedTextLabel.IndexOf(' ', indexOfLabel);

                string originalTextLabelName;

                // Ima razmaka nakon Label: substring, tako da se odvoji sa razmakom.
                if (indexOfSpace != -1)
                {
                    // The name runs from the marker position up to the next space. Example:
                    // "Label:Incidents (open)" gives the modified text "Incidents (open)" with a
                    // space at 9, so the name is "Incidents".
                    originalTextLabelName = modifiedTextLabel.Substring(indexOfLabel, indexOfSpace - indexOfLabel);
                }
                // Nema razmaka nakon Label: substring, tako da se orginal uzme od prazne strane.
                else
                {
                    // Without a later space, the whole remaining text is taken as the name,
                    // including any text that stood before the marker.
                    originalTextLabelName = modifiedTextLabel;
                }

                string newTextLabel;
                // Proverava da li reference objekat Uri module ima labelu sa tim imenom.
                if (navigationLabels.TryGetValue(originalTextLabelName, out newTextLabel))
                {
                    // Postavlja novi naziv.
                    string newValue = modifiedTextLabel.Replace(originalTextLabelName, newTextLabel);
                    // Replace swaps every occurrence of the name in the text. Because the property
                    // is removed and re-added, "text" moves to the end of the object's property
                    // order. A name missing from the dictionary leaves the original text, marker
                    // included.
                    jobject.Remove("text");
                    jobject.Add(new JProperty("text", newValue));
                }
            }
        }

        /// <summary>
        /// Kreira rečnik labela za utvrđeni korisnički menični faktor za navigaciju.
        /// </summary>
        /// <returns>
        /// Rečnik labela za navigacione elemente
        /// </returns>
        private static Dictionary<string, string> CreateNavigationLabels()
        {
            Dictionary<string, string> navigationLabels = new Dictionary<string, string>();
            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
            // The key combines the user's runtime type name and ID, so each user gets their own
            // cached dictionary. Example: a user of type User with ID 42 gives
            // "User42NavigationLabels". AuthenticatedUser is dereferenced without a check, and
            // GetCalculateNavigation reaches this only after confirming a user exists.
            string navigationLabelsKey = identityContext.AuthenticatedUser.GetType().Name + identityContext.AuthenticatedUser.ID + "NavigationLabels";
            object data = CacheHelper.Get(navigationLabelsKey, CacheHelper.KeyType.Instance);

            // Kreira se recnik labela navigacionih elemenata za aktuelnog korinsika.
            if (data == null)
            {
                // Every public field of UserCurrentResourceLabels is read as a static field and
                // becomes an entry keyed by the field name, with the UniqueLabel's ToString as its
                // text. A field of another type fails the cast, and that exception reaches the
                // caller because this runs outside the try block.
                Type t = typeof(UserCurrentResourceLabels);

                // Iterira se kroz polja.
                foreach (FieldInfo fieldInfo in t.GetFields())
                {
                    // Uzimanje labele navigacionog elementa svo korisnika.
                    string labelForCurrentUser = ((UniqueLabel)fieldInfo.GetValue(null)).ToString();
                    navigationLabels[fieldInfo.Name] = labelForCurrentUser;
                }

                // The dictionary is built once per key and later calls read it back, until
                // ClearAllCachedNavigation deletes entries of this key type.
                CacheHelper.Add(navigationLabelsKey, CacheHelper.KeyType.Instance, navigationLabels);
            }
            else
            {
                // If the cached object is not a Dictionary<string, string>, the as-cast yields
                // null here.
                navigationLabels = data as Dictionary<string, string>;
            }

            return navigationLabels;
        }

        /// <summary>
        /// Provera da neki navigacioni menike sadrzi bar jednu permiusiju.
        /// </summary>
        /// <param name="uri">
        /// Uri koji se odnsi na deo URI permision-a. Ne sadrzi query string deo URI-a.
        /// </param>
        /// <param name="authorizationService">
        /// Servis sa permisijama koje ima trenutni korisnik.
        /// </param>
        private static bool IsHaveGetPermissionForThisUri(string uri, AuthorizationService authorizationService)
        {
            // A missing address never grants access.
            if (uri == null)
            {
                return false;
            }

            // Substituiše rute naučene u navigacionom katalogu.
            uri = "/" + uri.ToLower().TrimStart(new char[] { '/' });

            // At this point the address is lowercase with exactly one leading slash, and the query
            // is cut off next. Example: "//Incidents/Open?page=2" ends as "/incidents/open".
            int index = uri.IndexOf('?');
            if (index != -1)
            {
                uri = uri.Remove(index);
            }

            InstanceIdentificationProvider instanceIdentificationProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
            // Only permission entries with Get set count here. The first key that
            // AuthorizationService.IsUriMatchToUriTemplate accepts against the normalized address
            // ends the search with true.
            foreach (var permissionUri in authorizationService.CurrentPermissions)
            {
                // Ukoliko permisija nije label, proveri da li je validan GET Uri.
                if (permissionUri.Value.Get)
                {
                    // Proverava da li URI iz permisije pripada navigacionom URI.
                    if (AuthorizationService.IsUriMatchToUriTemplate(permissionUri.Key, instanceIdentificationProvider.FullUrl, uri))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Provera da neki navigacioni menike sadrzi barem jednu permiusiju.
        /// </summary>
        /// <param name="jobjectMenuItemIn">
        /// Navigacioni element.
        /// </param>
        /// <param name="authorizationService">
        /// Servis sa permisijama koje ima trenutni korisnik.
        /// </param>
        private static bool IsHaveAtLeastOneGetPermissionForThisMenu(JObject jobjectMenuItemIn, AuthorizationService authorizationService)
        {
            // Svi ne dozvoljeni meniji se brisu tokom dekompresije.
            string menuItemUrl = jobjectMenuItemIn.Value<string>("url");
            // A fixed URL without permission does not end the check. It falls through to the
            // submenu test below, so a parent is kept when any of its children is reachable.
            if (menuItemUrl != null)
            {
                menuItemUrl = menuItemUrl.ToLower();
                // ako je Uri normalni.
                if (!menuItemUrl.Contains("{"))
                {
                    if (IsHaveGetPermissionForThisUri(menuItemUrl, authorizationService))
                    {
                        return true;
                    }
                }
                else
                {
                    // Provera osnovnog URI-a da bi se ponovo ustedelo na vremenu.
                    if (IsHaveGetPermissionForThisUri(menuItemUrl, authorizationService))
                    {
                        return true;
                    }

                    // When the direct check fails, the templated URL is tried against the user's
                    // concrete permission keys. Example: "/incidents/team/{id}?page=1" splits into
                    // "/incidents/team/{id}" and "?page=1". Only whether any item was collected
                    // matters, and the list itself is discarded.
                    string uriWithoutQuery = "/" + menuItemUrl.TrimStart('/').ToLower();
                    int queryStartPosition = uriWithoutQuery.IndexOf('?');
                    string uriWithoutQueryQuery = String.Empty;
                    if (queryStartPosition != -1)
                    {
                        uriWithoutQueryQuery = uriWithoutQuery.Substring(queryStartPosition);
                        uriWithoutQuery = uriWithoutQuery.Remove(queryStartPosition);
                    }

                    List<MenuItem> uriList = new List<MenuItem>();
                    InstanceIdentificationProvider instanceIdentificationProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();

                    GetUriListFromPermissionList(uriWithoutQuery, uriWithoutQueryQuery, uriList, instanceIdentificationProvider, authorizationService);
                    if (uriList.Count > 0)
                    {
                        return true;
                    }
                    // A templated URL decides the outcome on its own, and any submenu of such an
                    // item is not consulted.
                    return false;
                }
            }

            // Ukoliko je u p. gore utvr?eno da adresa nije obradjena, proveriti da li SubMenu sadrzi tu adresu.
            JArray items = GetItemsFromSubmenu(jobjectMenuItemIn);
            // Children are checked one level at a time. A child with a URL counts only if that URL
            // is directly permitted, and templated child URLs do not get the expansion used for
            // the item itself. A child without a URL is searched recursively through its own
            // submenu.
            if (items == null)
            {
                // Nema podmenija, pa ni dozvoljenih stavki unutar njega.
                return false;
            }

            // Proverava se svaka adresa svakog menija, pa ukoliko je barem jedna OK, takav meni se prihvata obradi.
            foreach (JObject item in items.Values<JObject>())
            {
                // Uzimanje svake adrese u submeniju.
                string url = item.Value<string>("url");

                // Ukoliko URI nije null, onda provera da li je UriTemplate sadrzan u permisijama, ukoliko jeste, nastavi i vrati true.
                if (url != null)
                {
                    if (IsHaveGetPermissionForThisUri(url, authorizationService))
                    {
                        return true;
                    }
                }
                else
                {
                    // Ukoliko je URI null, onda njegov eventualni podmeni treba da se obradi.
                    JArray subItems = GetItemsFromSubmenu(item);
                    if (subItems != null)
                    {
                        // The nested item has no URL, so the recursive call goes straight to its
                        // children.
                        if (IsHaveAtLeastOneGetPermissionForThisMenu(item, authorizationService))
                        {
                            return true;
                        }
                    }
                }
            }

            // Zbog rekurzije koju sam izmislio mora se najpre proveravati url, pa tek nakon toga podmeni.
            return false;
        }

        /// <summary>
        /// Rewrites a kept item's "url" in place and reports through the out flags what the caller
        /// must do next. Both false means keep the item and recurse into it; createNewSubmenu means
        /// a submenu was generated; deleteThisMenuItem means remove the item. Items without a URL
        /// are left untouched with both flags false.
        /// </summary>
        private static void ProcessURI(JObject jobjectMenuItem, out bool createNewSubmenu, out bool deleteThisMenuItem, AuthorizationService authorizationService)
        {
            createNewSubmenu = false;
            deleteThisMenuItem = false;

            // Uzimanje url-a navigacionog objekta.
            string menuItemUrl = jobjectMenuItem.Value<string>("url");
            if (menuItemUrl != null)
            {
                menuItemUrl = menuItemUrl.ToLower();
                InstanceIdentificationProvider instanceIdentificationProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();

                // Trim slash and add only one, to normalize URI's.
                if (!menuItemUrl.Contains("{"))
                {
                    // Fixed URLs are stored lowercase without leading slashes. Example:
                    // "/Incidents/Open" becomes "incidents/open".
                    menuItemUrl = menuItemUrl.TrimStart(new char[] { '/' });
                    jobjectMenuItem.Remove("url");
                    jobjectMenuItem.Add(new JProperty("url", menuItemUrl));
                    // Ukoliko je operacija fiksna, nema smisla dalje procesirati.
                    return;
                }

                // Any templated URL containing "myid" takes this branch, but only the exact
                // "{myid}" placeholder is replaced with the user's ID. Example:
                // "/users/{myid}/profile" with ID 42 becomes "users/42/profile". Other
                // placeholders in the same URL stay as they are.
                if (menuItemUrl.Contains("myid"))
                {
                    IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();

                    menuItemUrl = menuItemUrl.Replace("{myid}", identityContext.AuthenticatedUser.ID.ToString());
                    
                    menuItemUrl = menuItemUrl.TrimStart(new char[] { '/' });
                    jobjectMenuItem.Remove("url");
                    jobjectMenuItem.Add(new JProperty("url", menuItemUrl));
                    // Ukoliko je operacija specificna za neki ID, nema smisla dalje procesirati.
                    return;
                }

                List<MenuItem> uriList = new List<MenuItem>();

                // The templated URL is removed before expansion, so the item ends either with a
                // generated submenu or flagged for deletion.
                jobjectMenuItem.Remove("url");
                string uriWithoutQuery = "/" + menuItemUrl.TrimStart('/').ToLower();
                int queryStartPosition = uriWithoutQuery.IndexOf('?');
                string uriWithoutQueryQuery = String.Empty;
                if (queryStartPosition != -1)
                {
                    uriWithoutQueryQuery = uriWithoutQuery.Substring(queryStartPosition);
                    uriWithoutQuery = uriWithoutQuery.Remove(queryStartPosition);
                }
                // Only the first GET permission whose template matches the menu template is used,
                // and both branches below break after it, so expansion runs at most once per item.
                // Business units are tried first, and the permission list is the fallback when no
                // unit was added.
                foreach (var permissionDictionary in authorizationService.CurrentPermissions)
                {
                    if (permissionDictionary.Value.Get)
                    {
                        // Proveriti da li UriTemplate sadrzi Uri.
                        if (AuthorizationService.IsUriMatchToUriTemplate(permissionDictionary.Key, instanceIdentificationProvider.FullUrl, uriWithoutQuery))
                        {
                            if (GetUriListFromEntityStorage(uriWithoutQuery, uriWithoutQueryQuery, uriList, instanceIdentificationProvider, authorizationService))
                            {
                                break;
                            }

                            // 2. Ako je gornja provera u nekim slučajevima nedovoljna(tj. brza), može se vršiti upit i nad listom permisija. Liste UriTemplate, tip Get, i uri.StartsWith(UirTemplate).
                            // Odavde je lista popunjena adekvatnim uri-jima iz baze za tu UriTemplate adresu.
                            GetUriListFromPermissionList(uriWithoutQuery, uriWithoutQueryQuery, uriList, instanceIdentificationProvider, authorizationService);
                            break;
                        }
                    }
                }

                // Sadrzi bar jedan Uri iz permisija.
                if (uriList.Count > 0)
                {
                    JArray itemArray = new JArray();
                    foreach (var item in uriList)
                    {
                        itemArray
                        .Add(new JObject(new JProperty("text", item.Text), new JProperty("url", item.URL)));
                    }

                    // The submenu id is the normalized template with its query, such as
                    // "/incidents/team/{id}?page=1", and itemdata has the shape
                    // GetItemsFromSubmenu reads. Adding fails if the item already had a "submenu"
                    // property, because JObject.Add rejects a duplicate name.
                    jobjectMenuItem.Add(new JProperty("submenu",
                                       new JObject(
                                           new JProperty("id", uriWithoutQuery + uriWithoutQueryQuery),
                                           new JProperty("itemdata", itemArray))));
                    createNewSubmenu = true;
                }
                else
                {
                    // Deletion follows both when no permission matched the template and when a
                    // matching permission produced no concrete address.
                    deleteThisMenuItem = true;
                }
            }
        }

        /// <summary>
        /// Expands eight fixed team address patterns by business unit, using the first pattern the
        /// menu template accepts; for example, "/incidents/team/{id}" accepts "incidents/team/1".
        /// For each unit of type PrimaryIncident whose exact address, such as "/incidents/team/5",
        /// has a GET permission, a MenuItem is added. Its text is the unit name, and its URL is the
        /// address without the leading slash plus the query. Returns true only if something was
        /// added.
        /// </summary>
        private static bool GetUriListFromEntityStorage(string uriTemplate, string queryOfUriTemplate, List<MenuItem> uriList, InstanceIdentificationProvider instanceIdentificationProvider, AuthorizationService authorizationService)
        {
            bool isAdded = false;

            // The literal 1 is a sample value for the template's variable segment. The deleted
            // variants are separate branches because a UriTemplate without a wildcard matches only
            // addresses with the same number of segments.
            if (IsUriMatchToUriTemplate("incidents/team/1", uriTemplate, true))
            {
                BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                foreach (BusinessUnit businessUnit in businessUnitRepository.GetAll())
                {
                    if (BusinessUnitType.PrimaryIncident == businessUnit.BusinessUnitType)
                    {
                        string uriKeyToLook = "/incidents/team/" + businessUnit.ID;
                        Permission permission;
                        if (authorizationService.CurrentPermissions.TryGetValue(uriKeyToLook, out permission))
                        {
                            if (permission.Get)
                            {
                                uriList.Add(new MenuItem(businessUnit.Name, "incidents/team/" + businessUnit.ID + queryOfUriTemplate));
                                isAdded = true;
                            }
                        }
                    }
                }
            }
            else if (IsUriMatchToUriTemplate("incidents/team/1/deleted", uriTemplate, true))
            {
                BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                foreach (BusinessUnit businessUnit in businessUnitRepository.GetAll())
                {
                    if (BusinessUnitType.PrimaryIncident == businessUnit.BusinessUnitType)
                    {
                        string uriKeyToLook = "/incidents/team/" + businessUnit.ID + "/deleted";
                        Permission permission;
                        if (authorizationService.CurrentPermissions.TryGetValue(uriKeyToLook, out permission))
                        {
                            if (permission.Get)
                            {
                                uriList.Add(new MenuItem(businessUnit.Name, "incidents/team/" + businessUnit.ID + "/deleted" + queryOfUriTemplate));
                                isAdded = true;
                            }
                        }
                    }
                }
            }
            else if (IsUriMatchToUriTemplate("incidenthistories/team/1", uriTemplate, true))
            {
                BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                foreach (BusinessUnit businessUnit in businessUnitRepository.GetAll())
                {
                    if (BusinessUnitType.PrimaryIncident == businessUnit.BusinessUnitType)
                    {
                        string uriKeyToLook = "/incidenthistories/team/" + businessUnit.ID;
                        Permission permission;
                        if (authorizationService.CurrentPermissions.TryGetValue(uriKeyToLook, out permission))
                        {
                            if (permission.Get)
                            {
                                uriList.Add(new MenuItem(businessUnit.Name, "incidenthistories/team/" + businessUnit.ID + queryOfUriTemplate));
                                isAdded = true;
                            }
                        }
                    }
                }
            }
            else if (IsUriMatchToUriTemplate("incidenthistories/team/1/deleted", uriTemplate, true))
            {
                BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                foreach (BusinessUnit businessUnit in businessUnitRepository.GetAll())
                {
                    if (BusinessUnitType.PrimaryIncident == businessUnit.BusinessUnitType)
                    {
                        string uriKeyToLook = "/incidenthistories/team/" + businessUnit.ID + "/deleted";
                        Permission permission;
                        if (authorizationService.CurrentPermissions.TryGetValue(uriKeyToLook, out permission))
                        {
                            if (permission.Get)
                            {
                                uriList.Add(new MenuItem(businessUnit.Name, "incidenthistories/team/" + businessUnit.ID + "/deleted" + queryOfUriTemplate));
                                isAdded = true;
                            }
                        }
                    }
                }
            }
            else if (IsUriMatchToUriTemplate("workorders/team/1", uriTemplate, true))
            {
                BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                foreach (BusinessUnit businessUnit in businessUnitRepository.GetAll())
                {
                    // The work order branches also select units of type PrimaryIncident.
                    if (BusinessUnitType.PrimaryIncident == businessUnit.BusinessUnitType)
                    {
                        string uriKeyToLook = "/workorders/team/" + businessUnit.ID;
                        Permission permission;
                        if (authorizationService.CurrentPermissions.TryGetValue(uriKeyToLook, out permission))
                        {
                            if (permission.Get)
                            {
                                uriList.Add(new MenuItem(businessUnit.Name, "workorders/team/" + businessUnit.ID + queryOfUriTemplate));
                                isAdded = true;
                            }
                        }
                    }
                }
            }
            else if (IsUriMatchToUriTemplate("workorders/team/1/deleted", uriTemplate, true))
            {
                BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                foreach (BusinessUnit businessUnit in businessUnitRepository.GetAll())
                {
                    if (BusinessUnitType.PrimaryIncident == businessUnit.BusinessUnitType)
                    {
                        string uriKeyToLook = "/workorders/team/" + businessUnit.ID + "/deleted";
                        Permission permission;
                        if (authorizationService.CurrentPermissions.TryGetValue(uriKeyToLook, out permission))
                        {
                            if (permission.Get)
                            {
                                uriList.Add(new MenuItem(businessUnit.Name, "workorders/team/" + businessUnit.ID + "/deleted" + queryOfUriTemplate));
                                isAdded = true;
                            }
                        }
                    }
                }
            }
            else if (IsUriMatchToUriTemplate("workorderhistories/team/1", uriTemplate, true))
            {
                BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                foreach (BusinessUnit businessUnit in businessUnitRepository.GetAll())
                {
                    if (BusinessUnitType.PrimaryIncident == businessUnit.BusinessUnitType)
                    {
                        string uriKeyToLook = "/workorderhistories/team/" + businessUnit.ID;
                        Permission permission;
                        if (authorizationService.CurrentPermissions.TryGetValue(uriKeyToLook, out permission))
                        {
                            if (permission.Get)
                            {
                                uriList.Add(new MenuItem(businessUnit.Name, "workorderhistories/team/" + businessUnit.ID + queryOfUriTemplate));
                                isAdded = true;
                            }
                        }
                    }
                }
            }
            else if (IsUriMatchToUriTemplate("workorderhistories/team/1/deleted", uriTemplate, true))
            {
                BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                foreach (BusinessUnit businessUnit in businessUnitRepository.GetAll())
                {
                    if (BusinessUnitType.PrimaryIncident == businessUnit.BusinessUnitType)
                    {
                        string uriKeyToLook = "/workorderhistories/team/" + businessUnit.ID + "/deleted";
                        Permission permission;
                        if (authorizationService.CurrentPermissions.TryGetValue(uriKeyToLook, out permission))
                        {
                            if (permission.Get)
                            {
                                uriList.Add(new MenuItem(businessUnit.Name, "workorderhistories/team/" + businessUnit.ID + "/deleted" + queryOfUriTemplate));
                                isAdded = true;
                            }
                        }
                    }
                }
            }

            // False also comes back when no pattern matched, which sends ProcessURI to the
            // permission-list fallback.
            return isAdded;
        }

        /// <summary>
        /// Collects concrete permission keys that fit the menu template and have GET, using the key
        /// without its leading slash as both text and address. Example: key "/incidents/team/5"
        /// with query "?page=1" gives text "incidents/team/5" and url "incidents/team/5?page=1".
        /// Keys that are templates themselves are skipped. Items are appended to the caller's list
        /// in the permission dictionary's order.
        /// </summary>
        private static void GetUriListFromPermissionList(string uriTemplate, string queryOfUriTemplate, List<MenuItem> uriList, InstanceIdentificationProvider instanceIdentificationProvider, AuthorizationService authorizationService)
        {
            long maxListSize = 0;
            foreach (var permissionDictionaryInner in authorizationService.CurrentPermissions)
            {
                // UriTemplate se ne procesuju.
                if (!UriHelper.IsUriTypeUriTemplate(permissionDictionaryInner.Key))
                {
                    if (IsUriMatchToUriTemplate(permissionDictionaryInner.Key, uriTemplate, true))
                    {
                        Permission permissionInner = permissionDictionaryInner.Value;
                        // Ukoliko je dozvoljen GET.
                        if (permissionInner.Get)
                        {
                            maxListSize++;
                            // The counter rises before the test, so the 40th match stops the loop
                            // without being added: at most 39 items come from one call.
                            if(maxListSize >= 40)
                            {
                                break;
                            }
                            // Pronadjena je permisija.
                            uriList.Add(new MenuItem(permissionDictionaryInner.Key.TrimStart('/'), permissionDictionaryInner.Key.TrimStart('/') + queryOfUriTemplate));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the nesting shape {"submenu": {"itemdata": [...]}} and returns null when either
        /// level is missing. An "itemdata" value that is not an array fails the cast.
        /// </summary>
        private static JArray GetItemsFromSubmenu(JObject jobjectMenuItem)
        {
            JObject submenu = jobjectMenuItem.Value<JObject>("submenu");
            if (submenu != null)
            {
                JArray submenuItems = (JArray)submenu["itemdata"];
                if (submenuItems != null)
                {
                    return submenuItems;
                }
            }
            return null;
        }

        // Upisuje tekst u datoteku u UTF-8 kodiranju.
        private static void AddText(FileStream fs, string value)
        {
            // GetBytes returns only the encoded text. The preamble enabled by the constructor flag
            // is not included, so the file is written without a byte-order mark.
            byte[] info = new UTF8Encoding(true).GetBytes(value);
            fs.Write(info, 0, info.Length);
        }

        /// <param name="pathTemplate">
        /// ~/{instanceName}/incidents/likequery={searchquery}&page={page}
        /// </param>
        /// <param name="uri">
        /// ~/{instanceName}/incidents/likequery={Test}&page=2342344
        /// </param>
        private static bool IsUriMatchToUriTemplate(string uri, string pathTemplate, bool flagWithoutQueryPart)
        {
            // Matches a concrete address against a path template, ignoring case. If either
            // argument is null, the result is false.
            if (uri == null)
            {
                return false;
            }

            if (pathTemplate == null)
            {
                return false;
            }

            // Izbacuju se Query stringovi.
            if (flagWithoutQueryPart)
            {
                // With the flag set, queries are cut from both sides, so only the path segments
                // decide the match. Every caller in this class passes true.
                int indexOfQuerySign = uri.IndexOf('?');
                if (indexOfQuerySign != -1)
                {
                    uri = uri.Remove(indexOfQuerySign);
                }

                indexOfQuerySign = pathTemplate.IndexOf('?');
                if (indexOfQuerySign != -1)
                {
                    pathTemplate = pathTemplate.Remove(indexOfQuerySign);
                }
            }

            uri = uri.ToLower();
            pathTemplate = pathTemplate.ToLower();

            UriTemplate uriTemplate = new UriTemplate(pathTemplate);
            Uri baseAddress = new Uri("http://localhost");
            Uri candidateAddress = new Uri("http://localhost/" + uri.TrimStart(new char[] { '/' }));
            UriTemplateMatch uriTemplateMatch = uriTemplate.Match(baseAddress, candidateAddress);
            if (null != uriTemplateMatch)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
