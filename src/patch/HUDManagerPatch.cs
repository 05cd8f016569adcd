using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using HarmonyLib;
using Lethal_Company_Variables.utils;
using static Lethal_Company_Variables.model.Configuration;

namespace Lethal_Company_Variables.patch
{
    /// <summary>
    /// Replaces the signal translator's limits and the death penalty's share with calls that read
    /// the settings, the way TerminalPatch replaces the terminal's limit.
    /// </summary>
    [HarmonyPatch(typeof(HUDManager))]
    class HUDManagerPatch
    {
        [HarmonyPatch("UseSignalTranslatorServerRpc")]
        [HarmonyTranspiler]
        private static IEnumerable<CodeInstruction> UseSignalTranslatorServerRpc_Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            return ReplaceConstant(instructions, OpCodes.Ldc_I4_S, 12, SignalTranslatorServerLengthCheck);
        }

        [HarmonyPatch("UseSignalTranslatorClientRpc")]
        [HarmonyTranspiler]
        private static IEnumerable<CodeInstruction> UseSignalTranslatorClientRpc_Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            return ReplaceConstant(instructions, OpCodes.Ldc_I4_S, 10, SignalTranslatorClientLengthCheck);
        }

        [HarmonyPatch("ApplyPenalty")]
        [HarmonyTranspiler]
        private static IEnumerable<CodeInstruction> ApplyPenalty_Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            return ReplaceConstant(instructions, OpCodes.Ldc_R4, 0.2f, GetDeathPenalty);
        }

        /// <summary>
        /// The first load of the constant becomes a call to the provider; without one, the method
        /// is returned unchanged.
        /// </summary>
        private static IEnumerable<CodeInstruction> ReplaceConstant<T>(IEnumerable<CodeInstruction> instructions, OpCode opCode, object constant, Func<T> provider)
        {
            var ils = ILUtils.List(instructions);
            int target = ils.Find(opCode, constant);
            if (target != -1)
            {
                ils.Remove(target);
                ils.InsertMethodProvider(target - 1, -1, provider);
            }
            return ils.GetEnumerable();
        }
    }
}
