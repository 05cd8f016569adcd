/*
 * A Harmony postfix on the SelectableLevel constructor adds each new level to Caches.Levels, which
 * the later multiplier and rarity passes iterate.
 */
using HarmonyLib;
using Lethal_Company_Variables.cache;

namespace Lethal_Company_Variables.patch
{
    [HarmonyPatch(typeof(SelectableLevel))]
    class SelectableLevelPatch
    {
        
        [HarmonyPatch(MethodType.Constructor)]
        [HarmonyPostfix] 
        private static void Constructor_Postfix(SelectableLevel __instance)
        {
            Plugin.Info("SelectableLevel::Constructor [Postfix]");
            // Get level to be cached
            Caches.Levels.Add(__instance);
        }
    }
}
