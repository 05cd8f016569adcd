/*
 * A postfix on TimeOfDay.Awake writes the configured deadline length and starting credits into
 * quotaVariables. GetMaxDeadlineDays later reads that deadline value back for the transpiled
 * RoundManager code.
 */
using HarmonyLib;
using Lethal_Company_Variables.model;

namespace Lethal_Company_Variables.patch
{
    [HarmonyPatch(typeof(TimeOfDay))]
    class TimeOfDayPatch
    {
        /// <summary>
        /// Change deadline days before company is created.
        /// </summary>
        [HarmonyPatch("Awake")]
        [HarmonyPostfix]
        private static void Awake_Patch(TimeOfDay __instance)
        {
            Plugin.Info("TimeOfDay::Awake [Postfix]");
            Configuration.UpdateDeadlineDays(__instance);
            Configuration.ModifyStartingCredits(__instance);
        }
    }
}
