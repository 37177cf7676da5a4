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

        /// <summary>
        /// As the JScript scope imported System and the product's packages, the script reaches the
        /// .NET types of the loaded assemblies (importNamespace, System.Type.GetType).
        /// </summary>
        private static Engine NewEngine()
        {
            Engine engine = new Engine(options => { options.AllowClr(System.AppDomain.CurrentDomain.GetAssemblies()); options.Interop.AllowGetType = true; });
            engine.SetValue("PoJson", TypeReference.CreateTypeReference(engine, typeof(PoJson)));
            return engine;
        }
    }
}
