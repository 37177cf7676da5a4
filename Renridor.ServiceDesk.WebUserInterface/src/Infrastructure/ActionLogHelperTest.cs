/*
 * Checks that a user-preference JSON document with one recent item deserializes through
 * JsonConvert into UserPreferenceExt, and that the item's CreatedOn keeps its UTC instant.
 */
using System;
using NUnit.Framework;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core.Json;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.Desktops.HelpDesk;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [TestFixture]
    public class ActionLogHelperTest
    {
        [Test]
        public void DeserializeJson_SingleEntry()
        {
            // The timestamp ends in Z, which marks it as UTC, so 12:00 here means 12:00 UTC
            // whatever the test machine's time zone is.
            string json = 
                @"{
                        ""Version"": ""1.0"",
                        ""UserRecentItems"": [
                            {
                                ""Url"": ""http://localhost:5650/phd/admin"",
                                ""Uri"": ""admin"",
                                ""ReferrerUrl"": ""http://localhost:5650/phd/settings"",
                                ""CreatedOn"": ""2009-06-06T12:00:00Z"",
                                ""Count"": 1
                            },
                        ]
                }";
            UserPreferenceExt userPreference = (UserPreferenceExt)JsonConvert.DeserializeObject(json, typeof(UserPreferenceExt));
            DateTime expectedDate = new DateTime(2009, 6, 6, 12, 0, 0, DateTimeKind.Utc);
            // ToUniversalTime normalises CreatedOn before the comparison, so a value that was
            // deserialized as local time still equals the UTC expectation.
            Assert.AreEqual(expectedDate, userPreference.UserRecentItems[0].CreatedOn.ToUniversalTime());   
        }
    }
}
