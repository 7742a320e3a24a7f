/*
 * Checks that an initialized BasicNoUIObj takes host objects, imports and assembly references, and
 * that the SandboxRules attached to it answer type, member, dynamic-name and result questions.
 * ListRules counts its AllowType calls and cache flushes, so the tests can tell a cached answer
 * from a fresh one and see a flush after AddExtension. Each test starts its own object in a using
 * block, and one test checks that a rules object serves only one owner.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using FendaLin.Basic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	/// <summary>Host objects and assemblies for scripts, and the sandbox rules that guard them.</summary>
	public class ExtensionTests
	{
		/// <summary>Allows the types it is given, every member, and counts the questions asked of it.</summary>
		private class ListRules : SandboxRules
		{
			/// <summary>
			/// The only types AllowType accepts; with none given, it refuses every type.
			/// </summary>
			private readonly Type[] allowed;
			/// <summary>
			/// Counts AllowType calls, not IsTypeAllowed calls, so the count stays the same when an
			/// answer comes from a cache.
			/// </summary>
			public int TypeQuestions;
			public int Flushes;

			public ListRules(params Type[] allowed) { this.allowed = allowed; }
			public override bool AllowType(Type type) { TypeQuestions++; return Array.IndexOf(allowed, type) >= 0; }
			public override bool AllowMember(Type type, System.Reflection.MemberInfo memberInfo) { return true; }
			/// <summary>
			/// Counts each flush, so a test can compare it with a count taken before a change.
			/// </summary>
			protected override void FlushCaches() { Flushes++; }
		}

		/// <summary>
		/// Mono makes an IDispatch only for a public class: there a loaded assembly is an internal
		/// class, an emitted one (AssemblyBuilder) a public one, so the references here are emitted.
		/// </summary>
		private static Type Emit(string name)
		{
			AssemblyBuilder assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Run);
			// Each name gives its own assembly holding one public type, e.g. "Safe" gives
			// Safe.Thing, so each way of adding a reference gets a distinct assembly.
			return assembly.DefineDynamicModule(name).DefineType(name + ".Thing", TypeAttributes.Public).CreateType();
		}

		private static BasicNoUIObj Start()
		{
			BasicNoUIObj basic = new BasicNoUIObj();
			basic.Initialize();
			Assert.True(basic.IsInitialized());
			return basic;
		}

		[Fact]
		public void ExtensionsAndReferencesReachTheEngineAndTheSandboxAnswers()
		{
			using (BasicNoUIObj basic = Start())
			{
				Type referenced = Emit("Referenced"), safe = Emit("Safe"), scriptable = Emit("Scriptable"), model = Emit("Model");
				ListRules rules = new ListRules(typeof(StringBuilder));
				ListRules referencedRules = new ListRules(referenced);
				basic.SandboxRules = rules;
				basic.Sandboxed = true;

				Assert.True(basic.AddExtension("Host", new List<int>()));
				Assert.True(basic.AddExtensionObject("Box", new List<int>()));
				Assert.True(basic.AddImports("System System.Text"));
				// The referenced assembly gets its own rules, separate from the object's rules.
				Assert.True(basic.AddReference(referenced.Assembly, "Referenced", referencedRules));
				Assert.True(basic.AddSafeReference(safe.Assembly));
				Assert.True(basic.AddScriptableReference(scriptable.Assembly));
				Assert.True(basic.AddScriptableObjectModel(model));

				// The object's rules answer for assemblies without rules of their own.
				Assert.True(rules.IsTypeAllowed(typeof(StringBuilder)));
				// Version is not in the list, so the object's rules refuse it.
				Assert.False(rules.IsTypeAllowed(typeof(Version)));
				// The rules given with AddReference answer for that assembly.
				Assert.True(rules.IsTypeAllowed(referenced));
				// The question about the referenced type reached referencedRules' AllowType
				// exactly once.
				Assert.Equal(1, referencedRules.TypeQuestions);
				// Safe and scriptable assemblies are free.
				Assert.True(rules.IsTypeAllowed(safe));
				Assert.True(rules.IsTypeAllowed(scriptable));
				Assert.True(rules.IsTypeAllowed(model));
				Assert.True(rules.IsMemberAllowed(typeof(StringBuilder), typeof(StringBuilder).GetProperty("Length")));
				// Version's member is refused even though AllowMember accepts every member.
				Assert.False(rules.IsMemberAllowed(typeof(Version), typeof(Version).GetProperty("Major")));
				Assert.True(rules.IsDynamicAllowed(typeof(StringBuilder), "append"));
				Assert.True(rules.IsResultAllowed(typeof(int)));
				// int is allowed although it is not in the list; Version is refused.
				Assert.False(rules.IsResultAllowed(typeof(Version)));

				// RemoveExtensions of everything forgets the safe and scriptable assemblies.
				Assert.True(basic.RemoveExtensions(""));
				// After removing everything, the safe assembly gets no free pass and the list
				// refuses its type.
				Assert.False(rules.IsTypeAllowed(safe));
				Assert.True(basic.Disconnect());
			}
		}

		[Fact]
		public void AnswersAreCachedUntilAFlush()
		{
			using (BasicNoUIObj basic = Start())
			{
				ListRules rules = new ListRules(typeof(StringBuilder));
				basic.SandboxRules = rules;
				basic.Sandboxed = true;
				// Count taken after setup, so only the flush caused by AddExtension is compared.
				int flushes = rules.Flushes;

				Assert.True(rules.IsTypeAllowed(typeof(StringBuilder)));
				Assert.True(rules.IsTypeAllowed(typeof(StringBuilder)));
				// The second question was answered from the cache, so AllowType ran only once.
				Assert.Equal(1, rules.TypeQuestions);

				basic.AddExtension("Other", null);
				Assert.Equal(flushes + 1, rules.Flushes);
				Assert.True(rules.IsTypeAllowed(typeof(StringBuilder)));
				// After the flush, the same question reaches AllowType again, making 2.
				Assert.Equal(2, rules.TypeQuestions);
			}
		}

		[Fact]
		public void AMemberIsAnsweredForTheTypeItIsAskedFor()
		{
			using (BasicNoUIObj basic = Start())
			{
				ListRules rules = new ListRules(typeof(StringBuilder));
				basic.SandboxRules = rules;
				basic.Sandboxed = true;
				System.Reflection.MethodInfo toString = typeof(object).GetMethod("ToString");

				// ToString is declared on object, but the answer follows the type asked about:
				// StringBuilder yes, Version no.
				Assert.True(rules.IsMemberAllowed(typeof(StringBuilder), toString));
				Assert.False(rules.IsMemberAllowed(typeof(Version), toString));
			}
		}

		[Fact]
		public void WithoutSandboxEverythingIsAllowed()
		{
			using (BasicNoUIObj basic = Start())
			{
				ListRules rules = new ListRules();
				basic.SandboxRules = rules;
				basic.Sandboxed = false;

				Assert.True(rules.IsTypeAllowed(typeof(Version)));
				// With Sandboxed off, the type is allowed without AllowType being called at all.
				Assert.Equal(0, rules.TypeQuestions);
			}
		}

		[Fact]
		public void RulesMustBeAttachedToOneObject()
		{
			ListRules rules = new ListRules();
			Exception unattached = Assert.ThrowsAny<Exception>(() => rules.IsTypeAllowed(typeof(Version)));
			Assert.StartsWith("SandboxRules are not attached", unattached.Message);

			using (BasicNoUIObj first = Start())
			using (BasicNoUIObj second = Start())
			{
				first.SandboxRules = rules;
				// A second object cannot take the rules, whether through SandboxRules or through
				// AddReference.
				Exception shared = Assert.ThrowsAny<Exception>(() => second.SandboxRules = rules);
				Assert.StartsWith("SandboxRules can't be shared", shared.Message);
				shared = Assert.ThrowsAny<Exception>(() => second.AddReference(Emit("Shared").Assembly, null, rules));
				Assert.StartsWith("SandboxRules can't be shared", shared.Message);

				// A reference that is not an assembly is refused.
				Assert.False(second.AddReference(null));
			}
		}
	}
}
