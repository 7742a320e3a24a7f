/*
 * Wraps one script handler object, exposing its named properties and its Call, Evaluate and Start
 * methods through the late-bound ComObject calls. On failure it reads the object's LastException
 * property to recover the script exception, and its traces are prefixed with Handler.
 */
using System;
using FendaLin.Basic.Internal;

namespace FendaLin.Basic
{
    public class Handler : FendaLin.Basic.ComObject
    {
        internal Handler(NativeLoader loader, IntPtr pHandler, IFire fire)
            : base(loader, pHandler, "Handler.", fire,"LastException")
        {
        }

        internal static Handler ConvertToHandler(NativeLoader loader, IntPtr pHandler, IFire fire)
        {
            if (pHandler == IntPtr.Zero)
            {
                return null;
            }

            return new Handler(loader, pHandler, fire);
        }

        /// <summary>
        /// bool Exists
        /// </summary>
        public bool Exists
        {
            get
            {
                // Each read is a fresh late-bound property get, so no value is cached.
                return (bool)PropGet("Exists");
            }
        }

        public bool IsModuleLoaded
        {
            get
            {
                return (bool)PropGet("IsModuleLoaded");
            }
        }

        public string ProcName
        {
            get
            {
                return (string)PropGet("ProcName");
            }
        }

        /// <summary>
        /// string Prototype
        /// </summary>
        public string Prototype
        {
            get
            {
                return (string)PropGet("Prototype");
            }
        }
        
        public bool StepInto
        {
            get
            {
                return (bool)PropGet("StepInto");
            }
            set
            {
                // Writes by value through PropLet, the put member rather than the by-reference
                // set.
                PropLet("StepInto", value);
            }
        }
        
        public void Call(params object[] args)
        {
            // The params and PA forms of each method share one path: Call and Start drop the
            // result, and Evaluate returns it.
            MethPA("Call", args);
        }

        public void CallPA(object[] args)
        {
            MethPA("Call", args);
        }

        public object Evaluate(params object[] args)
        {
            return MethPA("Evaluate", args);
        }

        public object EvaluatePA(object[] args)
        {
            return MethPA("Evaluate", args);
        }

        public void Start(params object[] args)
        {
            MethPA("Start", args);
        }
        
        public void StartPA(object[] args)
        {
            MethPA("Start", args);
        }
    }
}
