/*
 * Holds fixed tables of event, method and property definitions, and answers lookups and
 * default-value queries over them. A static constructor fills three arrays once, before any static
 * member is first used. The Get*Definition methods then index those arrays by casting a code enum
 * to int. Each PropertyDefinition holds one of four shapes of data: a Boolean style mask, a color
 * element, a rectangle part, or a pair of get/set message ids. It uses reflection over a
 * caller-supplied type to find a default by property name. GetDefaultValues and
 * InvokeForEachProperty walk the whole property table in slot order, handing each entry to
 * TryGetDefaultValue or to a caller's callback.
 */
namespace FendaLin.Basic.Internal {
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Drawing;
  using System.Reflection;

  /// <summary>
  /// Class containing static meta data for IDE-defined properties
  /// and methods.
  /// </summary>
  
  class DefinitionTables {
    /// <summary>
    /// Delegate for ForEach method.
    /// </summary>

    public delegate bool ForEach(PropertyDefinition propdef, object[] parms);
    
    /// <summary>
    /// Indexed by (int)PropCode, so GetPropertyDefinition returns the right entry only if each slot
    /// holds the definition whose Code, cast to int, equals that slot's index. The static
    /// constructor assigns all 103 slots, 0 to 102, though not in source order.
    /// </summary>
    static PropertyDefinition[] propertyDefinitions;
    /// <summary>
    /// Indexed by (int)MethCode in the same way; each of its 52 slots is set once, in ascending
    /// order.
    /// </summary>
    static MethodDefinition[] methodDefinitions;
    /// <summary>
    /// Stores TraceEntry records rather than a dedicated definition type, indexed by
    /// (int)EventCode; all 52 slots are set.
    /// </summary>
    static TraceEntry[] eventDefinitions;

    /// <summary>
    /// Static constructor.
    /// </summary>
    
