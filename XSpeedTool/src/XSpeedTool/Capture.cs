/*
 * Lists the capture modes and a display label for each one.
 */
namespace XSpeedTool
{
	public class Capture
	{
		public enum eCapturetype
		{
			StartStop,
			Time,
			Triggers_Loading_Pulse,
			Triggers_Loading_Step,
			Triggers_Unloading_Step,
			Triggers_Unloading_Pulse,
			Triggers_2Photocells_High,
			Triggers_2Photocells_Low,
			Time_2Photocells_High,
			Time_2Photocells_Low,
			/// <summary>
			/// Max equals 10, which is the number of real capture types before it.
			/// </summary>
			Max
		}

		/// <summary>
		/// The entries line up in order with eCapturetype, so index (int)Time gives "Time". Max has
		/// no entry, and indexing with it would be out of range.
		/// </summary>
		public static string[] CAPTURE_DESCRIPTION = 
		{
			"Start/stop",
			"Time",
			"Trigger Loading Pulse", "Triggers Loading Step", "Triggers Unloading Step", "Triggers Unloading Pulse",
			"Triggers 2 Photocells High", "Triggers 2 Photocells Low", "Time 2 Photocells High", "Time 2 Photocells Low"
		};
	}
}
