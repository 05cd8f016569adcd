using HarmonyLib;
using Lethal_Company_Variables.cache;

namespace Lethal_Company_Variables.patch
{
    [HarmonyPatch(typeof(EnemyType))]
    class EnemyTypePatch
    {
        /// <summary>
        /// Every EnemyType that is constructed is cached, so the cap and probability changes reach
        /// all enemy types. Its name is filled only after the constructor, so its spawn-probability
        /// setting is made later, on StartOfRound Awake.
        /// </summary>
        [HarmonyPatch(MethodType.Constructor)]
        [HarmonyPostfix]
        private static void Constructor_Postfix(EnemyType __instance)
        {
            Plugin.Info("EnemyType::Constructor [Postfix]");
            Caches.EnemyTypes.Add(__instance);
        }
    }
}