    static DefinitionTables() {
      // The length must cover every EventCode that GetEventDefinition is asked for; a code whose
      // integer value is 52 or more makes that lookup throw IndexOutOfRangeException.
      eventDefinitions = new TraceEntry[52];
      
      // Entries with no parameters pass null for the letter string and no names after it.
      eventDefinitions[0] = new TraceEntry(EventCode.ActiveSheetChange,
        TraceConstants.ActionEvent, null);

      // In every event entry the string argument has one letter per name that follows it. Here
      // "iib" pairs position by position with FullDataTypeName, Method and ReturnType. Adding or
      // removing a name means editing the string so the counts stay equal.
      eventDefinitions[1] = new TraceEntry(EventCode.AdjustReturnType,
        TraceConstants.ActionEvent, "iib", "FullDataTypeName", "Method",
        "ReturnType");

      eventDefinitions[2] = new TraceEntry(EventCode.Begin, TraceConstants.ActionEvent, null);

      eventDefinitions[3] = new TraceEntry(EventCode.CaptionChange, TraceConstants.ActionEvent, null);

      eventDefinitions[4] = new TraceEntry(EventCode.Change, TraceConstants.ActionEvent, null);

      eventDefinitions[5] = new TraceEntry(EventCode.CloseSheet, TraceConstants.ActionEvent,
        "io", "Sheet", "Cancel");

      eventDefinitions[6] = new TraceEntry(EventCode.CloseWindow, TraceConstants.ActionEvent, "o",
        "MinimizeWindow");

      eventDefinitions[7] = new TraceEntry(EventCode.DebugClear, TraceConstants.ActionEvent, null);
      
      // DebugPrint is one of the entries marked QueryEvent rather than ActionEvent; the kind comes
      // only from this argument.
      eventDefinitions[8] = new TraceEntry(EventCode.DebugPrint, TraceConstants.QueryEvent, "i", "Text");

      // DebugTrace is the only event entry whose kind is TraceConstants.None.
      eventDefinitions[9] = new TraceEntry(EventCode.DebugTrace, TraceConstants.None, "i", "Text");
      
      eventDefinitions[10] = new TraceEntry(EventCode.DialogIdle, TraceConstants.ActionEvent, null);

      eventDefinitions[11] = new TraceEntry(EventCode.Disconnected, TraceConstants.ActionEvent, null);

      eventDefinitions[12] = new TraceEntry(EventCode.Disconnecting, TraceConstants.ActionEvent, null);

      eventDefinitions[13] = new TraceEntry(EventCode.DoEvents, TraceConstants.ActionEvent, null);
      
      eventDefinitions[14] = new TraceEntry(EventCode.End, TraceConstants.ActionEvent, null);

      eventDefinitions[15] = new TraceEntry(EventCode.EnterDesignMode, TraceConstants.ActionEvent, "o",
        "Cancel");

      eventDefinitions[16] = new TraceEntry(EventCode.ErrorAlert, TraceConstants.ActionEvent, null);

      eventDefinitions[17] = new TraceEntry(EventCode.ErrorLog, TraceConstants.ActionEvent, "i",
        "Index");

      eventDefinitions[18] = new TraceEntry(EventCode.FileMRUChange, TraceConstants.ActionEvent, null);

      eventDefinitions[19] = new TraceEntry(EventCode.FileExit, TraceConstants.ActionEvent, null);

      eventDefinitions[20] = new TraceEntry(EventCode.FontChanged, TraceConstants.QueryEvent, null);

      eventDefinitions[21] = new TraceEntry(EventCode.GetAssemblyNames, TraceConstants.QueryEvent,
        "o", "AssemblyNames");
      
      eventDefinitions[22] = new TraceEntry(EventCode.GetMacroCaption, TraceConstants.QueryEvent,
        "b", "MacroCaption");

      // The longest signature in the event table: five letters aligned with the five names,
      // OpenDialog through Cancel.
      eventDefinitions[23] = new TraceEntry(EventCode.GetMacroName, TraceConstants.QueryEvent, "iiioo",
        "OpenDialog", "DefaultExt", "Filter", "FileName", "Cancel");

      eventDefinitions[24] = new TraceEntry(EventCode.HandleError, TraceConstants.ActionEvent, null);

      eventDefinitions[25] = new TraceEntry(EventCode.Help, TraceConstants.QueryEvent, "io", "Text",
        "Cancel");

      eventDefinitions[26] = new TraceEntry(EventCode.IdeUpdate, TraceConstants.ActionEvent, "i",
        "IdeElement");

      eventDefinitions[27] = new TraceEntry(EventCode.LeaveDesignMode, TraceConstants.ActionEvent, "o",
        "Cancel");

      eventDefinitions[28] = new TraceEntry(EventCode.MacroBegin, TraceConstants.ActionEvent, "i",
        "FileName");

      eventDefinitions[29] = new TraceEntry(EventCode.MacroEnd, TraceConstants.ActionEvent, "i",
        "FileName");

      eventDefinitions[30] = new TraceEntry(EventCode.MapMacroName, TraceConstants.QueryEvent, "ib",
        "BaseName", "FileName");

      eventDefinitions[31] = new TraceEntry(EventCode.MenuCommandsEnableChanged, TraceConstants.ActionEvent,
        null);

      eventDefinitions[32] = new TraceEntry(EventCode.ModalDialog, TraceConstants.ActionEvent, "i",
        "Displayed");

      eventDefinitions[33] = new TraceEntry(EventCode.ModalIdeDialog, TraceConstants.ActionEvent, "i",
        "Displayed");

      eventDefinitions[34] = new TraceEntry(EventCode.NewInstance, TraceConstants.ActionEvent, "io",
        "FileName", "Instance");

      eventDefinitions[35] = new TraceEntry(EventCode.OpenSheet, TraceConstants.ActionEvent, "i",
        "Sheet");

      eventDefinitions[36] = new TraceEntry(EventCode.OverrideMenuCommand, TraceConstants.ActionEvent,
        "io", "CmdId", "Cancel");

      eventDefinitions[37] = new TraceEntry(EventCode.OverrideModalWindowOwner, TraceConstants.ActionEvent,
        "b", "Handle");

      eventDefinitions[38] = new TraceEntry(EventCode.OverrideTypeLibHelp, TraceConstants.ActionEvent,
        "iio", "TypeLibGUID", "HelpContext", "Cancel");

      eventDefinitions[39] = new TraceEntry(EventCode.ParseProperties, TraceConstants.ActionEvent, "iio",
        "FileName", "Properties", "Cancel");

      eventDefinitions[40] = new TraceEntry(EventCode.Pause, TraceConstants.ActionEvent, null);

      eventDefinitions[41] = new TraceEntry(EventCode.Pending, TraceConstants.ActionEvent, null);

      eventDefinitions[42] = new TraceEntry(EventCode.ReadMacro, TraceConstants.ActionEvent, "iooo",
        "FileName", "Code", "Changed", "Cancel");

      eventDefinitions[43] = new TraceEntry(EventCode.ReceivedAppSyncMessage, 
        TraceConstants.ActionEvent, "ii", "Data", "Id");

      eventDefinitions[44] = new TraceEntry(EventCode.Resume, TraceConstants.ActionEvent, null);

      eventDefinitions[45] = new TraceEntry(EventCode.SelChange, TraceConstants.ActionEvent, null);

      eventDefinitions[46] = new TraceEntry(EventCode.ShowForm, TraceConstants.ActionEvent, null);
      
      eventDefinitions[47] = new TraceEntry(EventCode.Special1Print, TraceConstants.QueryEvent,
        "i", "Text");

      eventDefinitions[48] = new TraceEntry(EventCode.StatusBar, TraceConstants.QueryEvent, "iio",
        "Text", "Alert", "Handled");

      eventDefinitions[49] = new TraceEntry(EventCode.Synchronizing, 
        TraceConstants.ActionEvent, "ii", "Param", "Id");
      
      eventDefinitions[50] = new TraceEntry(EventCode.UpdateProperties, TraceConstants.ActionEvent, "ib",
        "FileName", "Properties");

      eventDefinitions[51] = new TraceEntry(EventCode.WriteMacro, TraceConstants.ActionEvent, "iio",
        "FileName", "Code", "Cancel");

      // Method entries go through a params constructor, so the trailing strings become the Names
      // array. An entry that lists no names gets an empty array, not null.
      methodDefinitions = new MethodDefinition[52];

      // ActivateWindow lists no parameters and uses System.TypeCode.Empty as its result kind, as
      // do other entries such as RunFile and Wait.
      methodDefinitions[0] = new MethodDefinition(MethCode.ActivateWindow, TraceConstants.Action,
        System.TypeCode.Empty);

      methodDefinitions[1] = new MethodDefinition(MethCode.AddExtension, TraceConstants.Action, 
        System.TypeCode.Boolean, "prefix", "extObj");

      methodDefinitions[2] = new MethodDefinition(MethCode.AddExtensionObject, TraceConstants.Action,
        System.TypeCode.Boolean, "prefix", "extObj");

      methodDefinitions[3] = new MethodDefinition(MethCode.AddExtensionObjectWithEvents, TraceConstants.Action,
        System.TypeCode.Boolean, "name", "extObj");

      methodDefinitions[4] = new MethodDefinition(MethCode.AddExtensionWithEvents, TraceConstants.Action,
        System.TypeCode.Boolean, "name", "extObj");

      methodDefinitions[5] = new MethodDefinition(MethCode.AddImports, TraceConstants.Action,
        System.TypeCode.Boolean, "imports");

      // AddReference is the only reference-adding entry with a third name, sandboxRules;
      // AddSafeReference and AddScriptableReference take only assembly and imports.
      methodDefinitions[6] = new MethodDefinition(MethCode.AddReference, TraceConstants.Action,
        System.TypeCode.Boolean, "assembly", "imports", "sandboxRules");

      methodDefinitions[7] = new MethodDefinition(MethCode.AddSafeReference, TraceConstants.Action,
        System.TypeCode.Boolean, "assembly", "imports");

      methodDefinitions[8] = new MethodDefinition(MethCode.AddScriptableReference, TraceConstants.Action,
        System.TypeCode.Boolean, "assembly", "imports");

      methodDefinitions[9] = new MethodDefinition(MethCode.Assign, TraceConstants.Action, System.TypeCode.Empty,
        "expression", "newValue");

      methodDefinitions[10] = new MethodDefinition(MethCode.AttachToForm, TraceConstants.Action,
        System.TypeCode.Empty, "form", "manage");

      methodDefinitions[11] = new MethodDefinition(MethCode.CloseSheet, TraceConstants.Action,
        System.TypeCode.Boolean, "sheet");

      methodDefinitions[12] = new MethodDefinition(MethCode.CreateHandler, TraceConstants.Action,
        System.TypeCode.Object, "prototype");

      methodDefinitions[13] = new MethodDefinition(MethCode.CreateHandlers,TraceConstants.Action,
        System.TypeCode.Object, "prefix", "eventObj");

      methodDefinitions[14] = new MethodDefinition(MethCode.CreateInstance, TraceConstants.Action,
        System.TypeCode.Object, "fileName");

      methodDefinitions[15] = new MethodDefinition(MethCode.CreateOverlappedWindow, TraceConstants.Action,
        System.TypeCode.Empty);

      methodDefinitions[16] = new MethodDefinition(MethCode.Disconnect, TraceConstants.Action,
        System.TypeCode.Boolean);

      methodDefinitions[17] = new MethodDefinition(MethCode.Evaluate, TraceConstants.Action, 
        System.TypeCode.String, "expression");

      methodDefinitions[18] = new MethodDefinition(MethCode.EvaluateObject, TraceConstants.Action,
        System.TypeCode.Object, "expression");

      methodDefinitions[19] = new MethodDefinition(MethCode.EvaluateVariant, TraceConstants.Action,
        System.TypeCode.Object, "expression");

      methodDefinitions[20] = new MethodDefinition(MethCode.ExecuteMenuCommand, TraceConstants.Action,
        System.TypeCode.Boolean, "cmdId");

      methodDefinitions[21] = new MethodDefinition(MethCode.FindOrCreateProc, TraceConstants.Action,
        System.TypeCode.Empty, "procName");

      // Twelve method entries carry TraceConstants.Query: FindSheet, IndexFromLine,
      // IndexFromPoint, IsInitialized, IsMenuCommandChecked, IsMenuCommandEnabled, IsModuleLoaded,
      // LineFromIndex, MacroCaption, MacroCode and SelectSheet, plus none other than these; every
      // remaining entry is Action.
      methodDefinitions[22] = new MethodDefinition(MethCode.FindSheet, TraceConstants.Query,
        System.TypeCode.Int32, "fileName");

      methodDefinitions[23] = new MethodDefinition(MethCode.IndexFromLine, TraceConstants.Query,
        System.TypeCode.Int32, "line");

      methodDefinitions[24] = new MethodDefinition(MethCode.IndexFromPoint, TraceConstants.Query,
        System.TypeCode.Int32, "x", "y");

      methodDefinitions[25] = new MethodDefinition(MethCode.Initialize, TraceConstants.Action,
        System.TypeCode.Empty, "secret");
      
      methodDefinitions[26] = new MethodDefinition(MethCode.IsInitialized, TraceConstants.Query,
        System.TypeCode.Boolean);

      methodDefinitions[27] = new MethodDefinition(MethCode.IsMenuCommandChecked, TraceConstants.Query,
        System.TypeCode.Boolean, "cmdId");

      methodDefinitions[28] = new MethodDefinition(MethCode.IsMenuCommandEnabled,
        TraceConstants.Query, System.TypeCode.Boolean, "cmdId");

      methodDefinitions[29] = new MethodDefinition(MethCode.IsModuleLoaded,
        TraceConstants.Query, System.TypeCode.Boolean, "fileName");

      methodDefinitions[30] = new MethodDefinition(MethCode.LineFromIndex, TraceConstants.Query,
        System.TypeCode.Int32, "index");

      methodDefinitions[31] = new MethodDefinition(MethCode.LoadModule, TraceConstants.Action,
        System.TypeCode.Boolean, "fileName");

      methodDefinitions[32] = new MethodDefinition(MethCode.MacroCaption, TraceConstants.Query,
        System.TypeCode.String, "fileName");

      methodDefinitions[33] = new MethodDefinition(MethCode.MacroCode, TraceConstants.Query,
        System.TypeCode.String, "fileName");

      methodDefinitions[34] = new MethodDefinition(MethCode.MergeMenu, TraceConstants.Action,
        System.TypeCode.Empty, "menu", "fileExitVisible");

      methodDefinitions[35] = new MethodDefinition(MethCode.MergeMenuStrip, TraceConstants.Action,
        System.TypeCode.Empty, "menuStrip", "fileExitVisible");

      methodDefinitions[36] = new MethodDefinition(MethCode.ModuleInstance, TraceConstants.Action,
        System.TypeCode.Object, "fileName", "createNew");

      // The method coded Query is marked TraceConstants.Action; the trace kind is taken from this
      // argument, never from the method's name.
      methodDefinitions[37] = new MethodDefinition(MethCode.Query, TraceConstants.Action,
        System.TypeCode.Object, "command");

      methodDefinitions[38] = new MethodDefinition(MethCode.RemoveExtensions, TraceConstants.Action,
        System.TypeCode.Boolean, "fileName");

      methodDefinitions[39] = new MethodDefinition(MethCode.ReportError, TraceConstants.Action,
        System.TypeCode.Boolean, "err");

      methodDefinitions[40] = new MethodDefinition(MethCode.RunFile, TraceConstants.Action,
        System.TypeCode.Empty, "fileName");

      methodDefinitions[41] = new MethodDefinition(MethCode.RunThis, TraceConstants.Action,
        System.TypeCode.Empty, "code");

      methodDefinitions[42] = new MethodDefinition(MethCode.SendAppSyncMessage, TraceConstants.Action,
        System.TypeCode.Empty, "data", "id");

      // SelectSheet combines TraceConstants.Query with an Empty result kind.
      methodDefinitions[43] = new MethodDefinition(MethCode.SelectSheet, TraceConstants.Query,
        System.TypeCode.Empty, "sheet");

      methodDefinitions[44] = new MethodDefinition(MethCode.SetMacroStale, TraceConstants.Action,
        System.TypeCode.Empty, "fileName");

      methodDefinitions[45] = new MethodDefinition(MethCode.Shutdown, TraceConstants.Action,
        System.TypeCode.Int32);

      // SymbolInfo has the most parameters in the method table, four, and Names keeps them in the
      // order written here.
      methodDefinitions[46] = new MethodDefinition(MethCode.SymbolInfo, TraceConstants.Action,
        System.TypeCode.String, "fileName", "expr", "index", "publicOnly");

      methodDefinitions[47] = new MethodDefinition(MethCode.Synchronize, TraceConstants.Action,
        System.TypeCode.Empty, "param", "id");

      methodDefinitions[48] = new MethodDefinition(MethCode.SyntaxCheck, TraceConstants.Action,
        System.TypeCode.Boolean);

      methodDefinitions[49] = new MethodDefinition(MethCode.Trace, TraceConstants.Action,
        System.TypeCode.Empty, "categories");

      methodDefinitions[50] = new MethodDefinition(MethCode.UnloadModule, TraceConstants.Action,
        System.TypeCode.Boolean, "fileName");

      methodDefinitions[51] = new MethodDefinition(MethCode.Wait, TraceConstants.Action,
        System.TypeCode.Empty, "delay");

      // Property slots are assigned by explicit index, so the order of the statements below does
      // not matter. Slot 50 is set after 51 and 52, and slot 91 before 87, yet each index from 0
      // to 102 is written exactly once.
      propertyDefinitions = new PropertyDefinition[103];

      // Generic entries give a TypeCode and two integers, which are stored as GetMessageId and
      // SetMessageId in that order.
      propertyDefinitions[0] = new PropertyDefinition(PropCode.ActiveSheet, System.TypeCode.Int32, 1349, 1350);

      // Boolean entries use the three-argument constructor: an integer stored in Style and a flag
      // stored in Invert. Kind is fixed to Boolean and both message ids stay 0.
      propertyDefinitions[1] = new PropertyDefinition(PropCode.AlwaysSplit, 16, false);

      propertyDefinitions[2] = new PropertyDefinition(PropCode.AttributeInstancing, System.TypeCode.Int32,
        1544, 1545);

      propertyDefinitions[3] = new PropertyDefinition(PropCode.AttributeName, System.TypeCode.String, 1398,
        1399);

      // Color entries pass only an ElementPart. Their default comes from the fixed color list in
      // TryGetDefaultValue, not from an attribute.
      propertyDefinitions[4] = new PropertyDefinition(PropCode.BackColor, ElementPart.Hint);

      propertyDefinitions[5] = new PropertyDefinition(PropCode.BlockedKeywords, System.TypeCode.String, 1376,
        1377);

      // BorderStyle passes 0 for both ids. So do Error, FileMenuVisible, FileMRU, Handle,
      // HelpMenuVisible, IsHandleCreated, NegotiateMenus, SandboxRules, VirtualFileSystem and
      // WindowState.
      propertyDefinitions[6] = new PropertyDefinition(PropCode.BorderStyle, System.TypeCode.Int32, 0, 0);

      propertyDefinitions[7] = new PropertyDefinition(PropCode.BreakPoints, System.TypeCode.Object, 1385,
        1386);

      propertyDefinitions[8] = new PropertyDefinition(PropCode.Caption, System.TypeCode.String, 1312, 1313);

      propertyDefinitions[9] = new PropertyDefinition(PropCode.Changed, System.TypeCode.Boolean, 184, 185);

      propertyDefinitions[10] = new PropertyDefinition(PropCode.Code, System.TypeCode.String, 1281, 1298);

      propertyDefinitions[11] = new PropertyDefinition(PropCode.DebugHeight, System.TypeCode.Int32, 1390, 1391);

      propertyDefinitions[12] = new PropertyDefinition(PropCode.DefaultDataType, System.TypeCode.String,
        1388, 1389);

      propertyDefinitions[13] = new PropertyDefinition(PropCode.DefaultMacroName, System.TypeCode.String,
        1378, 1379);

      propertyDefinitions[14] = new PropertyDefinition(PropCode.DefaultObjectName, System.TypeCode.String,
        1380, 1381);

      propertyDefinitions[15] = new PropertyDefinition(PropCode.DefaultProjectName, System.TypeCode.String,
        1564, 1565);

      propertyDefinitions[16] = new PropertyDefinition(PropCode.DesignMode, System.TypeCode.Boolean, 1264, 1265);

      propertyDefinitions[17] = new PropertyDefinition(PropCode.DesignModeVisible, System.TypeCode.Boolean, 
        1266, 1267);

      propertyDefinitions[18] = new PropertyDefinition(PropCode.EditOnly, System.TypeCode.Boolean, 1572, 1573);

      propertyDefinitions[19] = new PropertyDefinition(PropCode.EditTools, 8, false);

      // Enabled, FileChangeDir and FullPopupMenu are the only Boolean entries that pass true for
      // Invert; every other Boolean entry passes false.
      propertyDefinitions[20] = new PropertyDefinition(PropCode.Enabled, 134217728, true);

      propertyDefinitions[21] = new PropertyDefinition(PropCode.Error, System.TypeCode.Object, 0, 0);

      // ErrorFile passes 0 as its set id, so it carries no set message in this table. Most of the
      // Error* group follows this pattern, as do HeaderLineCount, InEvent, ModuleKind,
      // ProjectSheetCount, SheetCount and SynchronizedId. ErrorLimit is the Error* entry with a
      // non-zero set id.
      propertyDefinitions[22] = new PropertyDefinition(PropCode.ErrorFile, System.TypeCode.String, 1282, 0);

      propertyDefinitions[23] = new PropertyDefinition(PropCode.ErrorHelpContext, System.TypeCode.Int32,
        1369, 0);

      propertyDefinitions[24] = new PropertyDefinition(PropCode.ErrorHelpFile, System.TypeCode.String,
        1370, 0);

      propertyDefinitions[25] = new PropertyDefinition(PropCode.ErrorInnerException, System.TypeCode.Object,
        1578, 0);

      propertyDefinitions[26] = new PropertyDefinition(PropCode.ErrorLimit, System.TypeCode.Int32, 1550, 1551);

      propertyDefinitions[27] = new PropertyDefinition(PropCode.ErrorLine, System.TypeCode.Int32, 1283, 0);

      propertyDefinitions[28] = new PropertyDefinition(PropCode.ErrorNumber, System.TypeCode.Int32, 1371, 0);

      propertyDefinitions[29] = new PropertyDefinition(PropCode.ErrorOffset, System.TypeCode.Int32, 1284, 0);

      propertyDefinitions[30] = new PropertyDefinition(PropCode.ErrorSource, System.TypeCode.String, 1372, 0);

      propertyDefinitions[31] = new PropertyDefinition(PropCode.ErrorText, System.TypeCode.String, 1285, 0);

      propertyDefinitions[32] = new PropertyDefinition(PropCode.EventMode, System.TypeCode.Boolean, 1316,
        1317);

      propertyDefinitions[33] = new PropertyDefinition(PropCode.FileChangeDir, 640, 
        true);

      propertyDefinitions[34] = new PropertyDefinition(PropCode.FileDesc, System.TypeCode.String, 1288, 1301);

      propertyDefinitions[35] = new PropertyDefinition(PropCode.FileDir, System.TypeCode.String, 1546, 1547);

      propertyDefinitions[36] = new PropertyDefinition(PropCode.FileExt, System.TypeCode.String, 1289, 1302);

      propertyDefinitions[37] = new PropertyDefinition(PropCode.FileMenuVisible, System.TypeCode.Boolean, 0, 0);

      propertyDefinitions[38] = new PropertyDefinition(PropCode.FileMRU, System.TypeCode.Object, 0, 0);

      propertyDefinitions[39] = new PropertyDefinition(PropCode.FileMRULimit, System.TypeCode.Int32, 1268, 1269);

      propertyDefinitions[40] = new PropertyDefinition(PropCode.FileName, System.TypeCode.String, 1290, 1303);

      propertyDefinitions[41] = new PropertyDefinition(PropCode.FileTools, 4, false);

      propertyDefinitions[42] = new PropertyDefinition(PropCode.FixKeywords, System.TypeCode.Boolean, 1552,
        1553);

      propertyDefinitions[43] = new PropertyDefinition(PropCode.Font, System.TypeCode.Object, 49, 48);

      propertyDefinitions[44] = new PropertyDefinition(PropCode.ForeColor, ElementPart.Tooltip);

      propertyDefinitions[45] = new PropertyDefinition(PropCode.FullPopupMenu,
        16384, true);

      propertyDefinitions[46] = new PropertyDefinition(PropCode.Handle, System.TypeCode.Object, 0, 0);

      propertyDefinitions[47] = new PropertyDefinition(PropCode.HeaderLineCount, System.TypeCode.Int32, 1396, 0);

      propertyDefinitions[48] = new PropertyDefinition(PropCode.HelpFilePath, System.TypeCode.String, 1556,
        1557);

      propertyDefinitions[49] = new PropertyDefinition(PropCode.HelpMenuVisible, System.TypeCode.Boolean, 0, 0);

      // Slots 51 and 52 are filled before slot 50. Only the explicit index decides where a
      // definition lands, so lookup works as long as HiddenCode and HideSelection cast to 51 and
      // 52.
      propertyDefinitions[51] = new PropertyDefinition(PropCode.HiddenCode, System.TypeCode.String, 1291, 1304);

      propertyDefinitions[52] = new PropertyDefinition(PropCode.HideSelection, System.TypeCode.Boolean, 1548,
        1549);

      // Rectangle entries pass an ExecutionStatus, which is stored as Dimension. Height, Left, Top
      // and Width are the four that use this constructor, each with a different value.
      propertyDefinitions[50] = new PropertyDefinition(PropCode.Height, ExecutionStatus.Failed);

      // All eight Highlight* entries use the color constructor. Each gets its default color from
      // the switch in TryGetDefaultValue and reports true from HasDefaultValue without needing an
      // attribute.
      propertyDefinitions[53] = new PropertyDefinition(PropCode.HighlightBreak, ElementPart.Label);

      propertyDefinitions[54] = new PropertyDefinition(PropCode.HighlightBuiltin, ElementPart.Body);

      propertyDefinitions[55] = new PropertyDefinition(PropCode.HighlightComment, ElementPart.Title);

      propertyDefinitions[56] = new PropertyDefinition(PropCode.HighlightError, ElementPart.Subtitle);

      propertyDefinitions[57] = new PropertyDefinition(PropCode.HighlightExec, ElementPart.Caption);

      propertyDefinitions[58] = new PropertyDefinition(PropCode.HighlightExtension, ElementPart.Footer);

      propertyDefinitions[59] = new PropertyDefinition(PropCode.HighlightReserved, ElementPart.Header);

      propertyDefinitions[60] = new PropertyDefinition(PropCode.HighlightString, ElementPart.Padding);

      propertyDefinitions[61] = new PropertyDefinition(PropCode.InEvent, System.TypeCode.Boolean, 1561, 0);

      propertyDefinitions[62] = new PropertyDefinition(PropCode.IsHandleCreated, System.TypeCode.Boolean, 0, 0);

      // LargeIcon, SmallIcon and TaskbarIcon are generic Object entries. TryGetDefaultValue
      // special-cases them, loading an embedded icon resource whenever the type exposes a property
      // with that name.
      propertyDefinitions[63] = new PropertyDefinition(PropCode.LargeIcon, System.TypeCode.Object, 1540,
        1541);

      propertyDefinitions[64] = new PropertyDefinition(PropCode.Left, ExecutionStatus.Ready);

      propertyDefinitions[65] = new PropertyDefinition(PropCode.LineNumbers, System.TypeCode.Boolean, 1568, 1569);

      propertyDefinitions[66] = new PropertyDefinition(PropCode.Locked, System.TypeCode.Boolean, 1320, 1321);

      propertyDefinitions[67] = new PropertyDefinition(PropCode.ModuleKind, System.TypeCode.Int32, 1397, 0);

      propertyDefinitions[68] = new PropertyDefinition(PropCode.MultiSheet, 32,
        false);

      propertyDefinitions[69] = new PropertyDefinition(PropCode.NegotiateMenus, System.TypeCode.Boolean,
        0, 0);

      propertyDefinitions[70] = new PropertyDefinition(PropCode.Outlining, System.TypeCode.Boolean, 1566, 1567);

      propertyDefinitions[71] = new PropertyDefinition(PropCode.Pause, System.TypeCode.Boolean, 1292, 1305);

      propertyDefinitions[72] = new PropertyDefinition(PropCode.ProcDisplayMode, System.TypeCode.Int32, 1382,
        1383);

      propertyDefinitions[73] = new PropertyDefinition(PropCode.ProjectMode, 4096,
        false);

      propertyDefinitions[74] = new PropertyDefinition(PropCode.ProjectSheetCount, System.TypeCode.Int32, 1570,
        0);

      propertyDefinitions[75] = new PropertyDefinition(PropCode.ProjectWidth, System.TypeCode.Int32, 1392, 1393);

      propertyDefinitions[76] = new PropertyDefinition(PropCode.Run, System.TypeCode.Boolean, 1294, 1307);

      propertyDefinitions[77] = new PropertyDefinition(PropCode.Sandboxed, System.TypeCode.Boolean, 1439, 1440);

      propertyDefinitions[78] = new PropertyDefinition(PropCode.SandboxRules, System.TypeCode.Object,
        0, 0);

      propertyDefinitions[79] = new PropertyDefinition(PropCode.SelBackColor, ElementPart.Margin);

      propertyDefinitions[80] = new PropertyDefinition(PropCode.SelForeColor, ElementPart.Border);

      propertyDefinitions[81] = new PropertyDefinition(PropCode.SelLength, System.TypeCode.Int32, 1322, 1323);

      propertyDefinitions[82] = new PropertyDefinition(PropCode.SelStart, System.TypeCode.Int32, 1324, 1325);

      propertyDefinitions[83] = new PropertyDefinition(PropCode.SelText, System.TypeCode.String, 1326, 1327);

      propertyDefinitions[84] = new PropertyDefinition(PropCode.SheetCount, System.TypeCode.Int32, 1347, 0);

      propertyDefinitions[85] = new PropertyDefinition(PropCode.SmallIcon, System.TypeCode.Object, 1542, 1543);

      propertyDefinitions[86] = new PropertyDefinition(PropCode.SortSheets, System.TypeCode.Boolean, 1576,
        1577);

      // StatusVisible sits at slot 91, out of source order; PropCode.StatusVisible must cast to 91
      // for GetPropertyDefinition to return it.
      propertyDefinitions[91] = new PropertyDefinition(PropCode.StatusVisible, 2, false);

      propertyDefinitions[87] = new PropertyDefinition(PropCode.Synchronized, System.TypeCode.Boolean, 1558,
        1559);

      propertyDefinitions[88] = new PropertyDefinition(PropCode.SynchronizedEdit, System.TypeCode.Boolean, 1580,
        1581);

      propertyDefinitions[89] = new PropertyDefinition(PropCode.SynchronizedId, System.TypeCode.Int32, 1585, 0);

      propertyDefinitions[90] = new PropertyDefinition(PropCode.SynchronizingInterval,
        System.TypeCode.Int32, 1583, 1584);

      propertyDefinitions[92] = new PropertyDefinition(PropCode.TabAsSpaces, System.TypeCode.Boolean, 1402,
        1403);

      propertyDefinitions[93] = new PropertyDefinition(PropCode.TabWidth, System.TypeCode.Int32, 1404, 1405);

      propertyDefinitions[94] = new PropertyDefinition(PropCode.TaskbarIcon, System.TypeCode.Object, 1536,
        1537);

      propertyDefinitions[95] = new PropertyDefinition(PropCode.TaskbarIconMode, System.TypeCode.Int32, 1538,
        1539);

      propertyDefinitions[96] = new PropertyDefinition(PropCode.Text, System.TypeCode.String, 1406, 1407);

      propertyDefinitions[97] = new PropertyDefinition(PropCode.ToolbarVisible, 1,
        false);

      propertyDefinitions[98] = new PropertyDefinition(PropCode.Top, ExecutionStatus.Busy);

      propertyDefinitions[99] = new PropertyDefinition(PropCode.VirtualFileSystem, System.TypeCode.Object, 0, 0);

      propertyDefinitions[100] = new PropertyDefinition(PropCode.Visible, 268435456, false);

      propertyDefinitions[101] = new PropertyDefinition(PropCode.Width, ExecutionStatus.Waiting);

      // WindowState fills the last slot, 102, so the array length of 103 is exactly enough.
      propertyDefinitions[102] = new PropertyDefinition(PropCode.WindowState, System.TypeCode.Int32, 0, 0);
    }

