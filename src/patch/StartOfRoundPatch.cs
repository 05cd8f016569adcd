using HarmonyLib;
using Lethal_Company_Variables.model;

namespace Lethal_Company_Variables.patch
{
    /// <summary>
    /// The multipliers run on each StartOfRound Awake, and the weather is hidden each time the map
    /// screen text is set.
    /// </summary>
    [HarmonyPatch(typeof(StartOfRound))]
    class StartOfRoundPatch
    {
        /// <summary>
        /// Apply changes on awake.
        /// </summary>
        [HarmonyPatch("Awake")]
        [HarmonyPostfix]
        private static void Awake_Postfix(StartOfRound __instance)
        {
            // Spawn probabilities are scaled from rarities stored the first time each entry is
            // seen, so repeated calls with the same setting give the same result.
            Plugin.Info("StartOfRound::Awake [Postfix]");
            // Remove ship item limit
            Configuration.RemoveShipItemLimit(__instance);
            // Multiply enemy power
            Configuration.MultiplyEnemyPower(__instance);
            // Multiply enemy cap
            Configuration.MultiplyEnemyCap();
            // Create the spawn-probability settings of the cached enemy types, whose names are filled by now
            Configuration.CreateConfigsForEnemyTypes();
            // Modify spawn probabilities by enemy type
            Configuration.ModifySpawnProbabilities();
        }


        [HarmonyPatch("SetMapScreenInfoToCurrentLevel")]
        [HarmonyPostfix]
        private static void SetMapScreenInfoToCurrentLevel_Postfix(StartOfRound __instance)
        {
            Plugin.Info("StartOfRound::SetMapScreenInfoToCurrentLevel [Postfix]");
            // As a postfix, this runs after the game has written the screen text, so the weather
            // shown there can be replaced.
            Configuration.HideWeatherOnPlanetInfo(__instance);
        }
    }
}
