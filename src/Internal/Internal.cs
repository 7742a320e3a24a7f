/*
 * Declares the contracts between the Basic engine and its host: a COM-visible dual interface for
 * checking, reading, writing and deleting text at string paths, internal host callbacks, and state
 * enums. IBasicHost routes generic operations through the MethCode and PropCode enums, so one
 * InvokeMethod and one property pair serve every listed code.
 */
using FendaLin.Basic;

using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

//****************************************************************************

namespace FendaLin.Basic {
  namespace Internal {
    //--------------------------------------------------------------------------

    [ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsDual),
    Guid("B20ABC90-3858-1110-8F7F-0000861EF01D")]
    public interface VirtualFile_ {
      /// <summary>
      /// The fixed DispIds 1 to 7 are what late-bound COM callers bind to, so renumbering a member
      /// changes which method such a caller reaches.
      /// </summary>
      [DispId(1)]
      string GetCaption(string path);

      [DispId(2)]
      DateTime GetTimestamp(string path);

      [DispId(3)]
      string Combine(string basepath, string name);

      [DispId(4)]
      bool Exists(string path);

      [DispId(5)]
      string Read(string path);

      [DispId(6)]
      void Write(string path, string text);

      [DispId(7)]
      void Delete(string path);
    }
    //-----------------------------------------------------------------------------

    internal interface IOwnerAssemblyProvider {
      Assembly GetOwnerAssembly();
    }
    //-----------------------------------------------------------------------------

    internal enum HostState {
      Idle, Running, Paused, Stopped, Faulted, Closed
    }
    //-----------------------------------------------------------------------------

    internal enum ElementPart {
      Header, Footer, Body, Title, Subtitle, Caption, Label, Tooltip, Hint, Border, Margin, Padding,
	  Spacing
    }
    //---------------------------------------------------------------------------

    internal interface IBasicHost {
      void FireEvent(IFire fire, int kind);
      string GetMacroCaption(string macro);
      string GetMacroCode(string macro);
      string SetMacroCode(string macro, string code);
      string GetMacroFile();

	  bool IsDisconnecting();
	  bool IsRunning();
	  bool IsMenuModal();

      /// <summary>
      /// Takes the operation as a MethCode with its arguments packed in a params array and returns
      /// the result as object, which the caller must cast.
      /// </summary>
      object InvokeMethod(MethCode methCode, params object[] parms);

      /// <summary>
      /// Property access is keyed by PropCode, with values passed and returned as object.
      /// </summary>
      object GetProperty(PropCode propCode);
      void SetProperty(PropCode propCode, object newvalue);
    }
    //--------------------------------------------------------------------------

    internal enum ExecutionStatus {
      Ready, Busy, Waiting, Failed, Done
    }
    //-----------------------------------------------------------------------------
  }
}
