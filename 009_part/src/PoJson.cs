using Jint;
using Jint.Native;
using Jint.Native.Json;
using Jint.Runtime.Interop;

namespace renridor.ssjs
{
    /// <summary>
    /// Evaluates the server-side JavaScript of reports (with Jint: Mono has no JScript.NET runtime).
    /// Every script sees <c>PoJson</c> as a constructor of this class.
    /// </summary>
    public class PoJson
    {
        /// <summary>
        /// Runs the script in a fresh scope and returns its last value (a string stays a string).
        /// </summary>
        public object Evaluate(string code)
        {
            return NewEngine().Evaluate(code).ToObject();
        }

        /// <summary>
        /// Writes the value as JSON text.
        /// </summary>
        public string Stringify(object value)
        {
            Engine engine = NewEngine();
            return new JsonSerializer(engine).Serialize(JsValue.FromObject(engine, value)).ToString();
        }

        private static Engine NewEngine()
        {
            Engine engine = new Engine();
            engine.SetValue("PoJson", TypeReference.CreateTypeReference(engine, typeof(PoJson)));
            return engine;
        }
    }
}
