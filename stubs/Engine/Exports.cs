// STAND-IN for the native engine's 14 exports (see stubs/native/win32standin.c, which hands
// them to NativeLoader through C forwarders). Licence status and ShowResult always refuse; no key
// is checked or granted.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FendaLin.Basic.StandIn
{
	public static class Exports
	{
		private delegate int GuidsFn(IntPtr secret, IntPtr action, IntPtr platform);
		private delegate int ExecuteFn(int ifunc, IntPtr password, IntPtr data, IntPtr result);
		private delegate int IntFn();
		private delegate void SetIntFn(int value);
		private delegate IntPtr InterfaceFn(IntPtr secret, IntPtr action, IntPtr platform, IntPtr netUtil);
		private delegate IntPtr WindowFn(int x, int y, int cx, int cy);
		private delegate void IconsFn(int create, IntPtr secret, IntPtr action, IntPtr platform, IntPtr large, IntPtr small, IntPtr taskbar, IntPtr netUtil);
		private delegate uint ResourceFn(int resnum, IntPtr data);
		private delegate int ShowResultFn(IntPtr owner, int result);
		private delegate void VoidFn();
		private delegate int TraceFn(IntPtr tag, IntPtr data, IntPtr buffer, int max);
		private delegate int ErrorFn(IntPtr variant);
		private delegate long User32Fn(int fn, IntPtr hwnd, long a, long b, long c, long d, long e);

		private static Delegate[] entries;
		private static int mode;

		/// <summary>The native IUnknown that every callback gets as its codeUnit.</summary>
		internal static IntPtr CodeUnit;
		/// <summary>Text of the last failure, for the Error export.</summary>
		internal static string LastError;

		/// <summary>Called by the C stand-in's LoadLibrary: fills its table of entry points.</summary>
		public static void Bind(IntPtr table, IntPtr codeUnit)
		{
			CodeUnit = codeUnit;
			entries = new Delegate[] {
				new GuidsFn((s, a, p) => 0),
				new ExecuteFn(Execute),
				new IntFn(() => mode),
				new SetIntFn(value => mode = value),
				new InterfaceFn((s, a, p, n) => Marshal.GetIDispatchForObject(new Engine())),
				new WindowFn((x, y, cx, cy) => IdeWindow.Create(x, y, cx, cy)),
				new IconsFn((c, s, a, p, l, sm, t, n) => { }),
				new ResourceFn((resnum, data) => 0),
				new ShowResultFn((owner, result) => 0),
				new VoidFn(() => { }),
				new IntFn(() => 0),
				new TraceFn((tag, data, buffer, max) => 0),
				new ErrorFn(Error),
				new VoidFn(() => { }),
				new User32Fn(IdeWindow.User32)
			};
			for (int i = 0; i < entries.Length; i++)
				Marshal.WriteIntPtr(table, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(entries[i]));
		}

		/// <summary>0 decode, 1 decrypt, 2 encode, 3 encrypt: Base64, with RC4 keyed by the password.</summary>
		private static int Execute(int ifunc, IntPtr password, IntPtr data, IntPtr result)
		{
			string text = Marshal.PtrToStringUni(data) ?? "";
			byte[] key = Encoding.UTF8.GetBytes(Marshal.PtrToStringUni(password) ?? "");
			string output;
			try
			{
				switch (ifunc)
				{
					case 0: output = Encoding.UTF8.GetString(Convert.FromBase64String(text)); break;
					case 1: output = new UTF8Encoding(false, true).GetString(Rc4(key, Convert.FromBase64String(text))); break;
					case 2: output = Convert.ToBase64String(Encoding.UTF8.GetBytes(text)); break;
					case 3: output = Convert.ToBase64String(Rc4(key, Encoding.UTF8.GetBytes(text))); break;
					default: return 0;
				}
			}
			catch (FormatException)
			{
				return 0;
			}
			catch (DecoderFallbackException)
			{
				return 0;
			}
			Marshal.WriteIntPtr(result, Marshal.StringToBSTR(output));
			return 1;
		}

		private static byte[] Rc4(byte[] key, byte[] data)
		{
			byte[] s = new byte[256];
			for (int i = 0; i < 256; i++)
				s[i] = (byte)i;
			for (int i = 0, j = 0; i < 256 && key.Length > 0; i++)
			{
				j = (j + s[i] + key[i % key.Length]) & 255;
				byte t = s[i]; s[i] = s[j]; s[j] = t;
			}
			byte[] output = new byte[data.Length];
			for (int n = 0, i = 0, j = 0; n < data.Length; n++)
			{
				i = (i + 1) & 255;
				j = (j + s[i]) & 255;
				byte t = s[i]; s[i] = s[j]; s[j] = t;
				output[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 255]);
			}
			return output;
		}

		private static int Error(IntPtr variant)
		{
			if (LastError == null)
				return 0;
			Marshal.GetNativeVariantForObject(LastError, variant);
			return unchecked((int)0x80004005);
		}
	}
}
