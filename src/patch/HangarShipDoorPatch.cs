/*
 * After the ship door's Start, logs the call and hands the door to
 * model.Configuration.AdjustShipDoorHydraulicPower, so the door setting reaches it after the
 * game's own Start.
 */
using HarmonyLib;
using Lethal_Company_Variables.model;

namespace Lethal_Company_Variables.patch
{
    [HarmonyPatch(typeof(HangarShipDoor))]
    class HangarShipDoorPatch
    {
        [HarmonyPatch("Start")]
        [HarmonyPostfix]
        private static void Start_Postfix(HangarShipDoor __instance)
        {
            Plugin.Info("HangarShipDoor::Start [Postfix]");
            Configuration.AdjustShipDoorHydraulicPower(__instance);
        }
    }
}
