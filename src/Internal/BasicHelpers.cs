/*
 * Static helpers shared across the library: fixed strings for captions, manifest data and
 * exception messages, plus small routines for message pumping, embedded icons, the assembly's
 * folder, install paths read from the registry, string joining and throwing. Some path pieces are
 * stored encoded and turned into text only at run time by DecodeBase64Xor, which Decode wraps.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

namespace FendaLin.Basic.Internal
{
  internal class BasicHelpers
  {
    public const string CompanyName = "Contoso Labs";
    public const string FrameworkVersion = "4.0"; // required .NET Framework Version
    /// <summary>
    /// FrameworkVersion as an integer with the dot dropped: "4.0" gives 40.
    /// </summary>
    public const int FrameworkVersionNumber = 40;

    //window captions
    public const string ProductTitle = "FendaLin Basic v10 - For .NET 4.0";
    public const string MacroPrefix = "*WW_Basic";
    
    //ProgIds namespaces
    public const string EditorProgId = "FendaLinBasicEditor.10";

    //Resource Assemblies
    public const string Dll32FileName = "calbetro_32w.dll";
    public const string Dll64FileName = "calbetro_64.dll";

    //manifest
    public const string BuildVersion = "10.40.001";
    public const string CopyrightText = "FendaLin Basic - Copyright Contoso Labs";
    public const string ShortProductName = "FendaLin Basic";

    //exceptions
    public const string PropertyGetNotSupportedMessage = "Property get is not supported.";
    public const string PropertySetNotSupportedMessage = "Property set is not supported.";
    public const string ObjectNotCreatedMessage = "Basic Object has not been created.";
    public const string ObjectNotInitializedMessage = "Basic Object has not been initialized.";
    public const string ObjectAlreadyInitializedMessage = "Basic Object has already been initialized.";
    public const string IdeWindowNotCreatedMessage = "Basic IDE's internal window has not been created.";
    public const string Decrypt64FailedMessage = "Decrypt64 failed.";
    public const string Encrypt64FailedMessage = "Encrypt64 failed.";
    public const string NoSyncInvokeMessage = "Basic Object does not have any ISynchronizeInvoke interface available. Call AttachForm or BeginBasicThread first.";
    public const string DisconnectNotAllowedMessage = "Operation not allowed during Disconnect.";

    /// <summary>
    /// Private, so the class is used only through its static members.
    /// </summary>
    private BasicHelpers() { }

    public static void ProcessMessages()
    {
      // Runs pending window messages on the calling thread, so other handlers can run in the
      // middle of the caller's work.
      Application.DoEvents();
    }

    public static Icon LoadIconResource(string resourceName)
    {
      // resourceName must be the full manifest resource name in this assembly, namespace prefix
      // included.
      return new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));
    }

    public static string GetAppDirectory()
    {
      string location = Assembly.GetExecutingAssembly().Location;
      // Location is empty for an assembly loaded without a file, and then an empty string is
      // returned; otherwise the folder ends with a backslash.
      if (! String.IsNullOrEmpty(location))
      {
        return Path.GetDirectoryName(location) + "\\";
      }
      return ""; 
    }// GetAppDirectory

    public static string GetAllUsersPath(string drive)
    {
      return FormatDrivePath(drive, "all");
    }

    public static string GetDefaultDrivePath(string drive)
    {
      return FormatDrivePath(drive, Decode("MjMlLi0wHx55Yn8SFSoiJA=="));
    }

    public static string FormatDrivePath(string drive, string subdir)
    {
      string format = Decode("A0kHQSAhGhoGLS4EA0RGWVxZNjcBHhgMUlFTVDg5HVYlBQYgbiACAytiLw8I");
      // Fills the decoded format with, in order, the drive, the subfolder, a part chosen by
      // process bitness (IntPtr.Size is 8 only in a 64-bit process) and one fixed decoded part.
      return string.Format(CultureInfo.InvariantCulture, format,
        drive, subdir, IntPtr.Size == 8 ? Decode("LmFg") : Decode("Jzg8YGY="), Decode("IDY8NDckMQ=="));
    }// FormatDrivePath

    public static string GetInstallPath(string subdir)
    {
      return ResolveRegistryPath("Software\\Polar Engineering\\FendaLin Basic v10 - For .NET 4.0\\InstallDirectory", subdir);
    }

    /// <summary>
    /// Splits regpath at its last backslash into key path and value name: "A\B\C" reads value C of
    /// key A\B. regpath must contain a backslash and the value must be a string. Returns an empty
    /// string, without subdir, when neither hive has it; otherwise the path gets a trailing
    /// backslash and subdir follows, so "C:\X" and "bin" give "C:\X\bin".
    /// </summary>
    public static string ResolveRegistryPath(string regpath, string subdir)
    {
      string s=null;
      int i = regpath.LastIndexOf('\\');
      string keyPath = regpath.Substring(0, i);
      string valueName = regpath.Substring(i + 1);
      // The per-user hive is read first and wins. HKEY_LOCAL_MACHINE is only a fallback.
      using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyPath))
      {
        if (rk != null)
        {
          s = (string)rk.GetValue(valueName);
        }// if
      }
      if(s==null)
      {
        using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath))
        {
          if (rk != null)
          {
            s = (string)rk.GetValue(valueName);
          }// if
        }
        if (s == null)
        {
          return "";
        }
      }
      if (!s.EndsWith("\\"))
      {
        s += '\\';
      }// if
      if (subdir != null)
      {
        s += subdir;
      }// if
      return s;
    }// ResolveRegistryPath

    public static string JoinStrings(string[] vString, string sep)
    {
      StringBuilder sb = new StringBuilder();
      // A separator is added only once the result is non-empty, so leading empty strings vanish:
      // with "," the array {"", "a"} gives "a", while {"a", "", "b"} gives "a,,b".
      foreach (string s in vString)
      {
        if (sb.Length > 0)
        {
          sb.Append(sep);
        }
        sb.Append(s);
      }
      return sb.ToString();
    }
    
    public static string ToUpperCase(string s)
    {
      return s.ToUpperInvariant();
    }

    /// <summary>
    /// Neither method returns normally; both always throw.
    /// </summary>
    public static void ThrowApplicationError(string text)
    {
      Rethrow(new ApplicationException(text));
    }
    public static void Rethrow(Exception e)
    {
      throw e;
    }

    public static string Decode(string s)
    {
      return DecodeBase64Xor(s);
    }

    public static string DecodeBase64Xor(string s)
    {
      //Decode64
      byte[] a = Convert.FromBase64String(s);
      // Each byte is XORed with (85 XOR length) XOR its index, both cut to a byte. For 3 bytes the
      // key is 86, so bytes 0, 1 and 2 are XORed with 86, 87 and 84. The result is read as UTF-8.
      int sz = a.Length;
      byte xbase = (byte)(85 ^ sz);
      for(int i=0;i<sz; i++)
      {
        a[i] ^= (byte)(xbase ^ (byte)i);
      }
      return Encoding.UTF8.GetString(a);
    }
  }// BasicHelpers
}
