/*
 * Static helpers that forward to the native loader for text encoding, encryption, dialog mode and
 * message pumping, plus DLL directory resolution and JSON parsing. The class has only a private
 * constructor and static members. DllDir is stored as given and normalised only when GetDllDir
 * reads it.
 */
using System;
using System.ComponentModel;
using System.Security;
using FendaLin.Basic.Internal;

namespace FendaLin.Basic
{
    /// <summary>
    /// Basic static utility functions.
    /// </summary>
    public sealed class Util
    {
        private static string _DllDir;

        static Util()
        {
        }

        private Util()
        {
        }

        /// <summary>
        /// A null setting stays null. A value starting with @ is passed through
        /// BasicHelpers.ResolveRegistryPath and returned as that gives it. Any other value gets a
        /// trailing backslash, so C:\Lib becomes C:\Lib\.
        /// </summary>
        internal static string GetDllDir()
        {
            string dir = _DllDir;
            if (dir != null)
            {
                if (dir.Length > 0 && dir[0] == '@')
                {
                    dir = BasicHelpers.ResolveRegistryPath(_DllDir,null);
                }
                else if (!dir.EndsWith("\\"))
                {
                    dir = dir + '\\';
                }
            }
            return dir;
        }

        public static string DllDir
        {
            get { return _DllDir; }
            set { _DllDir = value;}
        }

        /// <summary>
        /// Decode base 64 string.
        /// </summary>
        [Description("Decode base 64 string.")]
        public static string Decode64(string data)
        {
            string result = null;
            // The native call's success flag is ignored here, so the result is whatever the call
            // left in result, which starts as null.
            NativeLoader.ExecuteFunction(0, null, data, ref result);
            return result;
        }

        /// <summary>
        /// Decrypt base 64 string using RC4 stream decryption.
        /// </summary>
        [Description("Decrypt base 64 string using RC4 stream decryption.")]
        public static string Decrypt64(string password, string data)
        {
            string result = null;
            // A false result from the native call becomes an application error instead of a
            // returned value.
            if (!NativeLoader.ExecuteFunction(1, password, data, ref result))
            {
                BasicHelpers.ThrowApplicationError("Decrypt64 failed.");
            }
            return result;
        }

        /// <summary>
        /// DoEvents.
        /// </summary>
        [Description("DoEvents.")]
        public static void DoEvents()
        {
            // Calls the native loader and then the message pump, in that order.
            NativeLoader.ShutdownNative();
            BasicHelpers.ProcessMessages();
        }

        /// <summary>
        /// Encode base 64 string.
        /// </summary>
        [Description("Encode base 64 string.")]
        public static string Encode64(string data)
        {
            string result = null;
            NativeLoader.ExecuteFunction(2, null, data, ref result);
            return result;
        }

        /// <summary>
        /// Encrypt base 64 string using RC4 stream encryption.
        /// </summary>
        [Description("Encrypt base 64 string using RC4 stream encryption.")]
        public static string Encrypt64(string password, string data)
        {
            string result = null;
            if (!NativeLoader.ExecuteFunction(3, password, data, ref result))
            {
                BasicHelpers.ThrowApplicationError("Encrypt64 failed.");
            }
            return result;
        }

        /// <summary>
        /// Ignore dialogs mode.
        /// </summary>
        [Description("Gets or sets the ignore dialogs mode.")]
        public static bool IgnoreDialogs
        {
            get
            {
                // Forwards to the static NativeLoader.PersistedMode, so the mode is not held per
                // caller.
                return NativeLoader.PersistedMode;
            }
            set
            {
                NativeLoader.PersistedMode = value;
            }
        }

        /// <summary>
        /// Initialize the .NET help dll.
        /// </summary>
        [Description("Initialize the .NET help dll.")]
        public static void InitializeNetHelper()
        {
            NativeLoader.WarmUp();
        }

        /// <summary>
        /// Parse JSON text and return a dynamic object.
        /// </summary>
        /// 
        /// <param name="text">JSON </param>
        [Description("Parse JSON text and return a dynamic object.")]
        public static object ParseJson(string text)
        {
            // A new parser is created for each call.
            JsonParser parser = new JsonParser();
            return parser.Parse(text);
        }
    }
}
