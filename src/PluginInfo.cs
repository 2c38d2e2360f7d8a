/*
 * Constant plugin identity; the GUID also names the Harmony instance.
 */
namespace JalveTro
{
    public static class PluginInfo
    {
        public const string PLUGIN_GUID = "CalleTo";
        public const string PLUGIN_NAME = "CalleTo";
        public const string PLUGIN_VERSION = "1.0.10";
    }
}