    /// <summary>
    /// Make constructor private since class consists entirely of static
    /// methods and fields.
    /// </summary>

    private DefinitionTables() {
    }

    /// <summary>
    /// Compile hashtable of default property values.
    /// </summary>
    /// <param name="type">
    /// IDE members object.
    /// </param>
    /// <returns>
    /// Hashtable of property codes and their default values.
    /// </returns>

    public static Hashtable GetDefaultValues(Type type) {
      // Builds a new Hashtable on every call and caches nothing. Icon resources for LargeIcon,
      // SmallIcon and TaskbarIcon are therefore loaded again each time the passed type exposes
      // those properties.
      Hashtable result = new Hashtable();

      // Walks slots 0 to 102 in index order. It skips any entry whose name matches no public
      // property of the type, or that has neither a fixed default nor a DefaultValueAttribute.
      foreach (PropertyDefinition p in propertyDefinitions) {
        // Reset for each entry, because TryGetDefaultValue takes it by ref and leaves it untouched
        // when it returns false.
        object dflt = null;

        if (p.TryGetDefaultValue(type, ref dflt)) {
          // Hashtable.Add throws ArgumentException on a repeated key, so this relies on each Code
          // appearing once in the table. A DefaultValueAttribute whose Value is null still
          // produces an entry, mapping that code to null.
          result.Add(p.Code, dflt);
        }
      }

      return result;
    }

