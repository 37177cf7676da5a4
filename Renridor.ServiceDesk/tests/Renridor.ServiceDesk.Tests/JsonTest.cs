/*
 * Checks two serialization paths. Json.JsonConvert writes each Property<T> field as its bare value
 * and reads values back into the readonly fields. LanguageLabelsContainer writes a label class as
 * a JSON object of English texts, and the static UniqueLabel.Translation hook can replace any
 * label's text by its GUID.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Json = Renridor.ServiceDesk.Infrastructure.Core.Json;

namespace Renridor.ServiceDesk.Tests
{
    public class PartResource
    {
        public readonly Property<long?> ID = new Property<long?>();
        public readonly Property<string> Name = new Property<string>();
        public readonly Property<PartResource[]> Items = new Property<PartResource[]>();

        /// <summary>
        /// RepresentedEntity returns the object itself, and the attribute keeps it out of the
        /// written JSON. The JSON therefore holds only ID, Name and Items.
        /// </summary>
        [JsonIgnore]
        public object RepresentedEntity { get { return this; } }
    }

    [TestFixture]
    public class JsonTest
    {
        [Test]
        public void Writes_A_Property_As_Its_Value_And_Reads_It_Back_Into_The_Readonly_Field()
        {
            PartResource part = new PartResource();
            part.ID.Value = 5;
            part.Name.Value = "a<b";
            part.Items.Value = new[] { new PartResource() };

            string json = Json.JsonConvert.SerializeObject(part);
            // An unset Property is written as null, so the nested part gives three nulls, and the
            // '<' is written as is.
            Assert.AreEqual("{\"ID\":5,\"Name\":\"a<b\",\"Items\":[{\"ID\":null,\"Name\":null,\"Items\":null}]}", json);

            // The nested object gives only Name, so reading must cope with absent properties.
            // Items then holds one part whose Name is 'y'.
            PartResource read = (PartResource)Json.JsonConvert.DeserializeObject("{\"ID\":7,\"Name\":\"x\",\"Items\":[{\"Name\":\"y\"}]}", typeof(PartResource));
            Assert.AreEqual(7, read.ID.Value);
            Assert.AreEqual("x", read.Name.Value);
            Assert.AreEqual("y", read.Items.Value[0].Name.Value);
        }

        [Test]
        public void Writes_Labels_As_Json_With_Their_English_Text_Until_Translated()
        {
            JObject labels = JObject.Parse(LanguageLabelsContainer.GetJsonText(typeof(CommonLabels)));
            Assert.AreEqual("Account Templates", (string)labels["AccountTemplates"]);
            Assert.AreEqual("clear", (string)labels["Clear"]);

            // The GUID is written with lower-case hex in CommonLabels.
            UniqueLabel.Translation = guid => guid == new System.Guid("{91FA319B-FBA6-43D5-B10F-670C45A654D6}") ? "leeren" : null;
            try
            {
                Assert.AreEqual("leeren", CommonLabels.Clear.ToString());
                // Account has a different GUID, so the hook returns null and the English text is
                // kept.
                Assert.AreEqual("Account", CommonLabels.Account.ToString());
            }
            finally
            {
                // Resetting in finally means a failed assert can't leave the translated text in
                // place for later tests.
                UniqueLabel.Translation = null;
            }
        }
    }
}
