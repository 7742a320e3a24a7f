/*
 * Exercises the COM-facing wrapper around a BasicNoUIObj. The engine is initialized first and then
 * wrapped, and calls made through IComBasicNoUI reach that same engine until Disconnect
 * uninitializes it. Members the COM surface cannot support throw exceptions with fixed messages,
 * and the second test checks those messages word for word.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FendaLin.Basic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	/// <summary>An engine exposed to COM clients through ComBasicNoUIWrapper.</summary>
	public class ComTests
	{
		[Fact]
		public void TheWrapperAnswersThroughIComBasicNoUI()
		{
			BasicNoUIObj basic = new BasicNoUIObj();
			basic.Initialize();
			IComBasicNoUI com = new ComBasicNoUIWrapper(basic);

			com.Assign("answer", "42");
			Assert.Equal("42", com.Evaluate("answer"));
			// AddExtension takes a raw IUnknown pointer. GetIUnknownForObject adds a reference to
			// it, so the finally block releases that reference whether or not the assertion
			// passes.
			IntPtr unknown = Marshal.GetIUnknownForObject(new List<int>());
			try { Assert.True(com.AddExtension("Host", unknown)); }
			finally { Marshal.Release(unknown); }
			com.Synchronized = true;
			Assert.True(com.Synchronized);
			Assert.Equal("", com.ErrorText);

			Assert.True(com.Disconnect());
			Assert.False(basic.IsInitialized());
			// Disconnected dropped the wrapper's object.
			Assert.Throws<NullReferenceException>(() => com.Evaluate("answer"));
		}

		[Fact]
		public void WhatCOMCannotReachIsRefused()
		{
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				basic.Initialize();
				IComBasicNoUI com = new ComBasicNoUIWrapper(basic);

				Exception sheet = Assert.ThrowsAny<Exception>(() => com.SetCode(1, "Sub Main\nEnd Sub"));
				Assert.Equal("Not supported by FendaLin Basic for COM.", sheet.Message);
				Exception secret = Assert.ThrowsAny<Exception>(() => com.Secret);
				Assert.Equal("Not supported by interop to FendaLin Basic for COM.", secret.Message);
			}
		}
	}
}