    /// <summary>
    /// Return event definition for a given code.
    /// </summary>
    /// <param name="eventCode">
    /// Event code.
    /// </param>
    /// <returns>
    /// Event definition.
    /// </returns>
    
    public static TraceEntry GetEventDefinition(EventCode eventCode) {
      // Casts the enum straight to an index with no check of its own. A code outside 0 to 51
      // throws IndexOutOfRangeException. The result matches the code only when the slot was filled
      // with that code's entry.
      return eventDefinitions[(int)eventCode];
    }

    /// <summary>
    /// Return method definition for a given code.
    /// </summary>
    /// <param name="methCode">
    /// Method code.
    /// </param>
    /// <returns>
    /// Method definition.
    /// </returns>
    
    public static MethodDefinition GetMethodDefinition(MethCode methCode) {
      // Same direct indexing, over the 52 method slots. MethodDefinition is a struct, so the
      // caller gets a copy, but its Names field refers to the same string array as the table
      // entry. Writing into that array changes the stored entry for every later caller.
      return methodDefinitions[(int)methCode];
    }

    /// <summary>
    /// Return property definition for a given code.
    /// </summary>
    /// <param name="propCode">
    /// Property code.
    /// </param>
    /// <returns>
    /// Property definition.
    /// </returns>
    
