/*
 * Abstract base for a device communication manager. Subclasses implement the state machine through
 * the abstract state methods, which take integer states or the shared eBaseComState values. This
 * class holds the target Scale, a requester object and a Result flag, and it raises events to
 * listeners. Each On method raises its event only when a handler is attached, and it passes data
 * read from the Scale, or the capture list it was given, without changing it.
 */
using System;
using System.Collections.Generic;

using TallaLin;
using TallaLin.Filters;

namespace XSpeedTool
{
	public abstract class BaseCommunicationManager
	{
		public enum eConnectionState {
			Disconnected,
			PortError,
			NoDevice,
			Connected
		};

		public enum eBaseComState {
			/// <summary>
			/// Invalid sits outside the sequence at -1, and the remaining members count up from
			/// WaitStart at 0.
			/// </summary>
			Invalid = -1,
			WaitStart = 0,
			ContRx,
			StopContSend,
			SaveConfig,
			ReadZero,
			ZeroScale,
			TareScale,
			SwitchingProt,
			MakeDefault,
			RestoreBaudrate,
			ChangeScale1,
			ChangeScale2,
			ChangeScale3,
			ChangeScale4,
			ContSendEnd
		};

		public delegate void SendAdcFiltersEvent(object sender, int platform, int rate_ext, FilterAlfaTrim at_filter, List<TFilter> adc_filter);
		public delegate void SendCheckSettingsEvent(object sender, int rate_ext, FilterAlfaTrim at_filter, List<TFilter> check_filter, Scale.CheckSettings check_settings);
		public delegate void StopCaptureEvent(object sender);

		public delegate void CapturingDataEvent(List<int> capturing_data);
		public delegate void CapturedDataEvent(List<int> captured_data);

		public abstract int GetState();
		public abstract void SetState(int state);
		public abstract void SetRequestState(int state);
		public abstract void SetNextState(int state);
		public abstract bool IsContRxState();
		public abstract void SetBaseState(eBaseComState state);
		public abstract void SetRequestBaseState(eBaseComState state);
		public abstract bool IsCommandAllowed();
		public abstract bool IsBaseState(eBaseComState state);
		public abstract bool IsWaitingState();

		public event SendAdcFiltersEvent SendAdcFilter;
		public event SendCheckSettingsEvent SendCheckSettings;
		public event StopCaptureEvent StopCapture;

		public event CapturingDataEvent CapturingData;
		public event CapturedDataEvent CapturedData;

		private Scale _ScaleObj;
		public Scale ScaleObj
		{
			get { return _ScaleObj; }
			set { _ScaleObj = value; }
		}

		/// <summary>
		/// Typed as Object, so any caller can be stored here.
		/// </summary>
		private Object _RequesterObj;
		public Object RequesterObj
		{
			get { return _RequesterObj; }
			set { _RequesterObj = value; }
		}

		private bool _Result;
		public bool Result
		{
			get { return _Result; }
			set { _Result = value; }
		}

		public void OnSendFilters(Scale scaleobj)
		{
		}

		public void OnSendCheckSettings(Scale scaleobj)
		{
			// Reads four properties of scaleobj only when a handler is attached, so a null
			// scaleobj throws only in that case.
			if (SendCheckSettings != null) SendCheckSettings(this, scaleobj.ExternRate, scaleobj.AlphaTrimmedFilter, scaleobj.Filter, scaleobj.CheckSettingsValue);
		}

		public void OnStopCapture()
		{
			// The manager itself is passed as the sender; no other data travels with this event.
			if (StopCapture != null) StopCapture(this);
		}

		public void OnCapturingData(List<int> capturing_data)
		{
			// Forwards the caller's list reference, so handlers see later changes the caller makes
			// to the same list.
			if (CapturingData != null) CapturingData(capturing_data);
		}

		public void OnCapturedData(List<int> captured_data)
		{
			if (CapturedData != null) CapturedData(captured_data);
		}
	}
}
