/*
 * Holds one process-wide filter list in a static field, which stays null until something assigns
 * it.
 */
using System.Collections.Generic;
using TallaLin.Filters;

namespace XSpeedTool
{
	public class AvailableFilters
	{
		public static List<TFilter> Filters;
	}
}