    public static PropertyDefinition GetPropertyDefinition(PropCode propCode) {
      // Indexes the 103 property slots the same way. For example, PropCode.WindowState reads slot
      // 102 when that code's integer value is 102.
      return propertyDefinitions[(int)propCode];
    }

    /// <summary>
    /// Apply an action to each member in array.
    /// </summary>
    /// <param name="func">
    /// Method to apply to each member.
    /// </param>
    /// <param name="parms">
    /// Additional parameters.
    /// </param>
    /// <returns>
    /// Action not forwarded flag.
    /// </returns>
    
    public static bool InvokeForEachProperty(ForEach func, params object[] parms) {
      // Callbacks see entries in slot order and all receive the same parms array, so one callback
      // can leave values in it for the next.
      foreach (PropertyDefinition p in propertyDefinitions) {
        if (!func(p, parms)) {
          // Stops at the first callback that returns false and reports false; later entries are
          // not visited. If the callback returns true for all 103 entries, the result is true.
          return false;
        }
      }
      
      return true;
    }
  }

  /// <summary>
  /// Stores a property definition.
  /// </summary>
  
  struct PropertyDefinition {
    /// <summary>
    /// Also serves as the reflected property name through Name, so renaming a PropCode member
    /// changes which property TryGetDefaultValue and HasDefaultValue look up.
    /// </summary>
    public readonly PropCode Code;
    /// <summary>
    /// Fixed to Boolean by the mask constructor and to Int32 by the color and rectangle
    /// constructors; only the generic constructor lets the caller choose it.
    /// </summary>
    public readonly System.TypeCode Kind;
    /// <summary>
    /// Non-zero only for Boolean entries; every other constructor stores 0.
    /// </summary>
    public readonly int Style;
    /// <summary>
    /// True only for Boolean entries built with invert set; the other constructors store false.
    /// </summary>
    public readonly bool Invert;
    /// <summary>
    /// Holds the element for color entries. Every other constructor stores ElementPart.Spacing,
    /// which no color entry in the table passes.
    /// </summary>
    public readonly ElementPart ColorValue;
    /// <summary>
    /// Holds the part for the four rectangle entries. Others get ExecutionStatus.Done, which none
    /// of those four passes.
    /// </summary>
    public readonly ExecutionStatus Dimension;
    /// <summary>
    /// Set only by the generic constructor; the other three constructors store 0 here and in
    /// SetMessageId.
    /// </summary>
    public readonly int GetMessageId;
    public readonly int SetMessageId;

