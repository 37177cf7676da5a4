/*
 * Checks that a script can construct PoJson, evaluate nested code and stringify the result.
 */
using NUnit.Framework;

namespace renridor.ssjs.Tests
{
    [TestFixture]
    public class PoJsonTest
    {
        [Test]
        public void ScriptEvaluatesAndStringifiesThroughNewPoJson()
        {
            object result = new PoJson().Evaluate(@"
                var data = { Code: 'var n = 0; for (var i = 0; i < 3; i++) n++; ({ count: n, names: [""x""] });' };
                function f1() {
                    var poJson = new PoJson();
                    data.JsonResult = poJson.Evaluate(data.Code);
                    data.Code = '';
                    return poJson.Stringify(data);
                }
                f1();");
            // JsonResult is the inner script's last value, whose loop counts to 3. Code was
            // cleared before stringifying, so it is written empty.
            Assert.AreEqual("{\"Code\":\"\",\"JsonResult\":{\"count\":3,\"names\":[\"x\"]}}", result);
        }
    }
}
