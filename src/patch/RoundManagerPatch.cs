/*
 * Adjusts RoundManager through Harmony: an Awake postfix sets the scrap multipliers, and three
 * transpilers splice Configuration calls into the enemy spawning methods. Each transpiler wraps
 * the IL in an ILUtils list, finds a store to a local by opcode search from index 0, and inserts
 * just after it a call to one of the UpdateXxxEnemyAmount methods for that local.
 * PlotOutEnemiesForNextHour also replaces its first ldc.i4.3 with a call to GetMaxDeadlineDays.
 */
using System.Collections.Generic;
using HarmonyLib;
using Lethal_Company_Variables.utils;
using OpCodes = System.Reflection.Emit.OpCodes;

namespace Lethal_Company_Variables.patch
{
    [HarmonyPatch(typeof(RoundManager))]
    class RoundManagerPatch
    {
        /// <summary>
        /// Messages passed to InsertLog, one for each transpiled method.
        /// </summary>
        private const string INFORM_SPAWN_DAYTIME_ENEMIES_OUTSIDE_TRANSPILER = "RoundManager::SpawnDaytimeEnemiesOutside [Transpiler]";
        private const string INFORM_PLOT_OUT_ENEMIES_FOR_NEXT_HOUR_TRANSPILER = "RoundManager::PlotOutEnemiesForNextHour [Transpiler]";
        private const string INFORM_SPAWN_ENEMIES_OUTSIDE_TRANSPILER = "RoundManager::SpawnEnemiesOutside [Transpiler]";

        /// <summary>
        /// Update when round has started to ensure consistent settings.
        /// </summary>
        [HarmonyPatch("Awake")]
        [HarmonyPostfix]
        private static void Awake_Postfix(RoundManager __instance)
        {
            // Both values are plain assignments, so a second Awake cannot stack the multipliers.
            Plugin.Info("RoundManager::Awake [Postfix]");
            // Update scrap value
            model.Configuration.UpdateScrapPrice(__instance);
            // Update scrap amount
            model.Configuration.UpdateScrapAmount(__instance);
        }
        

        [HarmonyPatch("SpawnDaytimeEnemiesOutside")]
        [HarmonyTranspiler]
        private static IEnumerable<CodeInstruction> SpawnDaytimeEnemiesOutside_Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var ils = ILUtils.List(instructions);
            ils.InsertLog(INFORM_SPAWN_DAYTIME_ENEMIES_OUTSIDE_TRANSPILER);
            //Find Stloc_2 and set after that
            int index = ils.Find(0, OpCodes.Stloc_2) + 1;
            // The index points just past the first stloc.2, so local slot 2 goes through
            // UpdateDaytimeOutsideEnemyAmount right after the game stores it.
            ils.InsertMethodConsumer<int>(index, 2, model.Configuration.UpdateDaytimeOutsideEnemyAmount);
            return ils.GetEnumerable();
        }

        [HarmonyPatch("PlotOutEnemiesForNextHour")]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> PlotOutEnemiesForNextHour_Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var ils = ILUtils.List(instructions);
            ils.InsertLog(INFORM_PLOT_OUT_ENEMIES_FOR_NEXT_HOUR_TRANSPILER);
            //Find Stloc_3 and set after that.
            int indexStloc3 = ils.Find(0, OpCodes.Stloc_3) + 1;
            //Find Ldc_I4_3 - Same line as Deadline days limit.
            int indexLdci43 = ils.Find(0, OpCodes.Ldc_I4_3);
            // A -1 from Find counts as not found, and a match at index 0 is skipped as well. The
            // literal is removed and a GetMaxDeadlineDays call is inserted through
            // InsertMethodProvider, so the method gets the configured deadline length instead of
            // the hard-coded 3.
            if (indexLdci43 > 0)
            {
                ils.Remove(indexLdci43);
                ils.InsertMethodProvider(indexLdci43 - 1, -1, model.Configuration.GetMaxDeadlineDays);
            }
            
            // indexStloc3 is 0 only when Find returned -1, so the insertion is skipped when no
            // stloc.3 exists.
            if (indexStloc3 > 0)
            {
                ils.InsertMethodConsumer<int>(indexStloc3, 3, model.Configuration.UpdateEnemyAmount);
            }
            return ils.GetEnumerable();
        }
        

        [HarmonyPatch("SpawnEnemiesOutside")]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> SpawnEnemiesOutside_Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var ils = ILUtils.List(instructions);
            //Find Stloc_3 and set after that
            int index = ils.Find(0, OpCodes.Stloc_3) + 1;
            ils.InsertMethodConsumer<int>(index, 3, model.Configuration.UpdateOutsideEnemyAmount);
            // The log is added only after the consumer, so no other insertion happens between
            // finding the index and using it.
            ils.InsertLog(INFORM_SPAWN_ENEMIES_OUTSIDE_TRANSPILER);
            return ils.GetEnumerable();
        }
    }
}