    /// <summary>
    /// Constructs a Boolean property.
    /// </summary>
    /// <param name="code">
    /// Property code.
    /// </param>
    /// <param name="style">
    /// Style mask value.
    /// </param>
    /// <param name="invert">
    /// Invert mask value flag.
    /// </param>

    public PropertyDefinition(PropCode code, int style, bool invert) {
      // Assigns all eight fields. Readonly fields cannot be set after construction, so the fields
      // this shape does not use get the same filler values the other constructors use.
      Code = code;
      Kind = System.TypeCode.Boolean;
      Style = style;
      Invert = invert;
      ColorValue = ElementPart.Spacing;
      Dimension = ExecutionStatus.Done;
      GetMessageId = 0;
      SetMessageId = 0;
    }

    /// <summary>
    /// Constructs a Color property.
    /// </summary>
    /// <param name="code">
    /// Property code.
    /// </param>
    /// <param name="color">
    /// Color element.
    /// </param>
    
    public PropertyDefinition(PropCode code, ElementPart color) {
      // Kind is Int32 here, while TryGetDefaultValue returns a Color value for every color entry
      // in the table.
      Code = code;
      Kind = System.TypeCode.Int32;
      Style = 0;
      Invert = false;
      ColorValue = color;
      Dimension = ExecutionStatus.Done;
      GetMessageId = 0;
      SetMessageId = 0;
    }

