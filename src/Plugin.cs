/*
 * The class BepInEx creates: Awake stores the logger for the static Info and Debug helpers,
 * registers the settings, and only then applies every Harmony patch in the assembly.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;

namespace Lethal_Company_Variables
{
    /// <summary>
    /// The class BepInEx loads: it registers the settings and applies every patch class.
    /// </summary>
    [BepInPlugin(PluginInfo.PLUGIN_GUID, PluginInfo.PLUGIN_NAME, PluginInfo.PLUGIN_VERSION)]
    public class Plugin : BaseUnityPlugin
    {
        private static ManualLogSource _logger;

        private void Awake()
        {
            // Info and Debug go through this static copy, so they need Awake to have run first.
            _logger = Logger;
            PluginConfigs.Register();
            new Harmony(PluginInfo.PLUGIN_GUID).PatchAll(typeof(Plugin).Assembly);
            Info($"Plugin {PluginInfo.PLUGIN_GUID} {PluginInfo.PLUGIN_VERSION} is loaded!");
        }

        public static void Info(string message)
        {
            _logger.LogInfo(message);
        }

        public static void Debug(string message)
        {
            _logger.LogDebug(message);
        }
    }
}
