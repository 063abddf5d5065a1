/*
 * Build step holding one string value, using the base class's default hooks.
 */
namespace EvteVan.Runtime
{
    public class ScriptingDefineSymbolsConfig : BuildConfigBase
    {
        public string Value;
    }
}