    /// <summary>
    /// Constructs a Rectanglar property.
    /// </summary>
    /// <param name="code">
    /// Property code.
    /// </param>
    /// <param name="rectpart">
    /// Rectangle part.
    /// </param>
    
    public PropertyDefinition(PropCode code, ExecutionStatus rectpart) {
      // As in the color constructor, Kind is Int32. The part goes into Dimension and every other
      // field gets filler values.
      Code = code;
      Kind = System.TypeCode.Int32;
      Style = 0;
      Invert = false;
      ColorValue = ElementPart.Spacing;
      Dimension = rectpart;
      GetMessageId = 0;
      SetMessageId = 0;
    }

    /// <summary>
    /// Constructs generic property.
    /// </summary>
    /// <param name="code">
    /// Property code.
    /// </param>
    /// <param name="kind">
    /// Value type code.
    /// </param>
    /// <param name="getmsg">
    /// Message code to get property value.
    /// </param>
    /// <param name="setmsg">
    /// Message code to set property value.
    /// </param>

    public PropertyDefinition(PropCode code, System.TypeCode kind, int getmsg, int setmsg) {
      // Only this constructor stores message ids and lets Kind vary. Style, Invert, ColorValue and
      // Dimension get the filler values.
      Code = code;
      Kind = kind;
      Style = 0;
      Invert = false;
      ColorValue = ElementPart.Spacing;
      Dimension = ExecutionStatus.Done;
      GetMessageId = getmsg;
      SetMessageId = setmsg;
    }

