/*
 * Wraps a loaded script module so its members can be called, evaluated and assigned by name
 * through the late-bound ComObject calls. Module metadata comes from properties whose names start
 * with two underscores. On failure it reads __LastException to recover the script exception.
 */
using System;
using System.Reflection;
using FendaLin.Basic.Internal;

namespace FendaLin.Basic
{
    public class Module : FendaLin.Basic.ComObject
    {
        internal Module(NativeLoader loader, IntPtr pModule, IFire fire)
            : base(loader, pModule, "Module.", fire,"__LastException")
        {
        }

        internal static Module ConvertToModule(NativeLoader loader, IntPtr pModule, IFire fire)
        {
            if (pModule == IntPtr.Zero)
            {
                return null;
            }

            return new Module(loader, pModule, fire);
        }

        /// <summary>
        /// void Call ( 
        /// [ byref ]
        ///     BSTR name,
        /// [ byref ] 
        ///     SAFEARRAY(VARIANT) args
        /// )
        /// </summary>
        public void Call(string name, params object[] args)
        {
            // The name goes straight to MethPA as the member to invoke, so the caller picks the
            // procedure. The result is dropped here and returned by Evaluate.
            MethPA(name, args);
        }

        public void CallPA(string name, object[] args)
        {
            MethPA(name, args);
        }

        /// <summary>
        /// VARIANT Evaluate ( 
        /// [ byref ]
        ///     BSTR name,
        /// [ byref ] 
        ///     SAFEARRAY(VARIANT) args
        /// )
        /// </summary>
        public object Evaluate(string name, params object[] args)
        {
            return MethPA(name, args);
        }

        public object EvaluatePA(string name, object[] args)
        {
            return MethPA(name, args);
        }

        /// <summary>
        /// void Let ( 
        /// [ byref ]
        ///     BSTR name,
        /// [ byref ] 
        ///     SAFEARRAY(VARIANT) args
        /// )
        /// </summary>
        public void Let(string name, params object[] args)
        {
            // Let assigns by value through the put member, while Set below uses the by-reference
            // put member.
            PropLetPA(name, args);
        }

        public void LetPA(string name, object[] args)
        {
            PropLetPA(name, args);
        }

        /// <summary>
        /// void Set ( 
        /// [ byref ]
        ///     BSTR name,
        /// [ byref ] 
        ///     SAFEARRAY(VARIANT) args
        /// )
        /// </summary>
        public void Set(string name, params object[] args)
        {
            PropSetPA(name, args);
        }

        public void SetPA(string name, params object[] args)
        {
            PropSetPA(name, args);
        }




        /// <summary>
        /// BSTR FileName
        /// </summary>
        public string FileName
        {
            get
            {
                // FileName is read from the __MacroName property.
                return (string)PropGet("__MacroName");
            }
        }
        /// <summary>
        /// Sets whether next debugger statement will activate the debugger.
        /// </summary>
        public bool StepInto
        {
            get
            {
                // StepInto uses the __StepInto property, and its setter writes it by value.
                return (bool)PropGet("__StepInto");
            }
            set
            {
                PropLet("__StepInto", value);
            }
        }

        /// <summary>
        /// BSTR Uses
        /// </summary>
        public string[] Uses
        {
            get
            {
                // The property holds newline-separated names, and empty entries are dropped, so
                // A\nB\n yields A and B.
                string names = (string)PropGet("__Uses");
                return names.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        public string[] PublicClassNames
        {
            get
            {
                string names = (string)PropGet("__PublicClassNames");
                return names.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }
}
