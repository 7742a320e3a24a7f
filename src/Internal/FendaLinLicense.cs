/*
 * Supplies the licence check for the control. At run time, the key saved for the owner assembly
 * must equal the product key. At design time, a key is always issued and saved into the host's
 * licence context. Failures are reported through NativeLoader and, when allowed, as a
 * LicenseException that carries the error code.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace FendaLin.Basic.Internal
{
	internal class FendaLinLicense : License
	{
		private string licenseKey;
	
		public FendaLinLicense(string key)
		{
			licenseKey = key;
		}

		public override string LicenseKey
		{
			get
			{
				return licenseKey;
			}
		}

		public override void Dispose()
		{
			// nothing to dispose.
		}

		/// <summary>
		/// Exact, case-sensitive comparison; two nulls match.
		/// </summary>
		public static bool KeysMatch(string key, string originalkey)
		{
			return key == originalkey;
		}

		public static uint GetLicenseStatus()
		{
			using (NativeLoader reg = new NativeLoader(null))
			{
				uint result = reg.InitializeNative(1, Guid.Empty);
				return result;
			}
		}
	}

	internal class FendaLinLicenseProvider : LicenseProvider
	{
		private const string ProductKey = "FendaLin Basic - Copyright Example Software Ltd";

		public FendaLinLicenseProvider()
		{
		}
		#region LicenseProvider overrides

		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			uint error = 0;
			License license = null;
			switch (context.UsageMode)
			{
			case LicenseUsageMode.Runtime:
				// The instance must implement IOwnerAssemblyProvider; the saved key is looked up
				// for the assembly it returns.
				IOwnerAssemblyProvider iowner = instance as IOwnerAssemblyProvider;
				System.Reflection.Assembly owner = (iowner != null) ? iowner.GetOwnerAssembly() : null;
				if (owner == null)
					error = 27;
				else
				{
					string key = context.GetSavedLicenseKey(type, owner);
					if (key == null)
						error = 28;
					else if (!FendaLinLicense.KeysMatch(key, ProductKey))
						error = 30;
					else
						license = new FendaLinLicense(ProductKey);
				}
				if (error != 0)
				{
					uint notification = FendaLinLicense.GetLicenseStatus();
					using (NativeLoader reg = new NativeLoader(null))
					{
						// The mask clears the low five bits of the status and puts the error code
						// there; for example, error 28 (0x1C) with status 0x80000000 gives
						// 0x8000001C.
						reg.ShowResult(IntPtr.Zero, notification & 0xFFFFFFE0 | error);
					}
				}
				break;
			case LicenseUsageMode.Designtime:
				// We must return a valid license at design time so that we can generate code that instantiates us.
				string designKey = ProductKey;
				uint notifstate = FendaLinLicense.GetLicenseStatus();
				// A key with the suffix appended no longer equals ProductKey, so a build that
				// saved it fails at run time with error 30.
				bool donotnotify = (notifstate & 0x80000000) == 0;
				if (donotnotify)
					designKey += " (Design Only)";
				license = new FendaLinLicense(designKey);
				using (NativeLoader reg = new NativeLoader(null))
				{
					reg.ShowResult(IntPtr.Zero, notifstate);
				}
				context.SetSavedLicenseKey(type, license.LicenseKey);
				break;
			}
			// Only the run-time branch can leave license null, so run-time failures throw here;
			// with allowExceptions false the caller receives null instead.
			if (license == null & allowExceptions)
			{
				string s = null;
				switch (error)
				{
				case 27:
					s = "license owner assembly is null";
					break;
				case 28:
					s = "license key is null";
					break;
				case 30:
					s = "license is stale, rebuild solution";
					break;
				}
				throw (new LicenseException(type, instance, "This control has not been properly licensed. Please contact Example Software Ltd at sales@vendor.example to purchase your copy of FendaLin Basic. (Error=" + error + ", " + s + ")"));
			}
			return license;
		}
		#endregion
	}
}
