/*
 * Draws a captured weighing record on the chart control and fills the selection labels with
 * statistics for the whole record. ShowDataOtherThread moves the call onto the UI thread before
 * calling ShowData. ShowData clears the chart through InitGraphic, then builds series for raw
 * weight or spectrum, the threshold, horizontal lines, photocell edge markers and the chosen
 * filter stages. It then sets axis formats, enables zoom, calls DrawInterval and stores the
 * visible axis range in the _GraphicMin/Max fields, along with _TimeInterval and _WeightInterval.
 * ShowWholeSetData reads statistics already computed on the selected weigh's ScaleDataItem,
 * picking raw data or a filter stage by the index from LastFilterInChain.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TallaLin;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

namespace XSpeedTool {
	public partial class UAnalysis : UTool {
		// Grafica: se termina acquisizione grezze, vengono visulizzate a monitor

		// Delegate per all'esecuzione in altro thread
		void ShowDataOtherThread(ScaleData sdata) {
			// InvokeRequired is true when called from a thread other than the chart's owner;
			// Invoke is synchronous, so the calling thread waits until drawing ends.
			if (InvokeRequired) {
				Invoke((MethodInvoker)delegate {
					ShowData(sdata);
				});
			}
			else {
				ShowData(sdata);
			}
		}


		void ShowData(TallaLin.ScaleData sdata) {
			// Runs before the null check, so the cursor is hidden even when the chart is only
			// cleared.
			HideCursor();

			if (sdata != null) {
				// Counts only raw and filter series; the threshold, horizontal lines and edge
				// markers do not count, so without raw data or filter series nothing is drawn.
				int numSeries = 0;

				// Peso
				if (uchkRawData.Checked) {
					numSeries++;
				}

				// Eventuali filtri
				if (sdata.FilterChain != null && sdata.FilterChain.Count > 0) {
					if (uchkLastFilterOnly.Checked) {
						numSeries++;
					}
					else {
						// Stage 0 of the chain is never drawn as a filter series (the drawing loop
						// starts at i > 0), so a chain of 3 stages gives 2 series.
						numSeries += sdata.FilterChain.Count - 1;
					}
				}

				// Non ci sono dati da visualizzeare: grafico vuoto
				if (numSeries == 0) {
					InitGraphic();
					return;
				}

				// Seconds per sample, e.g. Rate 1000 gives 0.001 s; every X value in the time view
				// is built by adding this step.
				double sampleTime = 1.0 / sdata.ScaleObj.Rate;		// Durata tra un campione e il successivo

				// Runs only once data is known to be drawable, so the chart is cleared and then
				// refilled.
				InitGraphic();	// Cancella grafico

				crtGraphic.ChartAreas[0].AxisX.StripLines.Clear();

				// In RAW e Filter: allocare una serie per raw e una per filter
				Series seriesRaw = null;
				// Only one of seriesRaw and seriesSpectrum is created, depending on uchkSpectrum;
				// the other stays null and the later loops test the same checkboxes before using
				// it.
				Series seriesSpectrum = null;
				Series seriesThreshold = null;
				List<Series> seriesHLine = null;

				// Settaggi soglia
				double threshold = 0;
				double settingTime = 0;
				double measuringTime = 0;
				List<int> photocell1EdgeIndex = null;
				List<int> photocell2EdgeIndex = null;

				// Raw data
				if (uchkRawData.Checked) {
					// Spettro
					if (uchkSpectrum.Checked) {
						seriesSpectrum = crtGraphic.Series.Add("Spectrum");
						seriesSpectrum.LegendText = "Spectrum";
						seriesSpectrum.ChartType = SeriesChartType.Line;
						seriesSpectrum.Color = Color.Gray;
					}
					// Trend signal
					else {
						seriesRaw = crtGraphic.Series.Add("Weight");
						seriesRaw.LegendText = "Weight";
						seriesRaw.ChartType = SeriesChartType.Line;
						seriesRaw.Color = Color.Gray;
					}
				}

				// Soglie, se attive
				if (_CheckSettings != null && _CheckSettings.CheckMode != TallaLin.Scale.CheckSettings.eCheckMode.None) {
					// The threshold is taken only in the two level modes; edges are taken only
					// when both the check mode and the capture type are two-photocell variants.
					if (_CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPreTrigger || _CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPostTrigger) {
						threshold = _CheckSettings.ThresholdLevel;
					}
					// Cambiamenti nel segnale conseguenti al dispositivo di prova
					else if (_CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsHigh || _CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsLow) {
						if (sdata.CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Triggers_2Photocells_High || sdata.CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Triggers_2Photocells_Low) {
							settingTime = _CheckSettings.SettingTime;
							measuringTime = _CheckSettings.MeasuringTime;

							// Spigoli
							if (sdata.PhCell1Edge != null && sdata.PhCell1Edge.Count > 0) {
								photocell1EdgeIndex = sdata.PhCell1Edge;
							}
							if (sdata.PhCell2Edge != null && sdata.PhCell2Edge.Count > 0) {
								photocell2EdgeIndex = sdata.PhCell2Edge;
							}
						}
					}
				}

				// A zero or negative level adds no threshold line.
				if (threshold > 0) {
					seriesThreshold = crtGraphic.Series.Add("Threshold");
					seriesThreshold.ChartType = SeriesChartType.Line;
					seriesThreshold.Color = Color.Orange;
					seriesThreshold.BorderWidth = 2;
				}

				// Linee orizzontali
				if (_HorizontalLine?.Count > 0) {
					// One series per horizontal level, named HLine_1, HLine_2 and so on; their
					// points are filled inside the sample loop so each line spans the whole time
					// axis.
					seriesHLine = new List<Series>();

					for (int i = 0; i < _HorizontalLine.Count; i++) {
						Series s = crtGraphic.Series.Add("HLine_" + (i + 1).ToString());
						s.ChartType = SeriesChartType.Line;
						s.Color = Color.DarkGray;
						s.BorderWidth = 2;
						seriesHLine.Add(s);
					}
				}

				// Timebase: 10 intervalli sulla durata totale
				double seconds = sdata.ScaleObj.NumSamples * sampleTime;
				// Example: 2000 samples at 1000 Hz give 2 s, so the interval is 0.2 s; Math.Round
				// to one decimal turns very short records (e.g. 0.04) into 0.0.
				double timeInterval = seconds / 10;
				timeInterval = Math.Round(timeInterval, 1);
				_TimeInterval = timeInterval;

				// Start at the opposite extremes so the first sample sets both; they track column
				// 1 of WeightData even when raw data is not shown, and size the edge markers and
				// _WeightInterval.
				double minValue = Double.MaxValue;
				double maxValue = Double.MinValue;

				// Disegna grafico RAW WEIGHT
				double time = 0;
				List<double> edgeTime1 = new List<double>();
				List<double> edgeTime2 = new List<double>();

				// Paired with ResumeLayout after the axes are set, so the many AddXY calls do not
				// relayout the control each time.
				crtGraphic.SuspendLayout();

				if (uchkSpectrum.Checked == false) {
					for (int i = 0; i < sdata.ScaleObj.NumSamples; i++) {
						// Column 1 holds the weight; X comes from the running time, not from the
						// array.
						double y = sdata.WeightData[i, 1];

						if (uchkRawData.Checked) {
							seriesRaw.Points.AddXY(time, y);
						}

						// Soglia
						if (threshold > 0) {
							seriesThreshold.Points.AddXY(time, threshold);
						}

						// Linee orizzontali
						if (_HorizontalLine?.Count > 0) {
							for (int j = 0; j < _HorizontalLine.Count; j++) {
								seriesHLine[j].Points.AddXY(time, _HorizontalLine[j]);
							}
						}

						// Minimo
						if (y < minValue) {
							minValue = y;
						}

						// Massimo
						if (y > maxValue) {
							maxValue = y;
						}

						// Salva tempi in cui intersecano gli spigoli dei due fotocellule
						if (photocell1EdgeIndex != null) {
							// Scans the edge list for each sample and records that sample's time
							// at most once (break), so cost grows with samples times edges.
							for (int j = 0; j < photocell1EdgeIndex.Count; j++) {
								if (photocell1EdgeIndex[j] == i) {
									edgeTime1.Add(time);
									break;
								}
							}
						}

						if (photocell2EdgeIndex != null) {
							for (int j = 0; j < photocell2EdgeIndex.Count; j++) {
								if (photocell2EdgeIndex[j] == i) {
									edgeTime2.Add(time);
									break;
								}
							}
						}

						time += sampleTime;
					}

					// Aggiunge le due serie in cui si va a capo
					//	(per non avere collegamento linea tra i due impulsi)
					if (edgeTime1.Count > 0) {
						for (int j = 0; j < edgeTime1.Count; j++) {
							Series seriesPhotocell1 = crtGraphic.Series.Add("Pthotocell1" + (j + 1).ToString());
							seriesPhotocell1.ChartType = SeriesChartType.Line;
							seriesPhotocell1.Color = Color.Orange;
							seriesPhotocell1.BorderWidth = 2;

							// Each marker is a vertical two-point line from the minimum to the
							// maximum raw weight, not the filtered values.
							seriesPhotocell1.Points.AddXY(edgeTime1[j], minValue);
							seriesPhotocell1.Points.AddXY(edgeTime1[j], maxValue);
						}
					}

					if (edgeTime2.Count > 0) {
						for (int j = 0; j < edgeTime2.Count; j++) {
							Series seriesPhotocell2 = crtGraphic.Series.Add("Pthotocell2" + (j + 1).ToString());
							seriesPhotocell2.ChartType = SeriesChartType.Line;
							seriesPhotocell2.Color = Color.Brown;
							seriesPhotocell2.BorderWidth = 2;

							seriesPhotocell2.Points.AddXY(edgeTime2[j], minValue);
							seriesPhotocell2.Points.AddXY(edgeTime2[j], maxValue);
						}
					}
				}

				// Disegna grafico RAW SPECTRUM
				if (uchkRawData.Checked && uchkSpectrum.Checked) {
					// Column 0 of SpectrumData is the frequency and column 1 the magnitude.
					for (int i = 0; i < sdata.SpectrumData.GetLength(0); i++) {
						double x = sdata.SpectrumData[i, 0];
						double y = sdata.SpectrumData[i, 1];
						seriesSpectrum.Points.AddXY(x, y);
					}
				}

				if (uchkSpectrum.Checked == false) {
					// One tenth of the raw weight span, e.g. min 10 and max 30 give 2.
					double weightInterval = (maxValue - minValue) / 10;
					_WeightInterval = weightInterval;
				}

				// Disegna grafici FILTER WEIGHT e FILTER SPECTRUM
				if (sdata.FilterChain != null && sdata.FilterChain.Count > 0) {
					for (int i = 0; i < sdata.FilterChain.Count; i++) {
						if (i > 0) {
							// With uchkLastFilterOnly checked only the final stage is drawn;
							// otherwise every stage after 0. Stage i is named F(i+1), so stage 1
							// appears as F2.
							if (!uchkLastFilterOnly.Checked || i == sdata.FilterChain.Count - 1) {
								Series seriesFilter = null;
								Series seriesFilterSpectrum = null;
								if (uchkSpectrum.Checked == false) {
									seriesFilter = crtGraphic.Series.Add("F" + (i + 1).ToString());
									// The colour is picked by the filter's Index minus 1, so Index
									// must be at least 1 and within BACK_COLOR.
									seriesFilter.Color = BACK_COLOR[sdata.FilterChain[i].Index - 1];
									seriesFilter.LegendText = "F" + (i + 1).ToString();
									seriesFilter.ChartType = SeriesChartType.Line;
								}
								else {
									seriesFilterSpectrum = crtGraphic.Series.Add("F" + (i + 1).ToString());
									seriesFilterSpectrum.Color = BACK_COLOR[sdata.FilterChain[i].Index - 1];
									seriesFilterSpectrum.LegendText = "F" + (i + 1).ToString();
									seriesFilterSpectrum.ChartType = SeriesChartType.Line;
								}

								if (uchkSpectrum.Checked == false) {
									// Segnale filtrato in trend
									int decimals = sdata.ScaleObj.Decimals;		// Numero decimali da visualizzare: un +1 lo toglie!
									int division = sdata.ScaleObj.RangeValues[0].Division;

									// Reset because the raw loop above left time at the end of the
									// record.
									time = 0;
									for (int j = 0; j < sdata.ScaleObj.NumSamples; j++) {
										double y = sdata.FilteredValue(i, j);

										// Divisioni
										y *= Math.Pow(10, decimals + 1);
										int yInt = (int)(y + (y >= 0 ? 0.5 : -0.5));
										// Adding half a division before the truncating integer
										// division rounds to the nearest multiple; the sign test
										// keeps negative values symmetric, since C# integer
										// division truncates toward zero.
										yInt += yInt >= 0 ? division / 2 : -division / 2;
										yInt = (yInt / division) * division;

										y = yInt / Math.Pow(10, decimals + 1);

										seriesFilter.Points.AddXY(time, y);

										time += sampleTime;
									}
								}
								else {
									// Filtered spectra reuse the raw spectrum's frequency column
									// as X.
									for (int j = 0; j < sdata.SpectrumData.GetLength(0); j++) {
										double x = sdata.SpectrumData[j, 0];
										double y = sdata.FilteredSpectrumValue(i, j);
										seriesFilterSpectrum.Points.AddXY(x, y);
									}
								}
							}
						}
					}
				}

				// Set formats
				if (uchkSpectrum.Checked == false) {
					// Above 1000 Hz the sample step is under 1 ms, so labels get four decimals
					// instead of three.
					crtGraphic.ChartAreas[0].AxisX.LabelStyle.Format = sdata.ScaleObj.Rate > 1000 ? "0.0000" : "0.000";
					crtGraphic.ChartAreas[0].AxisX.Title = "t [s]";
					crtGraphic.ChartAreas[0].AxisX.IntervalAutoMode = IntervalAutoMode.VariableCount;
					crtGraphic.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.LightGray;
					crtGraphic.ChartAreas[0].AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
					crtGraphic.ChartAreas[0].AxisX.ScaleView.SmallScrollSize = 0.05;

					// The cursor step is one tenth of whatever AxisX.Interval holds at this point.
					crtGraphic.ChartAreas[0].CursorX.Interval = (crtGraphic.ChartAreas[0].AxisX.Interval / 10.0);
					crtGraphic.ChartAreas[0].CursorX.LineDashStyle = ChartDashStyle.Dash;
					crtGraphic.ChartAreas[0].CursorX.LineColor = Color.Gold;
					crtGraphic.ChartAreas[0].CursorX.LineWidth = 1;

					crtGraphic.ChartAreas[0].AxisY.LabelStyle.Format = sdata.ScaleObj.GetWeightFormat(true);
					crtGraphic.ChartAreas[0].AxisY.Title = string.Format("Weight [{0}]", sdata.ScaleObj.GetUnitString());
					crtGraphic.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.LightGray;
					crtGraphic.ChartAreas[0].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
					crtGraphic.ChartAreas[0].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;

					crtGraphic.ChartAreas[0].CursorY.Interval = (crtGraphic.ChartAreas[0].AxisY.Interval / 10.0);
					crtGraphic.ChartAreas[0].CursorY.LineDashStyle = ChartDashStyle.Dash;
					crtGraphic.ChartAreas[0].CursorY.LineColor = Color.Gold;
					crtGraphic.ChartAreas[0].CursorY.LineWidth = 1;
				}
				else {
					crtGraphic.ChartAreas[0].AxisX.LabelStyle.Format = "0.0";
					crtGraphic.ChartAreas[0].AxisX.Title = "f [Hz]";
					crtGraphic.ChartAreas[0].AxisX.IntervalAutoMode = IntervalAutoMode.VariableCount;

					crtGraphic.ChartAreas[0].CursorX.Interval = (crtGraphic.ChartAreas[0].AxisX.Interval / 10.0);
					crtGraphic.ChartAreas[0].CursorX.LineColor = Color.Gold;
					crtGraphic.ChartAreas[0].CursorX.LineWidth = 2;

					crtGraphic.ChartAreas[0].AxisY.LabelStyle.Format = "0.0";
					crtGraphic.ChartAreas[0].AxisY.Title = "Spectrum [db]";
					crtGraphic.ChartAreas[0].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;

					crtGraphic.ChartAreas[0].CursorY.Interval = (crtGraphic.ChartAreas[0].AxisY.Interval / 10.0);
					crtGraphic.ChartAreas[0].CursorY.LineColor = Color.Gold;
					crtGraphic.ChartAreas[0].CursorY.LineWidth = 2;
				}

				crtGraphic.ResumeLayout();

				// After every redraw zoom is enabled and selection disabled.
				EnableZoom(true);
				EnableSelection(false);
				
				// Disegna interval marks
				DrawInterval();
				// Pumps pending messages so the chart can lay out before the view bounds are read
				// below.
				Application.DoEvents();

				// Records the view range of the freshly drawn, unzoomed chart.
				_GraphicMinX = crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMinimum;
				_GraphicMaxX = crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMaximum;

				_GraphicMinY = crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMinimum;
				_GraphicMaxY = crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMaximum;
			}
			else {
				// Null data leaves an empty chart.
				InitGraphic();
			}
		}

		// Aggiorna lable grafico con minimo e massimo dell'intero grafico
		void ShowWholeSetData() {
			// -1 means nothing to show and sends control to the dash-only labels. && binds tighter
			// than ||: either overlap is off and a weigh is selected, or overlap is on and at
			// least one weigh is selected.
			int index = -1;
			if (!uchkOverlap.Checked && _SelectedWeigh != null || uchkOverlap.Checked && GetSelectedWeighs() > 0) {
				index = LastFilterInChain();  // Lo riordina
			}

			// Minimo, massimo e differenza
			if (index >= 0) {
				// Index 0 means raw data; a higher index selects that filter stage in the
				// per-stage arrays.
				if (uchkSpectrum.Checked) {
					double minHz = _SelectedWeigh.ScaleDataItem.MinSpectrumFreq;
					double maxHz = _SelectedWeigh.ScaleDataItem.MaxSpectrumFreq;
					double totHz = maxHz - minHz;

					// The "en" culture fixes a dot as decimal separator whatever the system
					// locale.
					string minString = minHz.ToString("0.0", new System.Globalization.CultureInfo("en")) + " Hz";
					string maxString = maxHz.ToString("0.0", new System.Globalization.CultureInfo("en")) + " Hz";
					string totString = totHz.ToString("0.0", new System.Globalization.CultureInfo("en")) + " Hz";

					lblSelection1X.Text = LABEL_F1 + " " + minString;
					lblSelection2X.Text = LABEL_F2 + " " + maxString;
					lblSelectionDeltaX.Text = LABEL_DELTA_FREQ + " " + totString;

					double minY = 0;
					double maxY = 0;

					if (index == 0) {
						minY = _SelectedWeigh.ScaleDataItem.MinRawSpectrumData;
						maxY = _SelectedWeigh.ScaleDataItem.MaxRawSpectrumData;
					}
					else {
						// Each entry of FilteredSpectrumDataMinMax holds a pair, element 0 the
						// minimum and element 1 the maximum.
						minY = _SelectedWeigh.ScaleDataItem.FilteredSpectrumDataMinMax[index][0];
						maxY = _SelectedWeigh.ScaleDataItem.FilteredSpectrumDataMinMax[index][1];
					}
					double deltaY = maxY - minY;

					string minStringY = minY.ToString("0.0", new System.Globalization.CultureInfo("en")) + " dB";
					string maxStringY = maxY.ToString("0.0", new System.Globalization.CultureInfo("en")) + " dB";
					string totStringY = deltaY.ToString("0.0", new System.Globalization.CultureInfo("en")) + " dB";

					lblSelectionMinY.Text = LABEL_MIN + " " + minStringY;
					lblSelectionMaxY.Text = LABEL_MAX + " " + maxStringY;
					lblSelectionDeltaY.Text = LABEL_DELTA_MAGNITUDE + " " + totStringY;

					// Average and standard deviation are not given for spectra, so they show a
					// dash.
					lblSelectionAvgValue.Text = LABEL_AVG + " -";
					lblSelectionStdDevValue.Text = LABEL_STDDEV + " -";
				}
				else {
					// Timings
					if (!uchkOverlap.Checked) {
						double minTime = _SelectedWeigh.ScaleDataItem.MinTime;
						double maxTime = _SelectedWeigh.ScaleDataItem.MaxTime;
						double totTime = maxTime - minTime;

						string minString = minTime.ToString("0.000", new System.Globalization.CultureInfo("en")) + " s";
						string maxString = maxTime.ToString("0.000", new System.Globalization.CultureInfo("en")) + " s";
						string totString = totTime.ToString("0.000", new System.Globalization.CultureInfo("en")) + " s";

						lblSelection1X.Text = LABEL_T1 + " " + minString;
						lblSelection2X.Text = LABEL_T2 + " " + maxString;
						lblSelectionDeltaX.Text = LABEL_DELTA_TIME + " " + totString;

						double minY = 0;
						double maxY = 0;
						double avgY = 0;
						double stdDevY = 0;

						if (index == 0) {
							minY = _SelectedWeigh.ScaleDataItem.MinRawWeight;
							maxY = _SelectedWeigh.ScaleDataItem.MaxRawWeight;
							avgY = _SelectedWeigh.ScaleDataItem.AvgRawWeight;
							stdDevY = _SelectedWeigh.ScaleDataItem.StdDevRawWeight;
						}
						else {
							minY = _SelectedWeigh.ScaleDataItem.FilteredDataMinMax[index][0];
							maxY = _SelectedWeigh.ScaleDataItem.FilteredDataMinMax[index][1];
							avgY = _SelectedWeigh.ScaleDataItem.FilteredAvgData[index];
							stdDevY = _SelectedWeigh.ScaleDataItem.FilteredStdDevData[index];
						}
						double deltaY = maxY - minY;

						int decimals = _SelectedWeigh.ScaleDataItem.ScaleObj.Decimals;
						// One digit more than the scale's decimals, e.g. 2 decimals give "0.000",
						// matching the decimals + 1 used when drawing filtered traces.
						string formatString = "0." + new string('0', decimals + 1);
						string unitString = _SelectedWeigh.ScaleDataItem.ScaleObj.GetUnitString();
						string minStringY = minY.ToString(formatString, new System.Globalization.CultureInfo("en")) + " " + unitString;
						string maxStringY = maxY.ToString(formatString, new System.Globalization.CultureInfo("en")) + " " + unitString;
						string totStringY = deltaY.ToString(formatString, new System.Globalization.CultureInfo("en")) + " " + unitString;

						lblSelectionMinY.Text = LABEL_MIN + " " + minStringY;
						lblSelectionMaxY.Text = LABEL_MAX + " " + maxStringY;
						lblSelectionDeltaY.Text = LABEL_DELTA_WEIGHT + " " + totStringY;

						string avgStringY = avgY.ToString(formatString, new System.Globalization.CultureInfo("en")) + " " + unitString;
						string stdDevStringY = stdDevY.ToString(formatString, new System.Globalization.CultureInfo("en")) + " " + unitString;
						lblSelectionAvgValue.Text = LABEL_AVG + " " + avgStringY;
						lblSelectionStdDevValue.Text = LABEL_STDDEV + " " + stdDevStringY;
					}
					// Overlapped
					else {
						// In overlap mode only the common time span is shown; the weight
						// statistics become dashes, and a null result leaves all labels as they
						// were.
						Tuple<double, double> minmax = GetMinMaxOverlappedTime();
						if (minmax != null) {
							double minTime = minmax.Item1;
							double maxTime = minmax.Item2;
							double totTime = maxTime - minTime;

							string minString = minTime.ToString("0.000", new System.Globalization.CultureInfo("en")) + " s";
							string maxString = maxTime.ToString("0.000", new System.Globalization.CultureInfo("en")) + " s";
							string totString = totTime.ToString("0.000", new System.Globalization.CultureInfo("en")) + " s";

							lblSelection1X.Text = LABEL_T1 + " " + minString;
							lblSelection2X.Text = LABEL_T2 + " " + maxString;
							lblSelectionDeltaX.Text = LABEL_DELTA_TIME + " " + totString;

							lblSelectionMinY.Text = LABEL_MIN + " -";
							lblSelectionMaxY.Text = LABEL_MAX + " -";
							lblSelectionDeltaY.Text = LABEL_DELTA_WEIGHT + " -";
							lblSelectionAvgValue.Text = LABEL_AVG + " -";
							lblSelectionStdDevValue.Text = LABEL_STDDEV + " -";
						}
					}
				}
			}
			else {
				// Only the value labels are reset, without prefixes; the average and standard
				// deviation labels keep their last text.
				lblSelection1X.Text = "-";
				lblSelection2X.Text = "-";
				lblSelectionDeltaX.Text = "-";
				lblSelectionMinY.Text = "-";
				lblSelectionMaxY.Text = "-";
				lblSelectionDeltaY.Text = "-";
			}
		}
	}
}
