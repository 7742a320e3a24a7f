/*
 * Holds the callback codes 1 to 7 that BasicObject.FireEvent switches on, and VirtualFileSystem_,
 * a COM-visible class whose methods each forward to the IVirtualFileSystem in its property.
 * BasicObject passes that class to the engine so the engine can reach the host's virtual file
 * system.
 */
using System.Runtime.InteropServices;
using FendaLin.Basic.Internal;

namespace FendaLin.Basic.Internal
{
   /// <summary>
   /// Callback message codes: the Notify kinds that FireEvent maps to events.
   /// </summary>
   internal class ModeFlags
      {
   #region CallBack message codes

   	/// <summary>internal reference</summary>
      public const int Begin = 1;
   	/// <summary>internal reference</summary>
      public const int End = 2;
   	/// <summary>internal reference</summary>
      public const int Pause = 3;
   	/// <summary>internal reference</summary>
      public const int Resume = 4;
   	/// <summary>internal reference</summary>
      public const int ErrorLog = 5;
   	/// <summary>internal reference</summary>
      public const int ModalDialogOpen = 6;
   	/// <summary>internal reference</summary>
      public const int ModalDialogClose = 7;
   #endregion CallBack message codes
      }

   [ComVisible(true)]
   public class VirtualFileSystem_ : VirtualFile_
      {
      /// <summary>
      /// Set and cleared by BasicObject's VirtualFileSystem property; while it is null, every
      /// method below throws NullReferenceException.
      /// </summary>
      internal IVirtualFileSystem VirtualFileSystem { get; set; }

      /// <summary>
      /// DispId 1 to 7 fix the dispatch identifiers that COM callers use through IDispatch.
      /// </summary>
      [DispId(1)]
      public string GetCaption(string name)
         {
         return VirtualFileSystem.GetCaption(name);
         }

      [DispId(2)]
      public System.DateTime GetTimestamp(string name)
         {
         return VirtualFileSystem.GetTimeStamp(name);
         }

      [DispId(3)]
      public string Combine(string basename, string name)
         {
         return VirtualFileSystem.Combine(basename,name);
         }


      [DispId(4)]
      public bool Exists(string name)
         {
         return VirtualFileSystem.Exists(name);
         }


      [DispId(5)]
      public string Read(string name)
         {
         return VirtualFileSystem.Read(name);
         }


      [DispId(6)]
      public void Write(string name, string text)
         {
         VirtualFileSystem.Write(name,text);
         }

      [DispId(7)]
      public void Delete(string name)
         {
         VirtualFileSystem.Delete(name);
         }

      }
}
