using HarmonyLib;
using Lethal_Company_Variables.model;

namespace Lethal_Company_Variables.patch
{
    [HarmonyPatch(typeof(GrabbableObject))]
    class GrabbableObjectPatch
    {
        /// <summary>
        /// Scales the price of the apparatus, keys and hives that start in the level.
        /// </summary>
        [HarmonyPatch("Start")]
        [HarmonyPostfix]
        private static void Start_Postfix(GrabbableObject __instance)
        {
            Configuration.UpdateStaticItemPrice(__instance);
        }
    }
}
