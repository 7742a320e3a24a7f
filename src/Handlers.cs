/*
 * Wraps a collection of script handlers. Count and Prefix are late-bound property gets, and the
 * indexer wraps each item as a Handler that shares this object's loader and error reporter.
 */
using System;
using FendaLin.Basic.Internal;

namespace FendaLin.Basic
{
    public class Handlers : FendaLin.Basic.ComObject
    {
        private Handlers(NativeLoader loader, IntPtr pHandlers, IFire fire)
            : base(loader, pHandlers, "Handlers.",fire,null)
        {
        }

        internal static Handlers Convert(NativeLoader loader, IntPtr pHandlers, IFire fire)
        {
            if (pHandlers == IntPtr.Zero)
            {
                return null;
            }

            return new Handlers(loader, pHandlers, fire);
        }

        public int Count
        {
            get
            {
                return (int)PropGet("Count");
            }
        }

        public string Prefix
        {
            get
            {
                return (string)PropGet("Prefix");
            }
        }

        public Handler this[object index]
        {
            get
            {
                // Reads Item with the given index, takes its dispatch pointer and wraps it,
                // yielding null when the pointer is zero.
                return Handler.ConvertToHandler(Loader, AutomationObject.GetDispatchPointer(PropGet("Item",index)), errorReporter);
            }
        }
    }
}
