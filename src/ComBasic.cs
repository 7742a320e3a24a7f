/*
 * Declares the contracts between the host and a Basic script engine; none of it contains logic of
 * its own. IComBasicNoUI and IReDispatch are imported COM interfaces, so the runtime forwards each
 * call to the underlying COM object, either by vtable slot or by DISPID. IVirtualFileSystem and
 * IFire are plain managed contracts. The enums name small integer codes, with Description
 * attributes holding readable text. Because the COM declarations bind by position and by number,
 * member order and DispId values must match the native definitions exactly.
 */
namespace FendaLin.Basic {
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.ComponentModel;
	using FendaLin;
	using FendaLin.Basic;
	using Microsoft.Win32;
	using Microsoft.Win32.SafeHandles;

	/// <summary>
	/// Abstracts where script text lives: Combine turns a name into a virtual path, and the other
	/// members read, write, test, delete, caption or timestamp the item at such a path.
	/// </summary>
	public interface IVirtualFileSystem {
		// Parse the given name, and base script path, and translate them
		// relative to the root to yield a virtual path.  The base script
		// path is an ide script path (../script) relative to the ide root.
		// The name can either be absolute (/main) or relative to the scope's
		// directory (main) or just a name (main) or a relative path
		// (script/utils).  Either type of name may also contain a virtual
		// filesystem prefix (ft:/main).
		string Combine(string baseScriptPath, string name);

		string GetCaption(string scriptPath);

		void Delete(string scriptPath);

		bool Exists(string scriptPath);

		DateTime GetTimeStamp(string scriptPath);

		string Read(string scriptPath);

		void Write(string scriptPath, string text);
	}

	/// <summary>
	/// Members take implicit values 0 through 5 in declaration order, so Private is 0 and
	/// GlobalMultiUse is 5; inserting or reordering members changes the numbers that callers
	/// receive.
	/// </summary>
	[Description("Basic module attribute instancing constants.")]
	public enum InstancingConstants {
		[Description("Private.")]
		Private, [Description("Public non-creatable.")]
		PublicNonCreatable, [Description("Single use.")]
		SingleUse, [Description("Global single use.")]
		GlobalSingleUse, [Description("Multi use.")]
		MultiUse, [Description("Global multi use.")]
		GlobalMultiUse,
	}

