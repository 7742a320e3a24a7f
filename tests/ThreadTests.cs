/*
 * Checks two ways of running the engine off the test thread. BeginBasicThread, called before
 * Initialize, moves a BasicNoUIObj onto a message-loop thread registered in a
 * BasicThreadCollection, after which Invoke, BeginInvoke and EndInvoke marshal calls to it.
 * BasicThread runs actions on its own background worker, synchronously with Send and SendAction or
 * asynchronously with PostAction. Tests run in name order, and each body runs under a 20-second
 * bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using FendaLin.Basic;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace FendaLin.Basic.Tests
{
	/// <summary>The engine on its own thread (BasicNoUIObj.BeginBasicThread, BasicThread).</summary>
	[TestCaseOrderer("FendaLin.Basic.Tests.ThreadTests+ByName", "FendaLin.Basic.Tests")]
	public class ThreadTests
	{
		/// <summary>
		/// Runs the tests by name. Under Mono, Application.ExitThread on a thread without a main form
		/// posts its quit to the thread that first used Windows Forms in the process, so the
		/// MessageLoopThread test must come before BasicThread's worker pumps messages.
		/// </summary>
		public class ByName : ITestCaseOrderer
		{
			/// <summary>
			/// Ordinal order puts BasicNoUIObj_RunsItsEngineOnAMessageLoopThread first, since 'N'
			/// sorts before 'T'. BasicThread_RunsActionsOnItsWorker comes next and
			/// BeginBasicThread_AfterInitialize_IsRefused last, since 'a' sorts before 'e'.
			/// </summary>
			public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
			{
				return testCases.OrderBy(c => c.TestMethod.Method.Name, StringComparer.Ordinal);
			}
		}

		/// <summary>Runs body on a background thread and fails if it takes longer than 20 s.</summary>
		private static void Bounded(Action body)
		{
			Exception failure = null;
			Thread thread = new Thread(() => { try { body(); } catch (Exception e) { failure = e; } });
			thread.IsBackground = true;
			thread.Start();
			Assert.True(thread.Join(20000), "timed out");
			// The exception is caught on the worker and rethrown here with its original stack, so
			// an assertion failing inside body fails the test instead of ending the background
			// thread.
			if (failure != null)
				ExceptionDispatchInfo.Capture(failure).Throw();
		}

		[Fact]
		public void BasicNoUIObj_RunsItsEngineOnAMessageLoopThread()
		{
			Bounded(() =>
			{
				BasicThreadCollection collection = new BasicThreadCollection();
				List<object> traceSenders = new List<object>();
				collection.DebugTrace += (sender, e) => { lock (traceSenders) traceSenders.Add(sender); };
				BasicNoUIObj basic = new BasicNoUIObj();

				// BeginBasicThread must come before Initialize, which then runs on the engine
				// thread through Invoke. The reverse order throws, as the last test shows.
				IBasicThread thread = basic.BeginBasicThread(collection);
				Assert.Same(thread, basic.GetBasicThread());
				Assert.True(thread.IsAlive);
				Assert.Equal(new object[] { thread }, collection.Cast<object>());
				Assert.True(basic.InvokeRequired);

				int engineThreadId = (int)basic.Invoke(new Func<int>(() =>
				{
					basic.Initialize();
					basic.Trace(TraceConstants.Action);
					basic.Assign("x", "1");
					// Returns -1 if the delegate ran where Invoke is still required. A real id
					// therefore shows the delegate ran on the engine thread, which the next
					// assertion checks differs from the caller's.
					return basic.InvokeRequired ? -1 : Thread.CurrentThread.ManagedThreadId;
				}), null);
				Assert.NotEqual(-1, engineThreadId);
				Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, engineThreadId);
				// DebugTrace raised by the engine reaches the collection with the IBasicThread as
				// sender.
				lock (traceSenders) Assert.Contains(thread, traceSenders);

				IAsyncResult result = basic.BeginInvoke(new Func<string, string>(basic.Evaluate), "x");
				Assert.True(result.AsyncWaitHandle.WaitOne(5000));
				Assert.Equal("1", basic.EndInvoke(result));
				// An exception thrown on the engine thread comes back to the Invoke caller wrapped
				// in TargetInvocationException.
				TargetInvocationException thrown = Assert.Throws<TargetInvocationException>(() =>
					basic.Invoke(new Action(() => { throw new InvalidOperationException("on the engine thread"); }), null));
				Assert.Equal("on the engine thread", thrown.InnerException.Message);

				Assert.True(collection.KillAll());
				Assert.False(thread.IsAlive);
				Assert.Empty(collection);
			});
		}

		[Fact]
		public void BasicThread_RunsActionsOnItsWorker()
		{
			Bounded(() =>
			{
				BasicThread basicThread = new BasicThread();
				int workerId = 0;
				bool background = false;
				basicThread.SendAction(basic =>
				{
					basic.Initialize();
					basic.Assign("x", "2");
					workerId = Thread.CurrentThread.ManagedThreadId;
					background = Thread.CurrentThread.IsBackground;
				});
				Assert.NotEqual(0, workerId);
				Assert.True(background, "a worker left undisposed would keep the process alive");
				Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, workerId);
				int sentId = 0;
				// Send runs its callback on the same worker thread that SendAction used.
				basicThread.Send(state => sentId = Thread.CurrentThread.ManagedThreadId, null);
				Assert.Equal(workerId, sentId);
				// Unlike Invoke, SendAction hands the action's exception to the caller unwrapped.
				Assert.Equal("sent", Assert.Throws<InvalidOperationException>(() =>
					basicThread.SendAction(basic => { throw new InvalidOperationException("sent"); })).Message);

				// The completion comes back through the caller's context; this thread has none, so
				// it comes on the thread pool.
				using (ManualResetEvent done = new ManualResetEvent(false))
				{
					string value = null;
					int completedId = 0;
					// Starts non-null so that a completion callback that never runs cannot pass as
					// a success. A successful PostAction passes null to the callback.
					Exception posted = new Exception("not completed");
					basicThread.PostAction(basic => value = basic.Evaluate("x"),
						e => { posted = e; completedId = Thread.CurrentThread.ManagedThreadId; done.Set(); });
					Assert.True(done.WaitOne(5000));
					Assert.Null(posted);
					Assert.Equal("2", value);
					Assert.NotEqual(workerId, completedId);

					done.Reset();
					basicThread.PostAction(basic => { throw new InvalidOperationException("posted"); },
						e => { posted = e; done.Set(); });
					Assert.True(done.WaitOne(5000));
					Assert.Equal("posted", posted.Message);
				}

				Assert.True(basicThread.Kill());
			});
		}

		[Fact]
		public void BeginBasicThread_AfterInitialize_IsRefused()
		{
			BasicNoUIObj basic = new BasicNoUIObj();
			basic.Initialize();
			ApplicationException refused = Assert.Throws<ApplicationException>(() => basic.BeginBasicThread(new BasicThreadCollection()));
			Assert.Equal("Basic Object has already been initialized.", refused.Message);
			Assert.Null(basic.GetBasicThread());
			basic.Dispose();
		}
	}
}
