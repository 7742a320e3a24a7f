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
			string key = (type == null ? "" : type.AssemblyQualifiedName) + "|" + name;
			return Cached(dynamicCache, key, () =>
			{
				if (type == null)
					return initData != null && initData.ContainsKey(name) ? Convert.ToBoolean(initData[name]) : rules.AllowBuiltin(name);
				if (IsFreeType(type))
					return true;
				MemberInfo[] members = type.GetMember(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase);
				if (members.Length == 0)
					return IsTypeAllowed(type) && RulesFor(type).AllowBuiltin(name);
				return Array.Exists(members, member => IsMemberAllowed(type, member));
			});
		}

		public bool IsMemberAllowed(Type type, MemberInfo memberInfo)
		{
			return Cached(memberCache, new KeyValuePair<Type, MemberInfo>(type, memberInfo),
				() => IsFreeType(type) || (IsTypeAllowed(type) && RulesFor(type).AllowMember(type, memberInfo)));
		}

		/// <summary>
		/// Scalars always come back; any other result needs its type to be allowed.
		/// </summary>
		public bool IsResultAllowed(Type type)
		{
			return Cached(resultCache, type,
				() => type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || IsTypeAllowed(type));
		}

		public bool IsTypeAllowed(Type type)
		{
			return Cached(typeCache, type, () => IsFreeType(type) || RulesFor(type).AllowType(type));
		}

		/// <summary>
		/// Without the sandbox everything is allowed; otherwise each answer is decided once and kept
		/// until FlushCaches.
		/// </summary>
		private bool Cached<TKey>(Dictionary<TKey, bool> cache, TKey key, Func<bool> decide)
		{
			if (!enabled)
				return true;
			bool allowed;
			if (!cache.TryGetValue(key, out allowed))
				cache[key] = allowed = decide();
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
