/*
 * Defines a JScript.NET global scope that shares its parent scope's engine, and registers two
 * namespace imports and the renridor package with that engine.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.JScript;

[CompilerGlobalScopeAttribute()]
public class RenridorGlobalScope : GlobalScope {
    internal static Microsoft.JScript.RegExpObject CommonPattern;
    internal static Microsoft.JScript.RegExpObject AlternatePattern;
    public RenridorGlobalScope(GlobalScope parent) : base(parent, parent.engine) {
    }
    /// <summary>
    /// Always returns null; its effect is what the calls below register on this.engine.
    /// </summary>
    public Object ImportRenridorPackages() {
        Microsoft.JScript.Import.JScriptImport("System", this.engine);
        Microsoft.JScript.Import.JScriptImport("renridor.ssjs.api", this.engine);
        Microsoft.JScript.Package.JScriptPackage("renridor", this.engine);
        return null;
    }
}
