/*
 * Raises fire.EventDepth by one for the life of a using block; Dispose lowers it once and clears
 * fire, so a second Dispose changes nothing.
 */
using System;

namespace FendaLin.Basic.Internal
{
	internal class EventDepthScope : IDisposable
	{
		private IFire fire;

		public EventDepthScope(IFire fire)
		{
			this.fire = fire;
			if (this.fire != null)
				++this.fire.EventDepth;
		}

		#region IDispose implementation

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing && fire != null)
			{
				--fire.EventDepth;
				fire = null;
			}
		}
		#endregion
	}
}
