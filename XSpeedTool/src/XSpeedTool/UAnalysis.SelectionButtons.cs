/*
 * Drives the analysis view's selection-adjust buttons and its check-settings button. Each expand,
 * narrow or move button starts a selection action on mouse down and stops it on mouse up, while a
 * timer tick repeats the held action with a step that grows the longer the button is held. The
 * check-settings button picks a scale and hands it to a helper. The helper assembles a clone of
 * the check settings, a rate pair and the enabled filters, then raises the ShowCheckSettings
 * event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using TallaLin;
using TallaLin.Filters;
using XSpeedTool.Properties;
using static TallaLin.Scale;

namespace XSpeedTool
{
	public partial class UAnalysis : UTool
	{
		private void tmrSelectionAction_Tick(object sender, EventArgs e)
		{
			// Hold time is measured from _SelectionActionStartTime, and ticks during the first
			// second repeat nothing.
			TimeSpan span = DateTime.Now.Subtract(_SelectionActionStartTime);

			if (span.TotalSeconds >= 1)
			{
				// Thresholds are tested from largest down, so a 3.4 s hold gives a step of 30;
				// between 1 and 2 s the step keeps whatever value it already had.
				if (span.TotalSeconds >= 5) _SelectionActionStep = 50;
				else if (span.TotalSeconds >= 3) _SelectionActionStep = 30;
				else if (span.TotalSeconds >= 2) _SelectionActionStep = 10;
				ManageSelectionAction(_SelectionAction, _SelectionActionStep);
			}
		} //tmrSelectionAction_Tick

		private void btnExpandOut_MouseDown(object sender, MouseEventArgs e)
		{
			StartSelectionAction(eSelectionAction.ExpandOut);
		} //btnExpandOut_MouseDown

		private void btnExpandOut_MouseUp(object sender, MouseEventArgs e)
		{
			StopSelectionAction();
		} //btnExpandOut_MouseUp

		private void btnExpandDx_MouseDown(object sender, MouseEventArgs e)
		{
			StartSelectionAction(eSelectionAction.ExpandRight);
		} //btnExpandDx_MouseDown

		private void btnExpandDx_MouseUp(object sender, MouseEventArgs e)
		{
			StopSelectionAction();
		} //btnExpandDx_MouseUp

		private void btnCheckSettings_Click(object sender, EventArgs e)
		{
			if (uchkOverlap.Checked == true)
			{
				UWeigh weigh = null;
				// With overlap on, the first control in pnlWeighs whose exact type is UWeigh and
				// that reports IsSelected is used.
				for (int i = 0; i < pnlWeighs.Controls.Count; i++)
				{
					if (pnlWeighs.Controls[i].GetType() == typeof(UWeigh))
					{
						UWeigh w = (UWeigh)pnlWeighs.Controls[i];
						if (w.IsSelected == true)
						{
							weigh = w;
							break;
						}
					}
				}

				// If no weigh is selected, or its scale lacks CheckApplication, nothing opens.
				if ((weigh != null) && (weigh.ScaleDataItem.ScaleObj.CheckApplication == true))
					OnShowCheckSettings(weigh.ScaleDataItem.ScaleObj);
			}
			else
			{
				// Without overlap, a selected weigh's scale takes priority; the view's own
				// _ScaleObj is used only when no weigh is selected, and then no scale is passed.
				if (_SelectedWeigh != null)
				{
					if ((_SelectedWeigh.ScaleDataItem.ScaleObj != null) && (_SelectedWeigh.ScaleDataItem.ScaleObj.CheckApplication == true))
						OnShowCheckSettings(_SelectedWeigh.ScaleDataItem.ScaleObj);
				}
				else if ((_ScaleObj != null) && (_ScaleObj.CheckApplication == true))
					OnShowCheckSettings();
			}
		} //btnCheckSettings_Click

		private void OnShowCheckSettings(Scale scaleobj = null)
		{
			// With no subscriber to ShowCheckSettings, nothing is built or shown.
			if (ShowCheckSettings != null)
			{
				// The stored settings are created on first use and cloned, and the handler
				// receives the clone.
				if (_CheckSettings == null) _CheckSettings = new CheckSettings();
				CheckSettings cs = _CheckSettings.Clone();

				int realRate, adcRate;
				if (scaleobj != null)
				{
					// For a scale, its Rate is the real rate and the board's ADC converts it to
					// the nominal rate.
					adcRate = scaleobj.HwInfoData.ScaleBoard.Adc.RealRateToNominalRate(scaleobj.Rate);
					realRate = scaleobj.Rate;
					// The flag is written to both objects because the clone was already taken.
					_CheckSettings.RefWeightComputationAllowed = scaleobj.CheckRefWeightComputation;
					cs.RefWeightComputationAllowed = _CheckSettings.RefWeightComputationAllowed;
				}
				else
				{
					// Without a scale, both rates come from the item selected in the rate combo.
					AdcRateMap selectedItem = (AdcRateMap)ucboRate.Items[ucboRate.SelectedIndex];
					realRate = selectedItem.RealRate;
					adcRate = selectedItem.ExternalRate;
				}
				cs.SetTimeFromCounter(realRate);
				List<TFilter> filters = new List<TFilter>();
				// Only enabled filters are passed, in chain order.
				if ((_FilterChain != null) && (_FilterChain.Count > 0))
				{
					for (int i = 0; i < _FilterChain.Count; i++)
					{
						if (_FilterChain[i].FilterEnabled == true)
							filters.Add(_FilterChain[i].GetFilter());
					}
				}

				// An active check mode with no enabled filter shows an error and raises no event.
				if ((cs.CheckMode != CheckSettings.eCheckMode.None) && (filters.Count == 0))
				{
					MessageBox.Show(_Dictionary.Text("NO_FILTERS", "No set filters"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// The alpha-trim filter is sent with a window of 1 and zero average and pit
				// values.
				FilterAlfaTrim filterAlfaTrim = new FilterAlfaTrim();
				filterAlfaTrim.MovingAverageWindow = 1;
				filterAlfaTrim.MovingAverageAverage = 0;
				filterAlfaTrim.MovinAveragePit = 0;

				ShowCheckSettings(this, adcRate, filterAlfaTrim, filters, cs, BACK_COLOR, FORE_COLOR, scaleobj);
			}
		} //OnShowCheckSettings

		private void btnNarrowSx_MouseDown(object sender, MouseEventArgs e)
		{
			StartSelectionAction(eSelectionAction.NarrowLeft);
		} //btnNarrowSx_MouseDown

		private void btnNarrowSx_MouseUp(object sender, MouseEventArgs e)
		{
			StopSelectionAction();
		} //btnNarrowSx_MouseUp

		private void btnNarrowIn_MouseDown(object sender, MouseEventArgs e)
		{
			StartSelectionAction(eSelectionAction.NarrowIn);
		} //btnNarrowIn_MouseDown

		private void btnNarrowIn_MouseUp(object sender, MouseEventArgs e)
		{
			StopSelectionAction();
		} //btnNarrowIn_MouseUp

		private void btnNarrowDx_MouseDown(object sender, MouseEventArgs e)
		{
			StartSelectionAction(eSelectionAction.NarrowRight);
		} //btnNarrowDx_MouseDown

		private void btnNarrowDx_MouseUp(object sender, MouseEventArgs e)
		{
			StopSelectionAction();
		} //btnNarrowDx_MouseUp

		private void btnMoveLeft_MouseDown(object sender, MouseEventArgs e)
		{
			StartSelectionAction(eSelectionAction.MoveLeft);
		} //btnMoveLeft_MouseDown

		private void btnMoveLeft_MouseUp(object sender, MouseEventArgs e)
		{
			StopSelectionAction();
		} //btnMoveLeft_MouseUp

		private void btnMoveRight_MouseDown(object sender, MouseEventArgs e)
		{
			StartSelectionAction(eSelectionAction.MoveRight);
		} //btnMoveRight_MouseDown

		private void btnMoveRight_MouseUp(object sender, MouseEventArgs e)
		{
			StopSelectionAction();
		} //btnMoveRight_MouseUp

		private void uchkZeroSelection_Selected(object sender)
		{
			// The view is refreshed only when overlap is on or selection is off.
			if ((uchkOverlap.Checked == true) || (uchkSelection.Checked == false)) RefreshShow(false);
		} //uchkZeroSelection_Selected

		protected override void Dispose(bool disposing)
		{
			// Releases designer-created components only on an explicit dispose.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	} //UAnalysis
} //XSpeedTool
