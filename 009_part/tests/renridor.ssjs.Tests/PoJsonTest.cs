using System;
using NUnit.Framework;

namespace renridor.ssjs.Tests
{
    [TestFixture]
    public class PoJsonTest
    {
        [Test]
        public void EvaluateReturnsLastValue()
        {
            Assert.AreEqual("ab", new PoJson().Evaluate("var a = 'a'; a + 'b';"));
        }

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
            Assert.AreEqual("{\"Code\":\"\",\"JsonResult\":{\"count\":3,\"names\":[\"x\"]}}", result);
        }

        [Test]
        public void SyntaxErrorInNestedScriptThrows()
        {
            Assert.Catch<Exception>(() => new PoJson().Evaluate(
                "function f1() { try { return new PoJson().Evaluate('var x = ;'); } catch (e) { throw e; } } f1();"));
        }
    }
}