    /// <summary>
    /// Get default property value.
    /// </summary>
    /// <param name="type">
    /// IDE Members object.
    /// </param>
    /// <param name="value">
    /// Default property value.
    /// </param>
    /// <returns>
    /// Default value found flag.
    /// </returns>

    public bool TryGetDefaultValue(Type type, ref object value) {
      // A bare-name GetProperty finds only a public property whose name matches Name exactly, case
      // included. If none exists, the method returns false and leaves value unchanged. More than
      // one public match makes GetProperty throw AmbiguousMatchException.
      PropertyInfo pi = type.GetProperty(Name);

      if (pi != null) {
        // The fixed cases win over attributes; for example, BackColor yields SystemColors.Window
        // even if the property carries a DefaultValueAttribute.
        switch (Code) {
          case PropCode.BackColor:
            value = SystemColors.Window;
            return true;

          case PropCode.ForeColor:
            value = SystemColors.WindowText;
            return true;

          case PropCode.SelBackColor:
            value = SystemColors.Highlight;
            return true;

          case PropCode.SelForeColor:
            value = SystemColors.HighlightText;
            return true;

          case PropCode.HighlightBreak:
            // HighlightBreak and HighlightString both default to Color.DarkRed.
            value = Color.DarkRed;
            return true;

          case PropCode.HighlightBuiltin:
            value = Color.DarkCyan;
            return true;

          case PropCode.HighlightComment:
            value = Color.DarkGreen;
            return true;

          case PropCode.HighlightError:
            value = Color.Red;
            return true;

          case PropCode.HighlightExec:
            value = Color.Yellow;
            return true;

          case PropCode.HighlightExtension:
            value = Color.Blue;
            return true;

          case PropCode.HighlightReserved:
            value = Color.DarkBlue;
            return true;

          case PropCode.HighlightString:
            value = Color.DarkRed;
            return true;

          case PropCode.LargeIcon:
            // Returns true with whatever LoadIconResource gives back, since no check follows the
            // call.
            value = BasicHelpers.LoadIconResource("FendaLin.Basic.large.ico");
            return true;

          case PropCode.SmallIcon:
            value = BasicHelpers.LoadIconResource("FendaLin.Basic.small.ico");
            return true;

          case PropCode.TaskbarIcon:
            value = BasicHelpers.LoadIconResource("FendaLin.Basic.taskbar.ico");
            return true;
          
          default: {
            // Asks only for DefaultValueAttribute, with the inherit argument set to false.
            object[] attribs = pi.GetCustomAttributes(
              typeof(System.ComponentModel.
              DefaultValueAttribute), false);
      
            foreach (object a in attribs) {
              DefaultValueAttribute dva = a as DefaultValueAttribute;

              if (dva != null) {
                // The first attribute found wins, and its Value is returned even when it is null.
                // So true means a default was declared, not that the default is non-null.
                value = dva.Value;
                return true;
              }
            }

            // Reached when the property has no DefaultValueAttribute; control falls through to the
            // false return below.
            break;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Returns property name.
    /// </summary>

    public string Name {
      get {
        // Uses the enum member's name. A code value with no named member would yield its number as
        // text and match no property.
        return Code.ToString();
      }
    }
    
    /// <summary>
    /// Test if property has a default value.
    /// </summary>
    /// <param name="type">
    /// IDE member instance type.
    /// </param>
    /// <returns>
    /// Default value available flag.
    /// </returns>

    public bool HasDefaultValue(Type type) {
      // Follows the same lookup as TryGetDefaultValue but produces no value, so no icon is loaded
      // here.
      PropertyInfo pi = type.GetProperty(Name);

      if (pi != null) {
        // Only the twelve color codes answer true without looking at attributes. Every other code,
        // the icon codes included, answers true only when the property carries a
        // DefaultValueAttribute.
        switch (Code) {
          case PropCode.BackColor:
          case PropCode.ForeColor:
          case PropCode.HighlightBreak:
          case PropCode.HighlightBuiltin:
          case PropCode.HighlightComment:
          case PropCode.HighlightError:
          case PropCode.HighlightExec:
          case PropCode.HighlightExtension:
          case PropCode.HighlightReserved:
          case PropCode.HighlightString:
          case PropCode.SelBackColor:
          case PropCode.SelForeColor:
            return true;

          default: {
            object[] attribs = pi.GetCustomAttributes(
              typeof(System.ComponentModel.
              DefaultValueAttribute), false);
      
            foreach (object a in attribs) {
              DefaultValueAttribute dva = a as DefaultValueAttribute;

              if (dva != null) {
                // Returns true even when the attribute's Value is null, matching how
                // TryGetDefaultValue treats it.
                return true;
              }
            }

            break;
          }
        }
      }

      return false;
    }
  }

  /// <summary>
  /// Stores a method definition.
  /// </summary>
  
  struct MethodDefinition {
    /// <summary>
    /// Also supplies Name through ToString, as PropertyDefinition does.
    /// </summary>
    public readonly MethCode Code;
    /// <summary>
    /// Taken as given from the table; for example, the method coded Query is traced as Action.
    /// </summary>
    public readonly TraceConstants TraceKind;
    /// <summary>
    /// Result kind as a System.TypeCode. Several entries, such as ActivateWindow and Wait, use
    /// TypeCode.Empty.
    /// </summary>
    public readonly System.TypeCode Result;
    /// <summary>
    /// Parameter names in declaration order; an entry built with no names gets an empty array
    /// rather than null, because of the params constructor.
    /// </summary>
    public readonly string[] Names;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="code">
    /// Method code.
    /// </param>
    /// <param name="tracekind">
    /// Tracing depth.
    /// </param>
    /// <param name="result">
    /// Return type.
    /// </param>
    /// <param name="names">
    /// Parameter names.
    /// </param>

    public MethodDefinition(MethCode code, TraceConstants tracekind, System.TypeCode result,
      params string[] names) {
      // Stores the names array as passed. When the table passes separate strings, the compiler
      // builds a fresh array for each entry.
      Code = code;
      TraceKind = tracekind;
      this.Result = result;
      this.Names = names;
    }
    
    /// <summary>
    /// Returns method name.
    /// </summary>

    public string Name {
      get {
        // Same enum-name rule as PropertyDefinition.Name: a value with no named member gives its
        // number as text.
        return Code.ToString();
      }
    }
  }
}
