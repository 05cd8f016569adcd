using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using HarmonyLib;

namespace Lethal_Company_Variables.utils
{
    /// <summary>
    /// A method's IL instructions, edited by index in a transpiler.
    /// </summary>
    public class ILUtils
    {
        private readonly List<CodeInstruction> _ils;

        private ILUtils(IEnumerable<CodeInstruction> instructions)
        {
            _ils = new List<CodeInstruction>(instructions);
        }

        public static ILUtils List(IEnumerable<CodeInstruction> instructions)
        {
            return new ILUtils(instructions);
        }

        /// <summary>
        /// The index of the first instruction with this opcode at or after start, or -1.
        /// </summary>
        public int Find(int start, OpCode opCode)
        {
            return _ils.FindIndex(start, il => il.opcode == opCode);
        }

        /// <summary>
        /// The index of the first instruction with this opcode and operand, or -1. An ldc.i4.s holds
        /// an sbyte, so it matches the int that is passed.
        /// </summary>
        public int Find(OpCode opCode, object operand)
        {
            return _ils.FindIndex(il => il.opcode == opCode && (Equals(il.operand, operand) || il.operand is sbyte value && Equals((int) value, operand)));
        }

        /// <summary>
        /// Writes the message through Plugin.Info each time the method runs.
        /// </summary>
        public void InsertLog(string message)
        {
            _ils.InsertRange(0, new[]
            {
                new CodeInstruction(OpCodes.Ldstr, message),
                new CodeInstruction(OpCodes.Call, new Action<string>(Plugin.Info).Method)
            });
        }

        /// <summary>
        /// At index, the local is passed to the consumer and its result stored back in the local.
        /// </summary>
        public void InsertMethodConsumer<T>(int index, int local, Func<T, T> consumer)
        {
            _ils.InsertRange(index, new[]
            {
                CodeInstruction.LoadLocal(local),
                new CodeInstruction(OpCodes.Call, consumer.Method),
                CodeInstruction.StoreLocal(local)
            });
        }

        /// <summary>
        /// Right after the instruction at index, the provider is called, and its result stored in
        /// the local, or left on the stack where local is -1.
        /// </summary>
        public void InsertMethodProvider<T>(int index, int local, Func<T> provider)
        {
            _ils.Insert(index + 1, new CodeInstruction(OpCodes.Call, provider.Method));
            if (local != -1)
            {
                _ils.Insert(index + 2, CodeInstruction.StoreLocal(local));
            }
        }

        public void Remove(int index)
        {
            _ils.RemoveAt(index);
        }

        public IEnumerable<CodeInstruction> GetEnumerable()
        {
            return _ils;
        }
    }
}
