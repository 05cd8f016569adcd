/*
 * Holds the plugin's constant identifier, display name and version string.
 */
namespace Lethal_Company_Variables
{
    public static class PluginInfo
    {
        public const string PLUGIN_GUID = "Lethal_Company_Variables";
        public const string PLUGIN_NAME = "Lethal_Company_Variables";
        public const string PLUGIN_VERSION = "1.5.3";
    }
}
