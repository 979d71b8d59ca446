/*
 * Handles selection and navigation on the analysis chart. A dragged x-range becomes a time or
 * spectrum SelectionCursor that holds both the axis values and the matching sample or bin indices.
 * SetTimeSelection instead derives the measuring, setting and zero-reference cursors from
 * threshold crossings or photocell edges. In overlap mode the weigh used is the first selected
 * UWeigh in pnlWeighs, otherwise _SelectedWeigh. A right click on a time selection offers copying
 * it to a new weigh, cutting it out, or splitting the data through an event and a background
 * worker. The mouse handlers pan a zoomed chart, and Retrigger aligns the threshold crossings of
 * the selected weighs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;

namespace XSpeedTool
{
    public partial class UAnalysis : UTool
    {
        /// <summary>
        /// Turns a range dragged on the chart into a selection while selection mode is on, ordering
        /// the two ends so the cursor always runs from the lower to the higher value, then redraws.
        /// </summary>
        private void crtGraphic_SelectionRangeChanged(object sender, CursorEventArgs e)
        {
            if(_SelectionEnabled)
            {
                double x1 = e.NewSelectionStart;
                double x2 = e.NewSelectionEnd;
                // A zero-width range, as from a plain click, is ignored and leaves the current
                // selections and the drawing as they were.
                if (x2 != x1)
                {
                    bool valid = false;
                    double StartTime = 0;
                    double StopTime = 0;
                    int Start = 0;
                    int Stop = 0;
                    if (!uchkSpectrum.Checked)
                    {
                        //Select Time
                        UWeigh weigh = null;
                        // In overlap mode the first UWeigh in panel order with IsSelected set is
                        // used; if none is selected, no time selection is made.
                        if (uchkOverlap.Checked)
                        {
                            for (int i = 0; i < pnlWeighs.Controls.Count; i++)
                            {
                                if (pnlWeighs.Controls[i].GetType()== typeof(UWeigh))
                                {
                                    UWeigh uw = (UWeigh)pnlWeighs.Controls[i];
                                    if (uw.IsSelected)
                                    {
                                        weigh = (UWeigh)pnlWeighs.Controls[i];
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            weigh = _SelectedWeigh;
                        }            
                        if (weigh != null)
                        {
                            valid = true;
                            if (x2 > x1)
                            {
                                StartTime = x1;
                                StopTime = x2;
                                // The time in seconds is converted to the nearest sample index by
                                // rounding x times Rate, e.g. Rate 1000 and x1 = 0.2504 gives
                                // floor(250.4 + 0.5) = 250.
                                Start = (int)Math.Floor(x1 * weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
                                Stop = (int)Math.Floor(x2 * weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
                            }
                            else
                            {
                                StartTime = x2;
                                StopTime = x1;
                                Start = (int)Math.Floor(x2 * weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
                                Stop = (int)Math.Floor(x1 * weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
                            }
                        }
                        if (valid)
                        {
                            // With an active check mode the range is handed to
                            // CheckSettingsFromTimeSelection, together with the zero-selection
                            // checkbox state, instead of being stored directly as _TimeSelection.
                            if (_CheckSettings != null && _CheckSettings.CheckMode != TallaLin.Scale.CheckSettings.eCheckMode.None)
                            {
                                //Retrigger check settings
                                CheckSettingsFromTimeSelection(weigh, StartTime, StopTime, Start, Stop, uchkZeroSelection.Checked);
                            }
                            else
                            {
                                _TimeSelection = new SelectionCursor(StartTime, StopTime, Start, Stop);
                            }                        
                        }
                    }
                    else
                    {
                        //Select Spectrum
                        if (x2 > x1)
                        {
                            StartTime = x1;
                            StopTime = x2;
                        }
                        else
                        {
                            StartTime = x2;
                            StopTime = x1;
                        }
                        // In spectrum view the x value is mapped to a bin index by x times
                        // NumSamples divided by Rate, rounded, e.g. NumSamples 4096, Rate 1000 and
                        // x = 50 gives floor(204.8 + 0.5) = 205.
                        Start = (int)Math.Floor(StartTime * _SelectedWeigh.ScaleDataItem.ScaleObj.NumSamples / _SelectedWeigh.ScaleDataItem.ScaleObj.Rate + 0.5);
                        Stop = (int)Math.Floor(StopTime * _SelectedWeigh.ScaleDataItem.ScaleObj.NumSamples / _SelectedWeigh.ScaleDataItem.ScaleObj.Rate + 0.5);
                        _SpectrumSelection = new SelectionCursor(StartTime, StopTime, Start, Stop);
                    }
                    // Runs after every non-empty range, even when no weigh was found and nothing
                    // was stored.
                    DrawInterval();
                }
                
            }
        }

		/// <summary>
		/// Builds the measuring and setting cursors, and optionally the zero-reference cursors,
		/// from a CheckSettings object. It uses the threshold crossings or photocell edges of the
		/// current weigh on the last filter in the chain. Any branch whose conditions fail leaves
		/// the matching fields as they were.
		/// </summary>
		public void SetTimeSelection(TallaLin.Scale.CheckSettings checksettings)
		{
			if (checksettings != null)
			{
				int f = LastFilterInChain();
				// Nothing is derived while no filter is visible.
				if (f >= 0)
				{
					UWeigh weigh = null;
					if (uchkOverlap.Checked)
					{
						for (int i = 0; i < pnlWeighs.Controls.Count; i++)
						{
							if (pnlWeighs.Controls[i].GetType() == typeof(UWeigh))
							{
								UWeigh uw = (UWeigh)pnlWeighs.Controls[i];
								if (uw.IsSelected)
								{
									weigh = (UWeigh)pnlWeighs.Controls[i];
									break;
								}
							}
						}
					}
					else
					{
						weigh = _SelectedWeigh;
					}
					if (weigh != null)
					{
						// Used here with Item1 to Item3 as found flag, time and sample index of
						// the first crossing, and Item4 to Item6 the same for the second; it stays
						// null if no level mode computes it below.
						Tuple<bool, double, int, bool, double, int> xings = null;
						switch (checksettings.CheckMode)
						{
							case TallaLin.Scale.CheckSettings.eCheckMode.LevelPreTrigger:
								{
									//Measuring region
									if (checksettings.ThresholdLevel > 0)
									{
										// The index passed is 0 for the first filter and f + 1
										// otherwise.
										xings = weigh.ScaleDataItem.FindThresholdCrossingTimes(f == 0 ? 0 : f + 1, checksettings.ThresholdLevel, uchkOverlap.Checked ? true : false);
										// Both crossings must be found, although only the first
										// crossing's index is used.
										if (xings.Item1 && xings.Item4)
										{
											// The measuring region begins SettingCounter samples
											// after the first crossing and lasts MeasuringCounter
											// samples, e.g. crossing 1200, SettingCounter 300 and
											// MeasuringCounter 500 give measuring 1500 to 2000 and
											// setting 1200 to 1500.
											int start = xings.Item3 + checksettings.SettingCounter;
											int stop = start + checksettings.MeasuringCounter;
											double StartTime = start / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
											double StopTime = stop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
											_TimeSelection = new SelectionCursor(StartTime, StopTime, start, stop);
											//Setting times region
											int setstart = xings.Item3;
											int setstop = setstart + checksettings.SettingCounter;
											double SetStartTime = setstart / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
											double SetStopTime = setstop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
											_SettingTimeSelection = new SelectionCursor(SetStartTime, SetStopTime, setstart, setstop);
										}
									}
									break;
								}
							case TallaLin.Scale.CheckSettings.eCheckMode.LevelPostTrigger:
								{
									//Measuring region
									if (checksettings.ThresholdLevel > 0)
									{
										xings = weigh.ScaleDataItem.FindThresholdCrossingTimes(f == 0 ? 0 : f + 1, checksettings.ThresholdLevel, uchkOverlap.Checked ? true : false);
										if (xings.Item1 && xings.Item4)
										{
											// The measuring region ends SettingCounter samples
											// before the second crossing, e.g. crossing 5000,
											// SettingCounter 300 and MeasuringCounter 500 give
											// measuring 4200 to 4700 and setting 4700 to 5000.
											int stop = xings.Item6 - checksettings.SettingCounter;
											int start = stop - checksettings.MeasuringCounter;
											double StartTime = start / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
											double StopTime = stop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
											_TimeSelection = new SelectionCursor(StartTime, StopTime, start, stop);
											//Setting times region
											int setstart = stop;
											int setstop = setstart + checksettings.SettingCounter;
											double SetStartTime = setstart / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
											double SetStopTime = setstop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
											_SettingTimeSelection = new SelectionCursor(SetStartTime, SetStopTime, setstart, setstop);
										}
									}
									break;
								}
							case TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsHigh:
							case TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsLow:
								{
									// In the photocell modes both counters are parts of the
									// edge-to-edge distance in units of 1/10000, so 1500 means 15
									// percent.
									if (checksettings.SettingCounter >= 0 && checksettings.MeasuringCounter > 0)
									{
										if (weigh.ScaleDataItem.PhCell1Edge != null && weigh.ScaleDataItem.PhCell1Edge.Count > 0)
										{
											if (weigh.ScaleDataItem.PhCell2Edge != null && weigh.ScaleDataItem.PhCell2Edge.Count > 0)
											{
												// Only the first edge of each photocell is used.
												int xingp1 = weigh.ScaleDataItem.PhCell1Edge[0];
												int xingp2 = weigh.ScaleDataItem.PhCell2Edge[0];
												if(uchkOverlap.Checked)
												{
													//Overlap first estimation of ph1&ph2 edge positions
													xingp1 = (int)(weigh.ScaleDataItem.RetriggeredPhCell1Time * weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
													xingp2 = (int)(weigh.ScaleDataItem.RetriggeredPhCell2Time * weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												}
												// Nothing is set unless photocell 2 comes after
												// photocell 1.
												if (xingp2 > xingp1)
												{
													int length = xingp2 - xingp1;
													//Measuring region
													int stop = xingp2 - (int)((double)length * checksettings.SettingCounter / 10000 + 0.5);
													if (stop > xingp1)
													{
														int start = stop - (int)((double)length * checksettings.MeasuringCounter / 10000 + 0.5);
														// The whole measuring region must lie between the
														// two edges, otherwise the cursors are not replaced.
														if (start >= xingp1)
														{
															// StartTime holds the time of stop and StopTime that
															// of start, so the swapped arguments below give the
															// cursor start then stop order, matching its
															// indices.
															double StartTime = stop / (double)weigh.ScaleDataItem.ScaleObj.Rate;
															double StopTime = start / (double)weigh.ScaleDataItem.ScaleObj.Rate;
															_TimeSelection = new SelectionCursor(StopTime, StartTime, start, stop);
															//Setting times region
															double SetStopTime = xingp2 / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
															// The setting region runs from the end of the
															// measuring region, stop, up to the photocell 2
															// edge.
															_SettingTimeSelection = new SelectionCursor(StartTime, SetStopTime, stop, xingp2);
														}
													}
												}
											}
										}
									}
									break;
								}
						}
						// The zero-reference cursors are only touched when the check mode is not
						// None and reference weight computation is allowed.
						if (checksettings.CheckMode != TallaLin.Scale.CheckSettings.eCheckMode.None && checksettings.RefWeightComputationAllowed)
						{
                            //Zero Weight References or Trigger (weighing start) Reference
                            TallaLin.Scale.CheckSettings.eStartWeightRefMode StartWeightRefMode = checksettings.StartWeightRefMode;
							switch (StartWeightRefMode)
							{
								case TallaLin.Scale.CheckSettings.eStartWeightRefMode.None:
									// Mode None removes any zero-reference cursors from an earlier
									// call.
									_ZeroTimeSelection = null;
									_SettingZeroTimeSelection = null;
									break;
								case TallaLin.Scale.CheckSettings.eStartWeightRefMode.LevelPreStartTrigger:
									{
										if (checksettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPreTrigger ||
											checksettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPostTrigger)
										{
											// The crossings found by the check-mode switch are
											// reused; they are searched here only if that switch
											// did not search, e.g. when ThresholdLevel is not
											// above 0.
											if (xings == null)
											{
												xings = weigh.ScaleDataItem.FindThresholdCrossingTimes(f == 0 ? 0 : f + 1, checksettings.ThresholdLevel, uchkOverlap.Checked ? true : false);
											}
											if (xings.Item1)
											{
												//Measuring region
												int start = xings.Item3 - checksettings.StartWeightRefSettingCounter;
												int stop = start - checksettings.StartWeightRefMeasuringCounter;
												double StartTime = stop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												double StopTime = start / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												// Here stop is the lower index, so it is passed
												// first to keep the cursor in ascending order.
												_ZeroTimeSelection = new SelectionCursor(StartTime, StopTime, stop, start);
												//Setting times region
												int setstart = start;
												int setstop = xings.Item3;
												double SetStartTime = setstart / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												double SetStopTime = setstop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												_SettingZeroTimeSelection = new SelectionCursor(SetStartTime, SetStopTime, setstart, setstop);
											}
										}
										else if (checksettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsHigh ||
											checksettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsLow)
										{
											if (weigh.ScaleDataItem.PhCell1Edge != null && weigh.ScaleDataItem.PhCell1Edge.Count > 0)
											{
												int xingp1 = weigh.ScaleDataItem.PhCell1Edge[0];
												if (uchkOverlap.Checked)
												{
													//Overlap first estimation of ph1&ph2 edge positions
													xingp1 = (int)(weigh.ScaleDataItem.RetriggeredPhCell1Time * weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												}
												//Measuring region
												int start = xingp1 - checksettings.StartWeightRefSettingCounter;
												int stop = start - checksettings.StartWeightRefMeasuringCounter;
												double StartTime = stop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												double StopTime = start / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												_ZeroTimeSelection = new SelectionCursor(StartTime, StopTime, stop, start);
												//Setting times region
												int setstart = start;
												int setstop = xingp1;
												double SetStartTime = setstart / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												double SetStopTime = setstop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												_SettingZeroTimeSelection = new SelectionCursor(SetStartTime, SetStopTime, setstart, setstop);
											}
										}
										break;
									}
								case TallaLin.Scale.CheckSettings.eStartWeightRefMode.LevelPostEndTrigger:
									{
										if (checksettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPreTrigger ||
											checksettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPostTrigger)
										{
											if (xings == null)
											{
												xings = weigh.ScaleDataItem.FindThresholdCrossingTimes(f == 0 ? 0 : f + 1, checksettings.ThresholdLevel, uchkOverlap.Checked ? true : false);
											}
											if (xings.Item4)
											{
												//Measuring region
												int start = xings.Item6 + checksettings.StartWeightRefSettingCounter;
												int stop = start + checksettings.StartWeightRefMeasuringCounter;
												double StartTime = start / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												double StopTime = stop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												_ZeroTimeSelection = new SelectionCursor(StartTime, StopTime, start, stop);
												//Setting times region
												int setstart = xings.Item6;
												int setstop = start;
												double SetStartTime = setstart / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												double SetStopTime = setstop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												_SettingZeroTimeSelection = new SelectionCursor(SetStartTime, SetStopTime, setstart, setstop);
											}
										}
										else if (checksettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsHigh ||
											checksettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsLow)
										{
											if (weigh.ScaleDataItem.PhCell2Edge != null && weigh.ScaleDataItem.PhCell2Edge.Count > 0)
											{
												int xingp2 = weigh.ScaleDataItem.PhCell2Edge[0];
												if (uchkOverlap.Checked)
												{
													//Overlap first estimation of ph1&ph2 edge positions
													xingp2 = (int)(weigh.ScaleDataItem.RetriggeredPhCell2Time * weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												}
												//Measuring region
												int start = xingp2 + checksettings.StartWeightRefSettingCounter;
												int stop = start + checksettings.StartWeightRefMeasuringCounter;
												double StartTime = start / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												double StopTime = stop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												_ZeroTimeSelection = new SelectionCursor(StartTime, StopTime, start, stop);
												//Setting times region
												int setstart = xingp2;
												int setstop = start;
												double SetStartTime = setstart / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												double SetStopTime = setstop / (weigh.ScaleDataItem.ScaleObj.Rate + 0.5);
												_SettingZeroTimeSelection = new SelectionCursor(SetStartTime, SetStopTime, setstart, setstop);
											}
										}
										break;
									}
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Returns both axes to full scale; passing Int32.MaxValue to ZoomReset undoes every stored
        /// zoom step, not just the last.
        /// </summary>
        private void Zoom1x()
        {
            _GraphicZoom1x = true;
            crtGraphic.ChartAreas[0].AxisX.ScaleView.ZoomReset(Int32.MaxValue);
            crtGraphic.ChartAreas[0].AxisY.ScaleView.ZoomReset(Int32.MaxValue);
            HideCursor();
        }

        private void picZoom_Click(object sender, EventArgs e)
        {
            Zoom1x();
        }

        /// <summary>
        /// Starts panning a zoomed chart with the left button. This happens only when nothing is
        /// running, selection mode is off, a weigh is selected or overlap is on, and the press
        /// falls inside the visible axis range.
        /// </summary>
        private void crtGraphic_MouseDown(object sender, MouseEventArgs e)
        {
            if (_Waiting || _SelectionEnabled)
                return;
            if (_SelectedWeigh != null || uchkOverlap.Checked)
            {
                if (!_GraphicZoom1x)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        //Wait out of region
                        double x1 = crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMinimum;
                        double x2 = crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMaximum;
                        double y1 = crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMinimum;
                        double y2 = crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMaximum;
                        double x = crtGraphic.ChartAreas[0].AxisX.PixelPositionToValue(e.X);
                        double y = crtGraphic.ChartAreas[0].AxisY.PixelPositionToValue(e.Y);
                        if (x < x1 || x > x2 || y < y1 || y > y2)
                            return;
                        // The pixel point of the press is kept as the reference for measuring the
                        // drag.
                        _GraphicMovePoint = new Point(e.X, e.Y);
                        crtGraphic.Cursor = Cursors.Hand;
                        _GraphicMoving = true;
                        _StartMoveGraphic = true;                        
                    }
                }                
            }

        }

        /// <summary>
        /// The left button ends a pan. The right button opens the selection menu in time view, and
        /// only when overlap is off, a weigh is selected and a time selection exists.
        /// </summary>
        private void crtGraphic_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)  //Click mouse left
            {
                if (_GraphicMoving)
                {
                    _GraphicMoving = false;
                    crtGraphic.Cursor = Cursors.Default;
                }
            }
            else if (e.Button == MouseButtons.Right)  //Click mouse right
            {
                if (!uchkSpectrum.Checked)
                {
                    ContextMenuStrip cms = new ContextMenuStrip();
                    if (!uchkOverlap.Checked)
                    {
                        if (_SelectedWeigh != null)
                        {
                            if (_TimeSelection != null)
                            {
                                // Menu texts are looked up by key in _Dictionary, with the given
                                // English text as the second argument.
                                ToolStripMenuItem itmAddSelection = new ToolStripMenuItem(_Dictionary.Text("ADD_SELECTION", "Add new weigh with selected data"));
                                ToolStripMenuItem itmCutSelection = new ToolStripMenuItem(_Dictionary.Text("CUT_SELECTION", "Cut selected data"));
                                ToolStripMenuItem itmSplitData = new ToolStripMenuItem(_Dictionary.Text("DIVIDE_SELECTION", "Split data"));
                                itmAddSelection.Click += new EventHandler(ItmAddSelection_Click);
                                itmCutSelection.Click += new EventHandler(ItmCutSelection_Click);
                                itmSplitData.Click += new EventHandler(ItmSplitData_Click);
                                cms.Items.Add(itmAddSelection);
                                cms.Items.Add(itmCutSelection);
                                cms.Items.Add(itmSplitData);
                            }
                        }
                    }
                    // An empty menu is never shown; it is placed 10 pixels right and below the
                    // click.
                    if (cms.Items.Count > 0)
                    {
                        cms.Show(crtGraphic.PointToScreen(new Point(e.X + 10, e.Y + 10)));
                    }
                }
                
            }
        }

        /// <summary>
        /// Raises ShowSplitThresholds with the selected weigh's scale object and the dictionary;
        /// with no subscriber nothing happens.
        /// </summary>
        private void OnShowSplitThresholds()
        {
            if (ShowSplitThresholds != null)
            {
                ShowSplitThresholds(this, _SelectedWeigh.ScaleDataItem.ScaleObj, _Dictionary);
            }
        }

        /// <summary>
        /// Starts the split on _SplitWorker with its arguments packed in this order; a call made
        /// while the worker is busy is dropped, not queued.
        /// </summary>
        public void SplitData(double start_th, double stop_th, int start_item, int num_items)
        {
            if (!_SplitWorker.IsBusy)
            {
                _SplitWorker.RunWorkerAsync(new object[] { start_th, stop_th, start_item, num_items });
            }
        }

        private void ItmSplitData_Click(object sender, EventArgs e)
        {
            OnShowSplitThresholds();
        }

        /// <summary>
        /// Removes the selected samples from the current weigh, indices start up to but not
        /// including stop, and reloads the rest. Column 1 of AdcData is taken as the sample value.
        /// </summary>
        private void ItmCutSelection_Click(object sender, EventArgs e)
        {
            int start = _TimeSelection.Cursor1Index;
            int stop = _TimeSelection.Cursor2Index;

            List<int> px = new List<int>();
            for (int i = 0; i < start; i++)
            {
                px.Add((int)_SelectedWeigh.ScaleDataItem.AdcData[i, 1]);
            }
            for (int i = stop; i < _SelectedWeigh.ScaleDataItem.AdcData.GetLength(0); i++)
            {
                px.Add((int)_SelectedWeigh.ScaleDataItem.AdcData[i, 1]);
            }
            List<int> pc1 = new List<int>();
            List<int> pc2 = new List<int>();
            // Photocell edges before start are kept. Edges after stop are shifted back by the
            // removed length, e.g. start 100, stop 300 moves an edge at 450 to 250. Edges from
            // start through stop are dropped.
            if (_SelectedWeigh.ScaleDataItem.PhCell1Edge != null && _SelectedWeigh.ScaleDataItem.PhCell1Edge.Count>0)
            {
                for(int i = 0; i < _SelectedWeigh.ScaleDataItem.PhCell1Edge.Count; i++)
                {
                    if(_SelectedWeigh.ScaleDataItem.PhCell1Edge[i] < start)
                    {
                        pc1.Add(_SelectedWeigh.ScaleDataItem.PhCell1Edge[i]);
                    }
                    else if (_SelectedWeigh.ScaleDataItem.PhCell1Edge[i] > stop)
                    {
                        pc1.Add(_SelectedWeigh.ScaleDataItem.PhCell1Edge[i] - (stop - start));
                    }
                }
            }
            if (_SelectedWeigh.ScaleDataItem.PhCell2Edge != null && _SelectedWeigh.ScaleDataItem.PhCell2Edge.Count > 0)
            {
                for (int i = 0; i < _SelectedWeigh.ScaleDataItem.PhCell2Edge.Count; i++)
                {
                    if (_SelectedWeigh.ScaleDataItem.PhCell2Edge[i] < start)
                    {
                        pc2.Add(_SelectedWeigh.ScaleDataItem.PhCell2Edge[i]);
                    }
                    else if (_SelectedWeigh.ScaleDataItem.PhCell2Edge[i] > stop)
                    {
                        pc2.Add(_SelectedWeigh.ScaleDataItem.PhCell2Edge[i] - (stop - start));
                    }
                }
            }
            // The weigh is reloaded in place and marked Modified, and the filters are applied
            // again so the derived traces match the shortened data.
            _SelectedWeigh.ScaleDataItem.LoadData(_SelectedWeigh.ScaleDataItem.ScaleObj, px, _SelectedWeigh.ScaleDataItem.CaptureSettings, pc1, pc2, false);
            _SelectedWeigh.State = UWeigh.eState.Modified;
            ApplyFilters();
        }

        /// <summary>
        /// Copies the selected samples into a new weigh, indices start through stop inclusive and
        /// clipped to the data length. The current weigh is unchanged.
        /// </summary>
        private void ItmAddSelection_Click(object sender, EventArgs e)
        {
            
            int start = _TimeSelection.Cursor1Index;
            int stop = _TimeSelection.Cursor2Index;

            List<int> px = new List<int>();
            for (int i = start; i <= stop && i < _SelectedWeigh.ScaleDataItem.AdcData.GetLength(0); i++)
            {
                px.Add((int)_SelectedWeigh.ScaleDataItem.AdcData[i, 1]);
            }
            List<int> pc1 = new List<int>();
            List<int> pc2 = new List<int>();
            // Only edges inside start..stop are copied, rebased so start becomes index 0, e.g. an
            // edge at 350 with start 300 becomes 50.
            if (_SelectedWeigh.ScaleDataItem.PhCell1Edge != null && _SelectedWeigh.ScaleDataItem.PhCell1Edge.Count > 0)
            {
                for (int i = 0; i < _SelectedWeigh.ScaleDataItem.PhCell1Edge.Count; i++)
                {
                    if (_SelectedWeigh.ScaleDataItem.PhCell1Edge[i] >= start && _SelectedWeigh.ScaleDataItem.PhCell1Edge[i] <= stop)
                    {
                        pc1.Add(_SelectedWeigh.ScaleDataItem.PhCell1Edge[i] - start);
                    }
                }
            }
            if (_SelectedWeigh.ScaleDataItem.PhCell2Edge != null && _SelectedWeigh.ScaleDataItem.PhCell2Edge.Count > 0)
            {
                for (int i = 0; i < _SelectedWeigh.ScaleDataItem.PhCell2Edge.Count; i++)
                {
                    if (_SelectedWeigh.ScaleDataItem.PhCell2Edge[i] >= start && _SelectedWeigh.ScaleDataItem.PhCell2Edge[i] <= stop)
                    {
                        pc2.Add(_SelectedWeigh.ScaleDataItem.PhCell2Edge[i] - start);
                    }
                }
            }
            CreateData(_SelectedWeigh.ScaleDataItem.ScaleObj, px, _SelectedWeigh.ScaleDataItem.CaptureSettings, pc1, pc2, true, "");            
        }

        /// <summary>
        /// Switches selection mode to match the checkbox, ignored while waiting, while
        /// _EnSelGuiDisabled is set, or when there is neither a selected weigh nor overlap.
        /// </summary>
        private void uchkSelection_Selected(object sender)
        {
            if (_Waiting || _EnSelGuiDisabled)
                return;
            if (_SelectedWeigh != null || uchkOverlap.Checked)
            {
                if (uchkSelection.Checked)
                {
                    EnableSelection(true);
                }
                else
                {
                    EnableSelection(false);
                }
            }
                        
        }

        /// <summary>
        /// Clears only the selection of the view shown, spectrum or time. It always drops
        /// _CheckSettings and empties _HorizontalLine. The setting and zero-reference cursors are
        /// not touched here.
        /// </summary>
        private void ClearSelection()
        {
            if (uchkSpectrum.Checked)
            {
                _SpectrumSelection = null;
            }
            else
            {
                _TimeSelection = null;
            }
            _CheckSettings = null;
            if(_HorizontalLine!=null)
            {
                _HorizontalLine.Clear();
            }
        }

        private void btnClearSelection_Click(object sender, EventArgs e)
        {
            if (_Waiting)
                return;
            ClearSelection();
            // Redraws after clearing, with false passed to RefreshShow.
            RefreshShow(false);
        }

        /// <summary>
        /// Acts only in time view; turning overlap on redraws all weighs when WeighsOverlapAllowed
        /// passes, and otherwise unchecks the box again.
        /// </summary>
        private void uchkOverlap_Selected(object sender)
        {
             if (_Waiting)
                return;
            if (!uchkSpectrum.Checked)
            {
                if (uchkOverlap.Checked)
                {
                    //X-Speed 3.8.8.1: Check weigh compatibility for overlap
                    if (WeighsOverlapAllowed(true))
                    {
                        RefreshShow(true);
                    }
                    else
                    {
                        uchkOverlap.Checked = false;
                    }
                }
                else
                {
                    // Leaving overlap re-enables spectrum view, resets zoom, sets every weigh
                    // label back to black and selects the first panel control, only if it is a
                    // UWeigh.
                    uchkSpectrum.Enabled = true;
                    if (pnlWeighs.Controls.Count > 0)
                    {
                        Zoom1x();
                        for (int i = 0; i < pnlWeighs.Controls.Count; i++)
                        {
                            if (pnlWeighs.Controls[i].GetType() == typeof(UWeigh))
                            {
                                UWeigh uw = (UWeigh)pnlWeighs.Controls[i];
                                uw.SetLabelColor(false, Color.Black);
                                if (i == 0)
                                {
                                    SelectDataItem(uw, true);
                                }
                            }
                        }
                    }
                }
            }            
        }

		/// <summary>
		/// Aligns the selected weighs, or every weigh when force_selection is set, on one threshold
		/// crossing of the last filter in the chain; nothing happens while no filter is visible.
		/// </summary>
		private void Retrigger(double threshold, bool force_selection = false)
        {
            int f = LastFilterInChain();
            if (f >= 0)
            {
                bool Valid1 = true;
                bool Valid2 = true;
                double th1 = double.MaxValue;
                double th2 = double.MaxValue;
                List<double> crossing_time1 = new List<double>();
                List<double> crossing_time2 = new List<double>();
                // Collects each weigh's first and second crossing times in panel order; th1 and
                // th2 end as the earliest of each.
                for (int i = 0; i < pnlWeighs.Controls.Count; i++)
                {
                    Control control = pnlWeighs.Controls[i];
                    if (control.GetType() == typeof(UWeigh) && (((UWeigh)control).IsSelected || force_selection))
                    {
                        UWeigh weigh = (UWeigh)control;
                        Tuple<bool, double, int, bool, double, int> xing = weigh.ScaleDataItem.FindThresholdCrossingTimes(f == 0 ? 0 : f + 1, threshold, false);

                        if (xing.Item1)
                        {
                            if(Valid1)
                            {
                                if(xing.Item2<th1)
                                {
                                    th1 = xing.Item2;
                                }
                                crossing_time1.Add(xing.Item2);
                            }
                        }
                        else
                        {
                            // Once any weigh lacks a crossing, that side is marked invalid and
                            // later times are no longer collected, so a valid side always has one
                            // time per weigh.
                            Valid1 = false;
                        }

                        if(xing.Item4)
                        {
                            if(Valid2)
                            {
                                if(xing.Item5<th2)
                                {
                                    th2 = xing.Item5;
                                }
                                crossing_time2.Add(xing.Item5);
                            }
                        }
                        else
                        {
                            Valid2 = false;
                        }

                    }
                }

                // Reads _CheckSettings, so it is expected to be set before this runs.
                TallaLin.Scale.CheckSettings.eCheckMode mode = _CheckSettings.CheckMode;
                bool type1thres=false;
                bool preflag = false;
                // The first crossing is used for LevelPreTrigger, or for the LevelPreStartTrigger
                // zero reference when zero selection is checked. The second crossing is used for
                // the two matching post modes. Any other combination does nothing.
                if ((mode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPreTrigger && !uchkZeroSelection.Checked) ||
                    (uchkZeroSelection.Checked && _CheckSettings.StartWeightRefMode == TallaLin.Scale.CheckSettings.eStartWeightRefMode.LevelPreStartTrigger))
                {
                    type1thres = true;
                    preflag = true;
                }
                else if ((mode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPostTrigger && !uchkZeroSelection.Checked) ||
                    (uchkZeroSelection.Checked && _CheckSettings.StartWeightRefMode == TallaLin.Scale.CheckSettings.eStartWeightRefMode.LevelPostEndTrigger))
                {
                    type1thres = true;
                    preflag = false;
                }

                if (type1thres)
                {
                    if (preflag && Valid1)
                    {
                        int k1 = 0;
                        for (int i = 0; i < pnlWeighs.Controls.Count; i++)
                        {
                            Control control = pnlWeighs.Controls[i];
                            if (control.GetType() == typeof(UWeigh) && (((UWeigh)control).IsSelected || force_selection))
                            {
                                UWeigh weigh = (UWeigh)control;
                                // Each weigh gets the earliest crossing minus its own, e.g.
                                // crossings 0.12 and 0.10 give -0.02 and 0; k1 follows the same
                                // panel order used when collecting.
                                weigh.ScaleDataItem.RetriggerData(f == 0 ? 0 : f + 1, th1 - crossing_time1[k1]);
                                k1++;
                            }
                        }
                    }
                    else if (!preflag && Valid2)
                    {
                        int k2 = 0;
                        for (int i = 0; i < pnlWeighs.Controls.Count; i++)
                        {
                            Control control = pnlWeighs.Controls[i];
                            if (control.GetType() == typeof(UWeigh) && (((UWeigh)control).IsSelected || force_selection))
                            {
                                UWeigh weigh = (UWeigh)control;
                                // Same as the first-crossing case, but using the earliest second
                                // crossing th2 and the times in crossing_time2.
                                weigh.ScaleDataItem.RetriggerData(f == 0 ? 0 : f + 1, th2 - crossing_time2[k2]);
                                k2++;
                            }
                        }
                    }
                }
                
            }
            
        }
    }
}
