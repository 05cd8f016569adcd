/*
 * Patches the terminal: a prefix on TextPostProcess hides the weather in the displayed text, and a
 * transpiler on ParsePlayerSentence replaces a literal 10 with a call to
 * SignalTranslatorTerminalFix.
 */
using System.Collections.Generic;
using HarmonyLib;
using static Lethal_Company_Variables.model.Configuration;
using OpCodes = System.Reflection.Emit.OpCodes;
using Lethal_Company_Variables.utils;

namespace Lethal_Company_Variables.patch;

[HarmonyPatch(typeof(Terminal))]
class TerminalPatch
{
    [HarmonyPatch("TextPostProcess")]
    [HarmonyPrefix]
    private static void TextPostProcess_Patch(Terminal __instance, ref string modifiedDisplayText, ref TerminalNode node)
    {
        Plugin.Info("Terminal::TextPostProcess [Prefix]");
        HideWeatherInTerminal(__instance, ref modifiedDisplayText, ref node);
    }

    [HarmonyPatch("ParsePlayerSentence")]
    [HarmonyTranspiler]
    private static IEnumerable<CodeInstruction> ParsePlayerSentence_Transpiler(IEnumerable<CodeInstruction> instructions)
    {
        var ils = ILUtils.List(instructions);
        // The IL is returned unchanged unless the method loads the string "transmit" and contains
        // an ldc.i4.s 10. When both are found, the constant is removed and the call is inserted,
        // giving 126 or 10 depending on the setting.
        int transmitIndex = ils.Find(OpCodes.Ldstr, "transmit");
        if (transmitIndex == -1)
        {
            return ils.GetEnumerable();
        }
        int target = ils.Find(OpCodes.Ldc_I4_S, 10);

        if (target == -1)
        {
            return ils.GetEnumerable();
        }
        ils.Remove(target);
        ils.InsertMethodProvider(target - 1, -1, SignalTranslatorTerminalFix);

        return ils.GetEnumerable();
    }
}
