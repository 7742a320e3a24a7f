using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace FendaLin.Basic.Internal
{
	/// <summary>
	/// Decides what sandboxed script code may reach. Assemblies added with AddSafeReference are
	/// trusted, those added with AddScriptableReference are host assemblies written for scripts, and
	/// those added with AddReference answer through the rules registered with them (or the current
	/// Rules). Each answer is cached until FlushCaches.
	/// </summary>
	internal class SandboxChecker
	{
		private SandboxRules rules = new SandboxRules();
		private bool enabled;
		private Hashtable initData;
		private List<Assembly> trusted = new List<Assembly>();
		private List<Assembly> hostAssemblies = new List<Assembly>();
		private Dictionary<Assembly, SandboxRules> registered = new Dictionary<Assembly, SandboxRules>();
		private Dictionary<Type, bool> typeCache = new Dictionary<Type, bool>();
		private Dictionary<Type, bool> resultCache = new Dictionary<Type, bool>();
		private Dictionary<KeyValuePair<Type, MemberInfo>, bool> memberCache = new Dictionary<KeyValuePair<Type, MemberInfo>, bool>();
		private Dictionary<string, bool> dynamicCache = new Dictionary<string, bool>();

		public SandboxRules Rules
		{
			get { return rules; }
			set { rules = value; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		/// <summary>
		/// The engine's table (may be null) names builtins with their Allow/Block answer; the rules
		/// are asked only for builtins it does not name.
		/// </summary>
		public void Initialize(Hashtable data)
		{
			initData = data;
			FlushCaches();
		}

		public void FlushCaches()
		{
			typeCache.Clear();
			resultCache.Clear();
			memberCache.Clear();
			dynamicCache.Clear();
			rules.FlushCaches();
			foreach (SandboxRules registeredRules in registered.Values)
			{
				if (registeredRules != null && registeredRules != rules)
					registeredRules.FlushCaches();
			}
		}

		public void Reset()
		{
			trusted.Clear();
			hostAssemblies.Clear();
			registered.Clear();
		}

		public static bool HasSandboxAttribute(Assembly assembly)
		{
			foreach (object attribute in assembly.GetCustomAttributes(false))
			{
				if (attribute.GetType().Name == "SandboxAttribute")
					return true;
			}
			return false;
		}

		public void RegisterRules(Assembly assembly, SandboxRules assemblyRules)
		{
			if (assemblyRules != null)
				assemblyRules.Connect(this);
			registered[assembly] = assemblyRules;
		}

		public void TrustAssembly(Assembly assembly)
		{
			if (!trusted.Contains(assembly))
				trusted.Add(assembly);
		}

		public void MarkHostAssembly(Assembly assembly)
		{
			if (!hostAssemblies.Contains(assembly))
				hostAssemblies.Add(assembly);
		}

		/// <summary>
		/// A null type asks for a builtin of that name. Otherwise the name is allowed when one of
		/// the type's members by that name is; a name with no member (an operator name) is asked of
		/// the rules as a builtin of the type.
		/// </summary>
		public bool IsDynamicAllowed(Type type, string name)
		{
			if (!enabled)
				return true;
			string key = (type == null ? "" : type.AssemblyQualifiedName) + "|" + name;
			bool allowed;
			if (dynamicCache.TryGetValue(key, out allowed))
				return allowed;

			if (type == null)
			{
				if (initData != null && initData.ContainsKey(name))
					allowed = Convert.ToBoolean(initData[name]);
				else
					allowed = rules.AllowBuiltin(name);
			}
			else if (IsFreeType(type))
				allowed = true;
			else
			{
				MemberInfo[] members = type.GetMember(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase);
				allowed = false;
				foreach (MemberInfo member in members)
				{
					if (IsMemberAllowed(type, member))
					{
						allowed = true;
						break;
					}
				}
				if (members.Length == 0)
					allowed = IsTypeAllowed(type) && RulesFor(type).AllowBuiltin(name);
			}
			dynamicCache[key] = allowed;
			return allowed;
		}

		public bool IsMemberAllowed(Type type, MemberInfo memberInfo)
		{
			if (!enabled)
				return true;
			bool allowed;
			KeyValuePair<Type, MemberInfo> key = new KeyValuePair<Type, MemberInfo>(type, memberInfo);
			if (memberCache.TryGetValue(key, out allowed))
				return allowed;

			allowed = IsFreeType(type) || (IsTypeAllowed(type) && RulesFor(type).AllowMember(type, memberInfo));
			memberCache[key] = allowed;
			return allowed;
		}

		/// <summary>
		/// Scalars always come back; any other result needs its type to be allowed.
		/// </summary>
		public bool IsResultAllowed(Type type)
		{
			if (!enabled)
				return true;
			bool allowed;
			if (resultCache.TryGetValue(type, out allowed))
				return allowed;

			allowed = type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || IsTypeAllowed(type);
			resultCache[type] = allowed;
			return allowed;
		}

		public bool IsTypeAllowed(Type type)
		{
			if (!enabled)
				return true;
			bool allowed;
			if (typeCache.TryGetValue(type, out allowed))
				return allowed;

			allowed = IsFreeType(type) || RulesFor(type).AllowType(type);
			typeCache[type] = allowed;
			return allowed;
		}

		private bool IsFreeType(Type type)
		{
			return trusted.Contains(type.Assembly) || hostAssemblies.Contains(type.Assembly);
		}

		private SandboxRules RulesFor(Type type)
		{
			SandboxRules assemblyRules;
			if (registered.TryGetValue(type.Assembly, out assemblyRules) && assemblyRules != null)
				return assemblyRules;
			return rules;
		}
	}
}
