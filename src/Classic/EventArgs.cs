/*
 * Event argument types that carry data between an event's raiser and its handlers. Readonly fields
 * hold the inputs fixed at construction, while public writable fields hold answers a handler may
 * change; each constructor sets the default answer that stands when no handler changes it.
 */
namespace FendaLin.Basic.Classic
{
  public class AdjustReturnTypeEventArgs : System.EventArgs
  {
    public readonly string FullDataTypeName, Method;
    /// <summary>
    /// Writable so a handler can replace the return type; it starts as the value passed to the
    /// constructor.
    /// </summary>
    public string ReturnType;

    public AdjustReturnTypeEventArgs(string fullDataTypeName,string method, string returnType)
    {
      FullDataTypeName = fullDataTypeName;
      Method = method;
      ReturnType = returnType;
    }
  }// AdjustReturnType
  //-------------------------------
  public class CloseSheetEventArgs : System.EventArgs
  {
    public readonly int Sheet;
    /// <summary>
    /// An int holding a SheetCloseConstants value rather than a bool; it starts as
    /// CancelSheetClose, so a handler must change it to let the sheet close.
    /// </summary>
    public int Cancel;

    public CloseSheetEventArgs(int sheet)
    {
      Sheet = sheet;
      // default, unless overridden in the event's handler.
      Cancel = (int)SheetCloseConstants.CancelSheetClose;
    }
  }//CloseSheet
  //------------------------------
  public class CloseWindowEventArgs : System.EventArgs
  {
    public bool MinimizeWindow;

    public CloseWindowEventArgs()
    {
      // default, unless overridden in the event's handler.
      MinimizeWindow = true;
    }
  }// CloseWindowEventArgs
  //------------------------------
  public class TextEventArgs : System.EventArgs
  {
    public readonly string Text;

    public TextEventArgs(string text)
    {
      Text = text;
    }
  }//TextEventArgs
  //----------------------------------------------
  public class DesignModeEventArgs : System.EventArgs
  {
    /// <summary>
    /// The constructor leaves this unset, so it stays false unless a handler sets it.
    /// </summary>
    public bool Cancel;

    public DesignModeEventArgs()
    {
    }
  }// DesignModeEventArgs
  //-----------------------------------------------
  public class ErrorLogEventArgs : System.EventArgs
  {
    public readonly int Index;

    public ErrorLogEventArgs(int index)
    {
      Index = index;
    }
  }// ErrorLogEventArgs
  //---------------------------------------
  public class GetMacroCaptionEventArgs : System.EventArgs
  {
    public string Caption;

    public GetMacroCaptionEventArgs(string fileName)
    {
      // Starts as the file name, so a handler that does nothing leaves the caption equal to the
      // file name.
      Caption = fileName;
    }
  }// GetMacroCaptionEventArgs
  //---------------------------------------
  public class GetMacroNameEventArgs : System.EventArgs
  {
    public readonly bool OpenDialog;
    public readonly string DefaultExt;
    public readonly string Filter;
    public string FileName;
    /// <summary>
    /// Not set by the constructor, so it stays false until a handler marks the request as dealt
    /// with.
    /// </summary>
    public bool Handled;

    public GetMacroNameEventArgs(
      bool openDialog, string defaultExt,
      string filter, string fileName)
    {
      OpenDialog = openDialog;
      DefaultExt = defaultExt;
      Filter = filter;
      FileName = fileName;
    }
  }//GetMacroNameEventArgs 
  //-------------------------------------------
  public class HelpEventArgs : System.EventArgs
  {
    public readonly string Text;
    /// <summary>
    /// Left at its default of false by the constructor.
    /// </summary>
    public bool Cancel;

    public HelpEventArgs(string text)
    {
      Text = text;
    }
  }// HelpEventArgs
}
