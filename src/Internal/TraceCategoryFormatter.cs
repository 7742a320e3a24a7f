using System;
using System.Globalization;

namespace FendaLin.Basic.Internal
{
	// Formats TraceConstants flags as a hex value followed by the names of the set bits.
	internal class TraceCategoryFormatter
	{
		/// <summary>
		/// Kept as the enum so the bit tests below work on it; CategoryValue exposes the raw int.
		/// </summary>
		private readonly TraceConstants categories;

		public TraceCategoryFormatter(TraceConstants categories)
		{
			this.categories = categories;
		}

		public int CategoryValue
		{
			get { return (int)categories; }
		}

		public override string ToString()
		{
			// Example: a value of 0x5 with both bits named gives "(&H5) A C".
			string s = string.Format(CultureInfo.InvariantCulture, "(&H{0:x})", (int)categories);
			// Only bits 0 to 30 are scanned, so the sign bit never contributes a name. Flags with
			// no enum name add no text.
			for (int i = 0; i < 31; i++)
			{
				if ((categories & (TraceConstants)(1 << i)) != 0)
				{
					string name = Enum.GetName(typeof(TraceConstants), 1 << i);
					if (name != null && name.Length > 0)
						s += " " + name;
				}
			}
			return s;
		}
	}
}