	/// <summary>
	/// With no InterfaceType attribute, an imported interface is treated as dual, so clients may
	/// bind through IDispatch by DispId or directly through the vtable. Vtable slots follow
	/// declaration order, accessors included, so the set-before-get order written here is part of
	/// that layout and members must not be reordered.
	/// </summary>
	[ComImport,
	Guid("B20ABC80-3858-1110-8F7F-0000861EF01D"),
	TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
	public interface IComBasicNoUI {

		// Sets a list of comma separated keywords to disable modal UIs for.
		[DispId(0x00000039)]
		string BlockedKeywords {
			[DispId(0x00000039)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
			[DispId(0x00000039)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		// Main application caption
		[DispId(unchecked((int)0xfffffdfa))]
		string Caption {
			// 0xfffffdfa exceeds int.MaxValue, so the unchecked cast is needed to reinterpret it
			// as -518; the getter and setter share one DispId, as a COM property get/put pair
			// does.
			[DispId(unchecked((int)0xfffffdfa))]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			[TypeLibFunc((short)(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit))]
			set;
			[DispId(unchecked((int)0xfffffdfa))]
			[TypeLibFunc((short)(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit))]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		// Main application caption - get/set
		[DispId(0x00000000)]
		string _Caption {
			// DispId 0 is the default member, so a client that uses the object itself without
			// naming a member reaches this property; FHidden keeps it out of type browsers.
			[DispId(0x00000000)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			[TypeLibFunc((short)(TypeLibFuncFlags.FHidden))]
			set;
			[DispId(0x00000000)]
			[TypeLibFunc((short)(TypeLibFuncFlags.FHidden))]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// Setter-style methods use their companion member's DispId plus 0x1000: SetCode 0x1008
		/// pairs with Code 0x0008, Assign 0x101d with Evaluate 0x001d, and each _putref icon method
		/// with its icon property, for example 0x106b with 0x006b.
		/// </summary>
		[DispId(0x00001008)]
		void SetCode(short Sheet, [In, MarshalAs(UnmanagedType.BStr)] string Code);

		/// <summary>
		/// Reads the text for one sheet; SetCode writes it, and both address the sheet by the same
		/// short number.
		/// </summary>
		[DispId(0x00000008)]
		string Code(short Sheet);

		[DispId(0x00000054)]
		bool DesignMode_ {
			[DispId(0x00000054)]
			[param: In]
			set;
			[DispId(0x00000054)]
			get;
		}

		[DispId(0x00000055)]
		bool DesignModeVisible {
			[DispId(0x00000055)]
			[param: In]
			set;
			[DispId(0x00000055)]
			get;
		}

		/// <summary>
		/// ErrorFile and the other Error members, except ErrorLimit, expose only a getter, so
		/// clients can read error details but cannot set them.
		/// </summary>
		[DispId(0x0000000a)]
		string ErrorFile {
			[DispId(0x0000000a)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(0x00000045)]
		int ErrorHelpContext {
			[DispId(0x00000045)]
			get;
		}

		[DispId(0x00000046)]
		string ErrorHelpFile {
			[DispId(0x00000046)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(0x0000006f)]
		short ErrorLimit {
			[DispId(0x0000006f)]
			[param: In]
			set;
			[DispId(0x0000006f)]
			get;
		}

		[DispId(0x0000000b)]
		int ErrorLine {
			[DispId(0x0000000b)]
			get;
		}

		[DispId(0x00000047)]
		int ErrorNumber {
			[DispId(0x00000047)]
			get;
		}

		[DispId(0x0000000c)]
		short ErrorOffset {
			[DispId(0x0000000c)]
			get;
		}

		[DispId(0x00000048)]
		string ErrorSource {
			[DispId(0x00000048)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(0x0000000d)]
		string ErrorText {
			[DispId(0x0000000d)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(0x0000101d)]
		void Assign(
			[In, MarshalAs(UnmanagedType.BStr)] string expression,
			[In, MarshalAs(UnmanagedType.BStr)] string newValue);

		[DispId(0x0000001d)]
		string Evaluate([In, MarshalAs(UnmanagedType.BStr)] string expression);

		/// <summary>
		/// The object result comes back as an IntPtr, so the marshaller creates no runtime callable
		/// wrapper; the caller must convert the pointer with a Marshal method before using it as an
		/// object.
		/// </summary>
		[DispId(0x00000058)]
		IntPtr EvaluateObject([In, MarshalAs(UnmanagedType.BStr)] string expression);

		[DispId(0x00000020)]
		bool EventMode {
			[DispId(0x00000020)]
			[param: In]
			set;
			[DispId(0x00000020)]
			get;
		}

		[DispId(0x00000078)]
		string HelpFilePath {
			[DispId(0x00000078)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
			[DispId(0x00000078)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(0x00000012)]
		string HiddenCode {
			[DispId(0x00000012)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
			[DispId(0x00000012)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(0x00000079)]
		bool IgnoreDialogs {
			[DispId(0x00000079)]
			[param: In]
			set;
			[DispId(0x00000079)]
			get;
		}

		[DispId(0x0000106b)]
		void LargeIcon_putref([In] IntPtr handle);

		/// <summary>
		/// LargeIcon, SmallIcon and TaskbarIcon carry handles as IntPtr, which cross the boundary
		/// without conversion.
		/// </summary>
		[DispId(0x0000006b)]
		IntPtr LargeIcon {
			[DispId(0x0000006b)]
			[param: In]
			set;
			[DispId(0x0000006b)]
			get;
		}

		[DispId(0x00000072)]
		bool MultiThreadingSupport {
			[DispId(0x00000072)]
			[param: In]
			set;
			[DispId(0x00000072)]
			get;
		}

		[DispId(0x00000013)]
		bool Pause {
			[DispId(0x00000013)]
			[param: In]
			set;
			[DispId(0x00000013)]
			get;
		}

		[DispId(0x00000014)]
		bool Run {
			[DispId(0x00000014)]
			[param: In]
			set;
			[DispId(0x00000014)]
			get;
		}

		[DispId(0x0000007e)]
		string Secret {
			[DispId(0x0000007e)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
			[DispId(0x0000007e)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(0x0000106c)]
		void SmallIcon_putref([In] IntPtr handle);

		[DispId(0x0000006c)]
		IntPtr SmallIcon {
			[DispId(0x0000006c)]
			[param: In]
			set;
			[DispId(0x0000006c)]
			get;
		}

		[DispId(0x0000007a)]
		bool Synchronized {
			[DispId(0x0000007a)]
			[param: In]
			set;
			[DispId(0x0000007a)]
			get;
		}

		/// <summary>
		/// Get-only, like InEvent, so the value can be read but not assigned through this
		/// interface.
		/// </summary>
		[DispId(0x00000017)]
		bool SyntaxCheck {
			[DispId(0x00000017)]
			get;
		}

		[DispId(0x0000106d)]
		void TaskbarIcon_putref([In] IntPtr handle);

		[DispId(0x0000006d)]
		IntPtr TaskbarIcon {
			[DispId(0x0000006d)]
			[param: In]
			set;
			[DispId(0x0000006d)]
			get;
		}

		[DispId(0x00000059)]
		TaskbarIconModeConstants TaskbarIconMode {
			[DispId(0x00000059)]
			[param: In]
			set;
			[DispId(0x00000059)]
			get;
		}

		/// <summary>
		/// The extension object is passed as a raw pointer, so the caller supplies an interface
		/// pointer rather than a managed object.
		/// </summary>
		[DispId(0x00000018)]
		bool AddExtension(
			[In, MarshalAs(UnmanagedType.BStr)] string prefix,
			IntPtr extObj);

		[DispId(0x00000041)]
		bool AddExtensionWithEvents(
			[In, MarshalAs(UnmanagedType.BStr)] string name,
			IntPtr extObj);

		[DispId(0x00000026)]
		IntPtr CreateHandler([In, MarshalAs(UnmanagedType.BStr)] string prototype);

		[DispId(0x00000034)]
		IntPtr CreateHandlers([In, MarshalAs(UnmanagedType.BStr)] string prefix, IntPtr eventObj);

		/// <summary>
		/// Decode64, Encode64, Decrypt64 and Encrypt64 each take and return BSTRs, so data moves as
		/// strings in both directions.
		/// </summary>
		[DispId(0x00000073)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string Decode64([In, MarshalAs(UnmanagedType.BStr)] string data);

		[DispId(0x00000075)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string Decrypt64(
			[In, MarshalAs(UnmanagedType.BStr)] string password,
			[In, MarshalAs(UnmanagedType.BStr)] string data);

		[DispId(0x00000027)]
		bool Disconnect();

		[DispId(0x00000074)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string Encode64([In, MarshalAs(UnmanagedType.BStr)] string data);

		[DispId(0x00000076)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string Encrypt64(
			[In, MarshalAs(UnmanagedType.BStr)] string password,
			[In, MarshalAs(UnmanagedType.BStr)] string data);

		[DispId(0x00000077)]
		bool InEvent {
			[DispId(0x00000077)]
			get;
		}

		[DispId(0x00000071)]
		bool FreezeEvents([In] bool freeze);

		[DispId(0x0000002f)]
		bool IsModuleLoaded([In, MarshalAs(UnmanagedType.BStr)] string fileName);

		[DispId(0x00000028)]
		bool LoadModule([In, MarshalAs(UnmanagedType.BStr)] string fileName);

		[DispId(0x0000003f)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string MacroCaption([In, MarshalAs(UnmanagedType.BStr)] string fileName);

		[DispId(0x00000037)]
		IntPtr ModuleInstance(
			[In, MarshalAs(UnmanagedType.BStr)] string fileName,
			[In] bool createNew);

		/// <summary>
		/// args is a SAFEARRAY of VARIANTs passed by reference in both directions, so the engine
		/// may change elements and the caller sees the array that comes back.
		/// </summary>
		[DispId(0x0000007d)]
		IntPtr Query([In, MarshalAs(UnmanagedType.BStr)] string command,
			[In, Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref object[] args);

		[DispId(0x00000030)]
		bool RemoveExtensions([In, MarshalAs(UnmanagedType.BStr)] string fileName);

		[DispId(0x00000029)]
		bool ReportError(IntPtr err);

		[DispId(0x00000019)]
		void RunFile([In, MarshalAs(UnmanagedType.BStr)] string fileName);

		[DispId(0x0000001a)]
		void RunThis([In, MarshalAs(UnmanagedType.BStr)] string code);

		[DispId(0x00000066)]
		void SetCallback(IntPtr callbackObject);

		[DispId(0x00000049)]
		void SetDialogIdle(IntPtr idleObject);

		[DispId(0x0000002b)]
		short Shutdown();

		[DispId(0x0000007b)]
		void Synchronize(
			[In, MarshalAs(UnmanagedType.BStr)] ref string param,
			[In] int id);

		[DispId(0x00000044)]
		void Trace([In] short categories);

		[DispId(0x0000002c)]
		bool UnloadModule([In, MarshalAs(UnmanagedType.BStr)] string fileName);
	}

	internal interface IFire {
		int EventDepth {
			get; set;
		}

		/// <summary>
		/// Calling Fire with only an event code passes parms as an empty array rather than null,
		/// because of the params modifier.
		/// </summary>
		object[] Fire(EventCode eventCode, params object[] parms);
		bool ReportError(Exception err);
	}

	/// <summary>
	/// Members take values 0 through 8 in declaration order; for example, Scope is 1 and AutoWatch
	/// is 8.
	/// </summary>
	[Description("Basic menu command constants.")]
	public enum IdeElementConstants {
		[Description("Update debug.")]
		Debug,
		[Description("Update scope.")]
		Scope,
		[Description("Update scroll.")]
		Scroll,
		[Description("Update sheet.")]
		Sheet,
		[Description("Update stack.")]
		Stack,
		[Description("Update watch.")]
		Watch,
		[Description("Update auto (macro).")]
		Auto,
		[Description("Update auto (debug).")]
		AutoDebug,
		[Description("Update auto (watch).")]
		AutoWatch,
	}

	/// <summary>
	/// Declared as IUnknown-based, so its four methods take the vtable slots right after IUnknown's
	/// three, the same slots that IDispatch's GetTypeInfoCount, GetTypeInfo, GetIDsOfNames and
	/// Invoke hold. Each method returns void, so a failing HRESULT is raised as an exception rather
	/// than returned.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	Guid("B20ABCED-3858-1110-8F7F-0000861EF01D")]
	public interface IReDispatch {

		void GetTypeInfoCount2(
			[Out] out int pctinfo);

		void GetTypeInfo2(
			[In] int iTInfo,
			[In] int lcid,
			out System.Runtime.InteropServices.ComTypes.ITypeInfo ppTInfo);

		/// <summary>
		/// SizeParamIndex 2 points at cNames, so rgDispId is sized by cNames; with names
		/// {"Run","Pause"}, cNames is 2 and rgDispId receives two DISPIDs, one per name in the same
		/// order.
		/// </summary>
		void GetIDsOfNames2([In] ref Guid riid,
			[In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPWStr, SizeParamIndex=2)] string[] rgszNames, [In] int cNames, [In] int lcid,
			[Out, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.I4, SizeParamIndex=2)] int[] rgDispId);

		/// <summary>
		/// DISPPARAMS, the result VARIANT, EXCEPINFO and puArgErr are passed by reference in both
		/// directions, so anything the callee writes into them is visible after the call returns.
		/// </summary>
		void Invoke2(
			[In] int dispIdMember,
			[In] ref Guid riid,
			[In] int lcid,
			[In] short wFlags,
			[In, Out] ref System.Runtime.InteropServices.ComTypes.DISPPARAMS pDispParams,
			[In, Out] ref object pVarResult,
			[In, Out] ref System.Runtime.InteropServices.ComTypes.EXCEPINFO pExcepInfo,
			[In, Out] ref int puArgErr);
	}
}
