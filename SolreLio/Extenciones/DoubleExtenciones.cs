/*
 * Keeps a double within min and max, e.g. 5 with 0 and 3 gives 3.
 */
using System;

namespace SolreLio.Extenciones
{
	public static class DoubleExtenciones
	{
		public static double Clamp(this double self, double min, double max)
		{
			return Math.Min(max, Math.Max(self, min));
		}
	}
}
