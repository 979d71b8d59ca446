/*
 * Manages the list of recorded weighings and filter sets for the analysis view: it plots live
 * capture samples, turns captured ADC buffers into UWeigh entries in pnlWeighs, saves an entry
 * either as a text data file or as an XML filter file, and deletes, renumbers and selects entries
 * in single or overlap mode. Selecting a weigh entry updates the scale labels and redraws the
 * chart. Selecting a filter entry copies its saved chain into the live _FilterChain editors.
 * ApplyFilters builds a filter chain for the selected entry and hands it to _BgdWorker, while
 * ApplyFiltersToAllData filters every entry synchronously. Handlers return early while _Waiting is
 * set, and _LastId, _SelectedWeigh and the panels' control order are shared by all these steps.
 */
using AForge.Math;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Serialization;

namespace XSpeedTool
{
    public partial class UAnalysis : XSpeedTool.UTool
    {
        /// <summary>
        /// Appends a batch of raw ADC samples to the live capture chart, converting each count to
        /// weight with the scale's calibration and placing it on a time axis that advances by one
        /// sample period per point. For example, at a Rate of 1000 each point sits 0.001 s after
        /// the previous one. _CapturingTime is kept across calls, so consecutive batches form one
        /// continuous trace.
        /// </summary>
        public void AddCapturingdData(List<int> new_data)
        {
            // The size limit is checked once per call, before the batch is appended, so a large
            // batch can push the series past 100000 points until the next call clears it. Clearing
            // does not reset _CapturingTime, so the trace restarts at the current time rather than
            // at zero.
            if (_CapturingSeries.Points.Count > 100000)
            {
                _CapturingSeries.Points.Clear();
            }
            for (int i = 0; i < new_data.Count; i++)
            {
                _CapturingSeries.Points.AddXY(_CapturingTime, _CapturingData.ScaleObj.CalcWeightByAdc(new_data[i]));
                _CapturingTime += 1.0 / _CapturingData.ScaleObj.Rate;
            }
        }

        /// <summary>
        /// Wraps a finished capture of the form's own _ScaleObj into a new weigh entry with no
        /// photocell edges and always selects it. When LoadData rejects the samples, nothing is
        /// added and no message is shown. Unlike CreateData, this method does not marshal the call
        /// to the UI thread, so it must be called on that thread.
        /// </summary>
        public void AddCapturedData(List<int> new_data, TallaLin.Scale.CaptureSettings capture_settings)
        {
            TallaLin.ScaleData sdata = new TallaLin.ScaleData();
            if (sdata.LoadData(_ScaleObj, new_data, capture_settings, null, null, false))
            {
                UWeigh uitm;
                uitm = new UWeigh(UWeigh.eState.Recorded);
                // Ids are 1-based and count upward from the last renumbering; Uweigh_DeleteEvent
                // resets _LastId and reassigns ids so that they stay contiguous.
                _LastId += 1;
                uitm.DataType = DATA_TYPE_WEIGH;
                uitm.Id = _LastId.ToString();
                uitm.ScaleDataItem = sdata;
                // The default label comes from the number of controls already in the panel. With
                // two entries present, the new one is named "W3".
                uitm.Value = "W" + (pnlWeighs.Controls.Count + 1).ToString();
                // Entries are stacked vertically by position: y = 5 + n * (Height + 4) plus
                // AutoScrollPosition.Y, which is zero or negative when the panel is scrolled. For
                // example, with Height 30, two existing entries and a 20-pixel scroll, y = 5 + 68
                // - 20 = 53. The count is read before Add, so it excludes the new entry.
                uitm.Location = new Point(3, 5 + pnlWeighs.Controls.Count * (4 + uitm.Height) + pnlWeighs.AutoScrollPosition.Y);
                uitm.SelectEvent += Uweigh_SelectEvent;
                uitm.DeleteEvent += Uweigh_DeleteEvent;
                uitm.SaveEvent += Uitm_SaveEvent;
                WeighsFiltersActivate(eWeighsFiltersActive.Weighs);
                pnlWeighs.Controls.Add(uitm);
                pnlWeighs.ScrollControlIntoView(uitm);
                // With show_data false, SelectDataItem only updates the selection marks. The
                // labels and the filtering are then refreshed explicitly by the following calls.
                SelectDataItem(uitm, false);
                _SelectedWeigh = uitm;
                ShowScaleData(sdata.ScaleObj);
                ApplyFilters();
            }
        }

        /// <summary>
        /// Creates a weigh entry from a capture taken on the given scale, optionally with photocell
        /// edge indices and a caller-chosen name. The method returns true when LoadData accepts the
        /// samples and false otherwise, in which case no control is added. When called from a
        /// worker thread, it re-enters itself on the UI thread through Invoke, which waits for the
        /// delegate to finish, so the returned value is the one from the inner call.
        /// </summary>
        public bool CreateData(TallaLin.Scale scale, List<int> new_data, TallaLin.Scale.CaptureSettings capture_settings,
                               List<int> phcell_rising_edge, List<int> phcell_falling_edge, bool auto_select = true,
                               string name = "")
        {
            bool result;

            if (InvokeRequired)
            {
                // This assignment satisfies C#'s definite-assignment rule, because assignments
                // made inside the delegate do not count for the later return. Invoke overwrites
                // the value before it is read.
                result = true;
                Invoke(new MethodInvoker(delegate () {
                    result = CreateData(scale, new_data, capture_settings, phcell_rising_edge, phcell_falling_edge, auto_select, name);
                }));
            }
            else
            {
                TallaLin.ScaleData sdata = new TallaLin.ScaleData();
                if (sdata.LoadData(scale, new_data, capture_settings, phcell_rising_edge, phcell_falling_edge, false))
                {
                    UWeigh uitm;
                    uitm = new UWeigh(UWeigh.eState.Recorded);
                    _LastId += 1;
                    uitm.DataType = DATA_TYPE_WEIGH;
                    uitm.Id = _LastId.ToString();
                    uitm.ScaleDataItem = sdata;
                    // An empty name selects the automatic "W<n>" label; any other value is used as
                    // given.
                    if (name == "")
                    {
                        uitm.Value = "W" + (pnlWeighs.Controls.Count + 1).ToString();
                    }
                    else
                    {
                        uitm.Value = name;
                    }
                    uitm.Location = new Point(3, 5 + pnlWeighs.Controls.Count * (4 + uitm.Height) + pnlWeighs.AutoScrollPosition.Y);
                    uitm.SelectEvent += Uweigh_SelectEvent;
                    uitm.DeleteEvent += Uweigh_DeleteEvent;
                    uitm.SaveEvent += Uitm_SaveEvent;
                    WeighsFiltersActivate(eWeighsFiltersActive.Weighs);
                    pnlWeighs.Controls.Add(uitm);
                    pnlWeighs.ScrollControlIntoView(uitm);
                    // With auto_select false, the new entry is added unselected, and the current
                    // selection, labels and filter results are left as they were.
                    if (auto_select)
                    {
                        SelectDataItem(uitm, false);
                        _SelectedWeigh = uitm;
                        ShowScaleData(sdata.ScaleObj);
                        ApplyFilters();
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Handles the save request raised by an entry. It is ignored while _Waiting is set and
        /// ignores senders that are not UWeigh. In demo mode it shows an error and writes nothing.
        /// </summary>
        private void Uitm_SaveEvent(object sender)
        {
            if (_Waiting == true)
            {
                return;
            }
            if (sender.GetType() == typeof(UWeigh))
            {
                if (_IsDemo == true)
                {
                    MessageBox.Show(_Dictionary.Text("NOT_ALLOWED_IN_DEMO_MODE",
                                    "Not allowed in demo mode"),
                                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                SaveData((UWeigh)sender);
            }
        }

        /// <summary>
        /// Saves one entry in a format chosen by DataType. Weigh entries go to a .xsd text file
        /// made of "key= value" header lines describing the capture, the scale ranges, the
        /// calibration and the alpha-trimmed settings, followed by one line per sample. Filter
        /// entries go to a .xsf XML file that holds their serialized filter chain. Cancelling the
        /// dialog does nothing. After a successful write, DataFile records the path and the entry's
        /// state becomes Saved.
        /// </summary>
        private void SaveData(UWeigh uitm)
        {
            SaveFileDialog dlg;

            dlg = new SaveFileDialog();
            if (uitm.DataType == DATA_TYPE_WEIGH)
            {
                dlg.Title = _Dictionary.Text("DATA_FILE", "Data file");
                dlg.Filter = String.Format(_Dictionary.Text("DATA_FILE_TYPE", "{0} data file"), Application.ProductName) + "  (*.xsd)|*.xsd";
                // The last saved path, if any, is offered as the default file name.
                if ((uitm.ScaleDataItem.DataFile != null) && (uitm.ScaleDataItem.DataFile != ""))
                {
                    dlg.FileName = uitm.ScaleDataItem.DataFile;
                }
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string fname = dlg.FileName;
                    // An existing target file is deleted before it is rewritten. If deletion
                    // fails, for example because the file is locked, the error text is shown and
                    // nothing is written.
                    if (File.Exists(fname))
                    {
                        try
                        {
                            File.Delete(fname);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }

                    TextWriter tw = new StreamWriter(fname);
                    TallaLin.Scale scale = uitm.ScaleDataItem.ScaleObj;
                    // The Description key has no space after "=", while the other keys use "= ",
                    // so a reader of this format has to accept both forms.
                    tw.WriteLine("Description=" + uitm.Value);
                    tw.WriteLine("HwId= " + scale.HwInfoData.HwId.ToString());
                    tw.WriteLine("Rel= " + scale.FwReleaseData.ToString());
                    // Capture type and capture limits are written only for scales whose
                    // CheckApplication flag is set.
                    if (scale.CheckApplication)
                    {
                        tw.WriteLine("CheckApp= true");
                        if (scale.CheckRefWeightComputation)
                        {
                            tw.WriteLine("RefWeightComputation= true");
                        }

                        if (uitm.ScaleDataItem.CaptureSettings != null)
                        {
                            // CAPTURE_DESCRIPTION is indexed by the enum's integer value, so the
                            // array has to follow the order of eCapturetype.
                            tw.WriteLine("CaptureType= " +
                                         XSpeedTool.Capture.CAPTURE_DESCRIPTION[(int)uitm.ScaleDataItem.CaptureSettings.CaptureType]);
                            if (uitm.ScaleDataItem.CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Time ||
                                uitm.ScaleDataItem.CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Time_2Photocells_High ||
                                uitm.ScaleDataItem.CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Time_2Photocells_Low)
                            {
                                // For time-based captures, CaptureData1 is a duration in seconds,
                                // written with one decimal using the "en" culture so the separator
                                // is "." whatever the system locale. A value of 2.5 gives
                                // "CaptureTime= 2.5s".
                                tw.WriteLine("CaptureTime= " +
                                uitm.ScaleDataItem.CaptureSettings.CaptureData1.ToString("0.0", new CultureInfo("en")) + "s");
                            }
                            else if (uitm.ScaleDataItem.CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Triggers_Loading_Pulse ||
                                     uitm.ScaleDataItem.CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Triggers_Loading_Step ||
                                     uitm.ScaleDataItem.CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Triggers_Unloading_Pulse ||
                                     uitm.ScaleDataItem.CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Triggers_Unloading_Step)
                            {
                                // For trigger captures, both limits are formatted with as many
                                // decimals as the scale uses. With Decimals 3 the format is
                                // "0.000", so 1.5 is written as "1.500" followed by the unit.
                                string format = "0";
                                if (scale.Decimals > 0)
                                {
                                    format += "." + new string('0', scale.Decimals);
                                }
                                tw.WriteLine("CaptureW1= " +
                                uitm.ScaleDataItem.CaptureSettings.CaptureData1.ToString(format, new CultureInfo("en"))
                                + scale.GetUnitString());
                                tw.WriteLine("CaptureW2= " +
                                uitm.ScaleDataItem.CaptureSettings.CaptureData2.ToString(format, new CultureInfo("en"))
                                + scale.GetUnitString());
                            }
                        }
                    }
                    tw.WriteLine();
                    tw.WriteLine("Unit= " + scale.GetUnitString());
                    string smsg;
                    // Range 0 is always written, and ranges 1 and 2 are appended only when their
                    // capacity is positive, so RangeValues must have at least three entries.
                    // Values are written as stored, without the decimal scaling that ShowScaleData
                    // applies. For example, two ranges of 3000 and 6000 give "Capacity=
                    // 3000/6000".
                    smsg = "Capacity= " + scale.RangeValues[0].Capacity.ToString();
                    if (scale.RangeValues[1].Capacity > 0)
                    {
                        smsg += "/" + scale.RangeValues[1].Capacity.ToString();
                    }
                    if (scale.RangeValues[2].Capacity > 0)
                    {
                        smsg += "/" + scale.RangeValues[2].Capacity.ToString();
                    }
                    tw.WriteLine(smsg);
                    // Each division is included or left out according to its range's capacity, so
                    // the Division line always has as many parts as the Capacity line.
                    smsg = "Division= " + scale.RangeValues[0].Division.ToString();
                    if (scale.RangeValues[1].Capacity > 0)
                    {
                        smsg += "/" + scale.RangeValues[1].Division.ToString();
                    }
                    if (scale.RangeValues[2].Capacity > 0)
                    {
                        smsg += "/" + scale.RangeValues[2].Division.ToString();
                    }
                    tw.WriteLine(smsg);
                    tw.WriteLine("Decimals= " + scale.Decimals.ToString());
                    // Calibration weights start at index 1, because point 0 is the zero point and
                    // only its ADC value is written. Further points are scanned from index 2 until
                    // the first entry whose weight is not positive, so CalibPoints must contain
                    // such an entry after the last point in use.
                    smsg = "Calib. weight= " + scale.CalibPoints[1].Weight.ToString();
                    int idx = 2;
                    while (scale.CalibPoints[idx].Weight > 0)
                    {
                        smsg += "/" + scale.CalibPoints[idx++].Weight.ToString();
                    }
                    tw.WriteLine(smsg);
                    tw.WriteLine("ADC 0= " + scale.CalibPoints[0].Adc.ToString());
                    tw.WriteLine("ADC 1= " + scale.CalibPoints[1].Adc.ToString());
                    // The same scan is repeated to write one "ADC n= value" line for each
                    // calibration point found above, so the two lists line up by index.
                    idx = 2;
                    while (scale.CalibPoints[idx].Weight > 0)
                    {
                        tw.WriteLine("ADC " + idx.ToString() + "= " + scale.CalibPoints[idx++].Adc.ToString());
                    }
                    tw.WriteLine();
                    tw.WriteLine("ADC rate= " + scale.Rate.ToString());
                    tw.WriteLine("Alphatrimmed length= " + scale.AlphaTrimmedFilter.MovingAverageWindow.ToString());
                    tw.WriteLine("Alphatrimmed avg= " + scale.AlphaTrimmedFilter.MovingAverageAverage.ToString());
                    tw.WriteLine("Alphatrimmed pit= " + scale.AlphaTrimmedFilter.MovinAveragePit.ToString());
                    tw.WriteLine();
                    // AdcData is a two-dimensional array whose first dimension is the sample
                    // count. Column 1 holds the ADC value written for each sample.
                    tw.WriteLine("Values= " + uitm.ScaleDataItem.AdcData.GetLength(0).ToString());
                    tw.WriteLine();
                    tw.WriteLine("Zero= " + scale.AdcZero.ToString());

                    // Each sample line is the ADC value, followed by " (ph1)" and/or " (ph2)" when
                    // that sample index appears in the corresponding photocell edge list. The
                    // break adds each marker at most once. For example, index 120 listed in both
                    // lists gives "12345 (ph1) (ph2)".
                    for (int i = 0; i < uitm.ScaleDataItem.AdcData.GetLength(0); i++)
                    {
                        string smsg2;
                        smsg2 = uitm.ScaleDataItem.AdcData[i, 1].ToString();
                        if ((uitm.ScaleDataItem.PhCell1Edge != null) && (uitm.ScaleDataItem.PhCell1Edge.Count > 0))
                        {
                            for (int j = 0; j < uitm.ScaleDataItem.PhCell1Edge.Count; j++)
                            {
                                if (uitm.ScaleDataItem.PhCell1Edge[j] == i)
                                {
                                    smsg2 += " (ph1)";
                                    break;
                                }
                            }
                        }
                        if ((uitm.ScaleDataItem.PhCell2Edge != null) && (uitm.ScaleDataItem.PhCell2Edge.Count > 0))
                        {
                            for (int j = 0; j < uitm.ScaleDataItem.PhCell2Edge.Count; j++)
                            {
                                if (uitm.ScaleDataItem.PhCell2Edge[j] == i)
                                {
                                    smsg2 += " (ph2)";
                                    break;
                                }
                            }
                        }
                        tw.WriteLine(smsg2);
                    }
                    tw.Close();
                    // The stored path becomes the default for the next save of this entry.
                    uitm.ScaleDataItem.DataFile = fname;
                    uitm.State = UWeigh.eState.Saved;
                }
            }
            else
            {
                dlg.Title = _Dictionary.Text("FILTER_FILE", "Filters file");
                dlg.Filter = String.Format(_Dictionary.Text("FILTER_FILE_TYPE", "{0} filters file"), Application.ProductName) + "  (*.xsf)|*.xsf";
                if ((uitm.ScaleDataItem.DataFile != null) && (uitm.ScaleDataItem.DataFile != ""))
                {
                    dlg.FileName = uitm.ScaleDataItem.DataFile;
                }
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string fname = dlg.FileName;
                    if (File.Exists(fname))
                    {
                        try
                        {
                            File.Delete(fname);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    // Each filter is serialized with its runtime type, so derived filter classes
                    // write their own fields. A filter that fails to serialize is skipped
                    // silently. If none succeed, no file is written, and DataFile and State stay
                    // unchanged.
                    List<string> chain = new List<string>();
                    for (int i = 0; i < uitm.ScaleDataItem.FilterChain.Count; i++)
                    {
                        try
                        {
                            XmlSerializer serializer = new XmlSerializer(uitm.ScaleDataItem.FilterChain[i].GetType());
                            // The line ending is fixed to CRLF because the merge below splits each
                            // serialized filter at its first "\r\n".
                            StringWriter sw = new StringWriter() { NewLine = "\r\n" };
                            serializer.Serialize(sw, uitm.ScaleDataItem.FilterChain[i]);
                            chain.Add(sw.ToString());
                        }
                        catch (Exception)
                        { }
                    }
                    // The separate XML documents are merged into one. The first line of the first
                    // document, its XML declaration, is kept once, followed by a <Filters> root
                    // and a <Description> holding the entry label. Then the text after the first
                    // line of every document is appended, and the root is closed. A serialized
                    // string without a CRLF is left out.
                    if (chain.Count > 0)
                    {
                        // This flag records whether the shared header has been written yet; it
                        // turns true after the first document that has a line break.
                        bool first = false;
                        string s = "";
                        for (int i = 0; i < chain.Count; i++)
                        {
                            string ss = chain[i];
                            int pos = ss.IndexOf("\r\n");
                            if (pos >= 0)
                            {
                                if (!first)
                                {
                                    string s2 = ss.Substring(0, pos + 2);
                                    s += s2;
                                    first = true;
                                    s += "<Filters>\r\n";
                                    s += "<Description>" + uitm.Value + "</Description>\r\n";
                                }
                                string ss2 = ss.Substring(pos + 2) + "\r\n";
                                s += ss2;
                            }
                        }
                        s += "</Filters>\r\n";
                        TextWriter tw = new StreamWriter(fname);
                        tw.Write(s);
                        tw.Close();
                        uitm.ScaleDataItem.DataFile = fname;
                        uitm.State = UWeigh.eState.Saved;
                    }
                }
            }
        }

        /// <summary>
        /// Handles deletion of an entry after a Yes/No confirmation, and ignores the request while
        /// _Waiting is set. Weigh entries are removed, and the remaining ones are renumbered 1..n
        /// and restacked so that ids stay contiguous for the Id matching in SelectDataItem. The
        /// chart is then reset and the selection is rebuilt. Filter entries are only renumbered and
        /// restacked in pnlFilters, and the chart is not touched.
        /// </summary>
        private void Uweigh_DeleteEvent(object sender)
        {
            UWeigh uweigh = null;
            UWeigh firstitm = null;

            if (_Waiting == true)
            {
                return;
            }

            if (sender.GetType() == typeof(UWeigh))
            {
                if (MessageBox.Show(_Dictionary.Text("ASK_REMOVE_DATA", "Remove selected data?"), Application.ProductName,
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    uweigh = (UWeigh)sender;
                    if (uweigh.DataType == DATA_TYPE_WEIGH)
                    {
                        pnlWeighs.Controls.Remove(uweigh);
                        firstitm = null;
                        // _LastId is recounted from zero, so the next entry created gets n + 1.
                        _LastId = 0;
                        for (int i = 0; i < pnlWeighs.Controls.Count; i++)
                        {
                            UWeigh uitmdw;
                            Control u = pnlWeighs.Controls[i];
                            if (u.GetType() == typeof(UWeigh))
                            {
                                uitmdw = (UWeigh)u;
                                if (i == 0)
                                {
                                    firstitm = uitmdw;
                                }
                                _LastId += 1;
                                uitmdw.Id = _LastId.ToString();
                                // Positions are recomputed from each control's index using the
                                // removed entry's height, which relies on all entries having the
                                // same height.
                                uitmdw.Location = new Point(3, 5 + i * (4 + uweigh.Height) + pnlWeighs.AutoScrollPosition.Y);
                                uitmdw.SetSelected(false);
                            }
                        }
                        // The chart is cleared before the selection is rebuilt below, so no trace
                        // of the removed entry remains.
                        InitGraphic();
                        // When exactly one entry is left, overlap mode is switched off and that
                        // entry is selected and shown. With none left, the else branch runs: in
                        // single mode it clears the selection and labels, and in overlap mode the
                        // loop has nothing to select.
                        if ((pnlWeighs.Controls.Count == 1) && (firstitm != null))
                        {
                            uchkOverlap.Checked = false;
                            SelectDataItem(firstitm);
                            ShowScaleData(firstitm.ScaleDataItem.ScaleObj);
                        }
                        else
                        {
                            if (uchkOverlap.Checked == false)
                            {
                                _SelectedWeigh = null;
                                ShowScaleData(null);
                            }
                            else
                            {
                                // In overlap mode, every remaining entry is marked selected and
                                // the overlapped view is redrawn.
                                UWeigh wweigh;
                                foreach (Control item in pnlWeighs.Controls)
                                {
                                    if (item.GetType() == typeof(UWeigh))
                                    {
                                        wweigh = (UWeigh)item;
                                        wweigh.SetSelected(true);
                                        ShowOverlappedData(false, false);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        pnlFilters.Controls.Remove(uweigh);
                        _LastFilterId = 0;
                        for (int i = 0; i < pnlFilters.Controls.Count; i++)
                        {
                            UWeigh uitmdw;
                            Control u = pnlFilters.Controls[i];
                            if (u.GetType() == typeof(UWeigh))
                            {
                                uitmdw = (UWeigh)u;
                                _LastFilterId += 1;
                                uitmdw.Id = _LastFilterId.ToString();
                                uitmdw.Location = new Point(3, 5 + i * (4 + uweigh.Height) + pnlFilters.AutoScrollPosition.Y);
                                uitmdw.SetSelected(false);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Routes a click on an entry to weigh selection or filter selection according to its
        /// DataType. The click is ignored while _Waiting is set.
        /// </summary>
        private void Uweigh_SelectEvent(object sender)
        {
            if (_Waiting == true)
            {
                return;
            }

            if (sender.GetType() == typeof(UWeigh))
            {
                UWeigh uitm = (UWeigh)sender;
                if (uitm.DataType == DATA_TYPE_WEIGH)
                {
                    SelectDataItem(uitm);
                }
                else
                {
                    SelectFilterItem(uitm, true, true);
                }
            }
        }

        /// <summary>
        /// Updates the selection of weigh entries by matching Id. In single mode, the matched entry
        /// becomes the only selected one and _SelectedWeigh; the loop goes on to deselect the
        /// others. In overlap mode, the matched entry's selection is toggled, the others keep
        /// theirs, and the loop stops after the match. With show_data true, single mode refreshes
        /// the labels, time selection and chart, while overlap mode redraws the overlapped traces.
        /// </summary>
        private void SelectDataItem(UWeigh uitm, bool show_data = true)
        {
            UWeigh uweigh;
            string sel_id;

            sel_id = uitm.Id;
            foreach (Control item in pnlWeighs.Controls)
            {
                if (item.GetType() == typeof(UWeigh))
                {
                    uweigh = (UWeigh)item;
                    if (uweigh.Id == sel_id)
                    {
                        if (uchkOverlap.Checked == false)
                        {
                            // When the panel holds a single control, it is selected
                            // unconditionally, without the zero-selection handling below.
                            if (pnlWeighs.Controls.Count > 1)
                            {
                                if (uweigh == uitm)
                                {
                                    uweigh.SetSelected(true);
                                    _SelectedWeigh = uweigh;
                                    // uchkZeroSelection is enabled in both branches. The only
                                    // difference is that the box is unchecked when the entry's
                                    // scale lacks reference-weight computation.
                                    if (uweigh.ScaleDataItem.ScaleObj.CheckRefWeightComputation)
                                    {
                                        uchkZeroSelection.Enabled = true;
                                    }
                                    else
                                    {
                                        uchkZeroSelection.Checked = false;
                                        uchkZeroSelection.Enabled = true;
                                    }
                                }
                                else
                                {
                                    uweigh.SetSelected(false);
                                }
                            }
                            else
                            {
                                uweigh.SetSelected(true);
                                _SelectedWeigh = uweigh;
                            }
                            if (show_data == true)
                            {
                                ShowScaleData(uweigh.ScaleDataItem.ScaleObj);
                                this.SetTimeSelection(_CheckSettings);
                                RefreshGraphic();
                            }
                        }
                        else
                        {
                            uweigh.SetSelected(!uweigh.IsSelected);
                            if (show_data == true)
                            {
                                // The zoom is reset before the overlapped traces are redrawn.
                                Zoom1x();
                                bool filter;
                                filter = false;
                                // Retriggering applies only for the four trigger check modes.
                                // Level modes retrigger at ThresholdLevel when it is positive.
                                // Photocell modes retrigger on the photocell edges. A level mode
                                // with a threshold of zero or less falls back to unfiltered
                                // display, and the resulting flag is passed to ShowOverlappedData.
                                if (_CheckSettings != null)
                                {
                                    if ((_CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPreTrigger) ||
                                        (_CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPostTrigger) ||
                                        (_CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsHigh) ||
                                        (_CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsLow))
                                    {
                                        filter = true;
                                    }
                                }
                                if (filter == true)
                                {
                                    if ((_CheckSettings.ThresholdLevel > 0) &&
                                        ((_CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPreTrigger) ||
                                         (_CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPostTrigger)))
                                    {
                                        Retrigger(_CheckSettings.ThresholdLevel, false);
                                    }
                                    else if ((_CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsHigh) ||
                                             (_CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsLow))
                                    {
                                        RetriggerPhotoCells(false);
                                    }
                                    else
                                    {
                                        filter = false;
                                    }
                                }
                                ShowOverlappedData(false, filter);
                            }
                            break;
                        }
                    }
                    else if (uchkOverlap.Checked == false)
                    {
                        uweigh.SetSelected(false);
                    }
                }
            }
        }

        /// <summary>
        /// Selects a filter entry and, when show is true, loads its saved chain into the live
        /// filter editors. Each live filter whose Id matches a saved filter, compared
        /// case-insensitively, is enabled and given the saved parameter values; live filters that
        /// match nothing are disabled. The first positive saved SampleRate is passed to SetRate
        /// together with real_rate. When no saved filter has a positive rate, SetRate receives 0.
        /// </summary>
        private void SelectFilterItem(UWeigh uitm, bool show = true, bool real_rate = false)
        {
            UWeigh uweigh;
            string sel_id;

            sel_id = uitm.Id;
            foreach (Control item in pnlFilters.Controls)
            {
                if (item.GetType() == typeof(UWeigh))
                {
                    uweigh = (UWeigh)item;
                    if (uweigh.Id == sel_id)
                    {
                        if (pnlFilters.Controls.Count > 1)
                        {
                            if (uweigh == uitm)
                            {
                                uweigh.SetSelected(true);
                            }
                            else
                            {
                                uweigh.SetSelected(false);
                            }
                        }
                        else
                        {
                            uweigh.SetSelected(true);
                        }
                        if (show == true)
                        {
                            if ((uweigh.ScaleDataItem.FilterChain != null) && (uweigh.ScaleDataItem.FilterChain.Count > 0))
                            {
                                bool[] aux_enabled;
                                int new_rate = 0;
                                // Matches are recorded by LinkedFilter.Index - 1, so Index is
                                // treated as 1-based. The disable loop below uses the same slot as
                                // the position in _FilterChain, so the two have to correspond.
                                aux_enabled = new bool[_FilterChain.Count];
                                foreach (var upfilter in _FilterChain)
                                {
                                    foreach (var filter in uweigh.ScaleDataItem.FilterChain)
                                    {
                                        if (filter.Id.ToLower() == upfilter.GetFilter().Id.ToLower())
                                        {
                                            upfilter.FilterEnabled = true;
                                            if (upfilter.LinkedFilter.Index - 1 < aux_enabled.Length)
                                            {
                                                aux_enabled[upfilter.LinkedFilter.Index - 1] = true;
                                            }
                                            for (int i = 0; i < filter.Parameters.Length; i++)
                                            {
                                                upfilter.FilterValue = filter.Parameters[i].Value;
                                            }
                                            // Only the first matching filter with a positive
                                            // sample rate sets the rate.
                                            if ((new_rate == 0) && (filter.SampleRate > 0))
                                            {
                                                new_rate = filter.SampleRate;
                                            }
                                            break;
                                        }
                                    }
                                }
                                for (int i = 0; i < aux_enabled.Length; i++)
                                {
                                    if (aux_enabled[i] == false)
                                    {
                                        _FilterChain[i].FilterEnabled = false;
                                    }
                                }
                                SetRate(new_rate, real_rate);
                            }
                        }
                    }
                    else
                    {
                        uweigh.SetSelected(false);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the Max, e and Rate labels from a scale, or shows dashes when scale is null.
        /// Capacities and divisions are stored as integers scaled by 10^Decimals. For example, with
        /// Decimals 2 a capacity of 15000 is shown as "150.00", formatted with the "en" culture.
        /// Max shows the last range with a positive capacity, because sm is overwritten on each
        /// pass. e shows the division of range 0, and only when that range's capacity is positive.
        /// </summary>
        private void ShowScaleData(TallaLin.Scale scale)
        {
            if (scale != null)
            {
                string sn = "";
                string sd = "";
                string sm = "";
                string se = "";
                int dec = scale.Decimals;
                string format = "0";
                if (dec > 0)
                {
                    format += "." + new string('0', dec);
                }
                for (int i = 0; i < scale.RangeValues.Length; i++)
                {
                    if (scale.RangeValues[i].Capacity > 0)
                    {
                        if (sn != "")
                        {
                            sn += " / ";
                            sd += " / ";
                        }
                        if (dec > 0)
                        {
                            double val;
                            val = (double)scale.RangeValues[i].Capacity;
                            val /= Math.Pow(10, dec);
                            sn += val.ToString(format, new CultureInfo("en"));
                            sm = val.ToString(format, new CultureInfo("en"));
                            val = (double)scale.RangeValues[i].Division;
                            val /= Math.Pow(10, dec);
                            sd += val.ToString(format, new CultureInfo("en"));
                            if (i == 0)
                            {
                                se = val.ToString(format, new CultureInfo("en"));
                            }
                        }
                        else
                        {
                            sn += scale.RangeValues[i].Capacity.ToString();
                            sd += scale.RangeValues[i].Division.ToString();
                            sm = scale.RangeValues[i].Capacity.ToString();
                            if (i == 0)
                            {
                                se = scale.RangeValues[i].Division.ToString();
                            }
                        }
                    }
                }
                lblMaxWeigh.Text = _Dictionary.Text("MAX", "Max") + " " + sm + " " + scale.GetUnitString();
                lblEWeigh.Text = "e " + se + " " + scale.GetUnitString();
                lblWeighRate.Text = _Dictionary.Text("RATE", "Rate") + " " + scale.Rate.ToString() + " Hz";
            }
            else
            {
                lblMaxWeigh.Text = _Dictionary.Text("MAX", "Max") + " -";
                lblEWeigh.Text = "e -";
                lblWeighRate.Text = _Dictionary.Text("RATE", "Rate") + " -";
            }
        }

        public void CaptureStopped()
        {
            // Restores the idle look and text of the capture button and marks the capture state
            // Idle.
            btnCapture.BackColor = BackButtonSelected;
            btnCapture.ForeColor = ForeButtonSelected;
            btnCapture.Text = _Dictionary.Text("START_CAPTURE", "Start capture");
            _CaptureState = eCaptureState.Idle;
        }

        /// <summary>
        /// The button text changes at once, but the capturing colours and the Capturing state are
        /// set only on the timer's first tick.
        /// </summary>
        public void CaptureStarted()
        {
            btnCapture.Text = _Dictionary.Text("STOP_CAPTURE", "Stop capture");
            tmrRxStart.Enabled = true;
        }

        private void tmrRxStart_Tick(object sender, EventArgs e)
        {
            // The timer disables itself, so this runs once per CaptureStarted.
            tmrRxStart.Enabled = false;
            btnCapture.BackColor = BACK_CAPTURING_COLOR;
            btnCapture.ForeColor = FORE_CAPTURING_COLOR;
            _CaptureState = eCaptureState.Capturing;
        }

        /// <summary>
        /// Only turns the capture button on, and only when capture is allowed. It never disables
        /// the button.
        /// </summary>
        public void EnableCapture()
        {
            if (_CaptureEnabled == true)
            {
                btnCapture.Enabled = true;
            }
        }

        /// <summary>
        /// Filters the first selected weigh entry in the background. Every enabled live filter is
        /// validated first, and the method stops at the first invalid one with a message naming its
        /// 1-based position. The chain then starts with a fixed alpha-trimmed stage and continues
        /// with the enabled live filters in panel order, each given the entry's sample rate and its
        /// linked index. When ScaleData reports that a recalculation is needed, or a spectrum is
        /// needed with uchkSpectrum checked, progress is hooked up and _NeedEndCompuation records
        /// that the computation end must be signalled.
        /// </summary>
        private void ApplyFilters()
        {
            if (pnlWeighs.Controls.Count > 0)
            {
                UWeigh uitm;
                uitm = null;
                foreach (var item in pnlWeighs.Controls)
                {
                    if (item.GetType() == typeof(UWeigh))
                    {
                        UWeigh witm = (UWeigh)item;
                        if (witm.IsSelected == true)
                        {
                            uitm = witm;
                            break;
                        }

                    }
                }
                if (uitm != null)
                {
                    bool filter;
                    filter = true;

                    if ((filter == true) && (_FilterChain != null) && (_FilterChain.Count > 0))
                    {
                        for (int i = 0; (i < _FilterChain.Count) && (filter == true); i++)
                        {
                            if ((_FilterChain[i].FilterEnabled == true) &&
                                (_FilterChain[i].CheckData() == false))
                            {
                                string smsg;
                                smsg = _Dictionary.Text("ERROR_FCUT", "Wrong frequency value filter {0}");
                                string stitle;
                                stitle = String.Format(smsg, i + 1);
                                filter = false;
                                MessageBox.Show(stitle, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    if (filter == true)
                    {
                        List<TallaLin.Filters.TFilter> chain = new List<TallaLin.Filters.TFilter>();
                        TallaLin.Filters.FilterAlfaTrim atf = new TallaLin.Filters.FilterAlfaTrim();
                        // A window of 1 with zero average and pit settings is used for the leading
                        // alpha-trimmed stage of every chain built here.
                        atf.MovingAverageWindow = 1;
                        atf.MovingAverageAverage = 0;
                        atf.MovinAveragePit = 0;
                        atf.SampleRate = uitm.ScaleDataItem.ScaleObj.Rate;
                        chain.Add(atf);
                        if (_FilterChain != null)
                        {
                            if (_FilterChain.Count > 0)
                            {
                                for (int i = 0; i < _FilterChain.Count; i++)
                                {

                                    if (_FilterChain[i].FilterEnabled == true)
                                    {
                                        TallaLin.Filters.TFilter tf;
                                        tf = _FilterChain[i].GetFilter();
                                        tf.SampleRate = uitm.ScaleDataItem.ScaleObj.Rate;
                                        tf.Index = _FilterChain[i].LinkedFilter.Index;
                                        chain.Add(tf);
                                    }
                                }
                            }
                        }

                        uitm.ScaleDataItem.SetFilterChain(chain);
                        if ((uitm.ScaleDataItem.NeedRecalc() || ((uchkSpectrum.Checked == true) && uitm.ScaleDataItem.NeedSpectrumRecalc())))
                        {
                            // Progress reports from the data item are forwarded through
                            // ScaleDataItem_ProgressValue to the ProgressValueChange event.
                            uitm.ScaleDataItem.ProgressValue += ScaleDataItem_ProgressValue;
                            OnStartComputation();
                            _NeedEndCompuation = true;
                        }
                        else
                        {
                            _NeedEndCompuation = false;
                        }
                        // When the worker is already busy, the new chain stays set on the data
                        // item, but no run is started by this call.
                        if (!_BgdWorker.IsBusy)
                        {
                            _BgdWorker.RunWorkerAsync(new object[] { uitm, uchkSpectrum.Checked, _ShowData });
                        }
                    }
                }
            }
        }

        private void ScaleDataItem_ProgressValue(int perc)
        {
            OnProgressValueChange(perc);
        }

        /// <summary>
        /// Raises ProgressValueChange with the percentage. When nothing is subscribed, the call
        /// does nothing.
        /// </summary>
        private void OnProgressValueChange(int perc)
        {
            if (ProgressValueChange != null)
            {
                ProgressValueChange(this, perc);
            }
        }

        /// <summary>
        /// Validates every enabled live filter and returns false at the first one whose CheckData
        /// fails, after showing a single message. Unlike the check in ApplyFilters, the message is
        /// formatted with the filter's FilterType rather than its position.
        /// </summary>
        private bool CheckFilters()
        {
            bool res;

            res = true;
            if ((res == true) && (_FilterChain != null) && (_FilterChain.Count > 0))
            {
                for (int i = 0; (i < _FilterChain.Count) && (res == true); i++)
                {
                    if ((_FilterChain[i].FilterEnabled == true) &&
                        (_FilterChain[i].CheckData() == false))
                    {
                        string smsg;
                        smsg = _Dictionary.Text("ERROR_FCUT", "Wrong frequency value filter {0}");
                        string stitle;
                        stitle = String.Format(smsg, _FilterChain[i].FilterType);
                        res = false;
                        MessageBox.Show(stitle, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Filters every weigh entry synchronously on the calling thread instead of through
        /// _BgdWorker, and only when CheckFilters passes. First it finds the longest WeightData
        /// among the entries and pads each entry to that length with AppendZeroValues. For example,
        /// entries of 800 and 1200 samples both end up with 1200. Each entry then gets its own
        /// chain built at its own sample rate and is filtered, and its spectra are computed when
        /// uchkSpectrum is checked.
        /// </summary>
        private void ApplyFiltersToAllData()
        {
            int max;
            UWeigh uitm, lastitm;

            if (CheckFilters() == true)
            {
                if (pnlWeighs.Controls.Count > 0)
                {
                    max = 0;
                    for (int i = 0; i < pnlWeighs.Controls.Count; i++)
                    {
                        Control item;
                        item = pnlWeighs.Controls[i];
                        if (item.GetType() == typeof(UWeigh))
                        {
                            uitm = (UWeigh)item;
                            int n = uitm.ScaleDataItem.WeightData.GetLength(0);
                            if (n > max)
                            {
                                max = n;
                            }
                        }
                    }
                    lastitm = null;
                    for (int i = 0; i < pnlWeighs.Controls.Count; i++)
                    {
                        Control item;
                        item = pnlWeighs.Controls[i];
                        if (item.GetType() == typeof(UWeigh))
                        {
                            uitm = (UWeigh)item;
                            uitm.ScaleDataItem.AppendZeroValues(max);
                            lastitm = uitm;

                            List<TallaLin.Filters.TFilter> chain = new List<TallaLin.Filters.TFilter>();
                            TallaLin.Filters.FilterAlfaTrim atf = new TallaLin.Filters.FilterAlfaTrim();
                            atf.MovingAverageWindow = 1;
                            atf.MovingAverageAverage = 0;
                            atf.MovinAveragePit = 0;
                            // Unlike in ApplyFilters, the leading alpha-trimmed stage here is
                            // given no SampleRate; only the live filters added below receive the
                            // entry's rate.
                            chain.Add(atf);
                            if (_FilterChain != null)
                            {
                                if (_FilterChain.Count > 0)
                                {
                                    for (int j = 0; j < _FilterChain.Count; j++)
                                    {

                                        if (_FilterChain[j].FilterEnabled == true)
                                        {
                                            TallaLin.Filters.TFilter tf;
                                            tf = _FilterChain[j].GetFilter();
                                            tf.SampleRate = lastitm.ScaleDataItem.ScaleObj.Rate;
                                            tf.Index = _FilterChain[j].LinkedFilter.Index;
                                            chain.Add(tf);
                                        }
                                    }
                                }
                            }

                            lastitm.ScaleDataItem.SetFilterChain(chain);
                            lastitm.ScaleDataItem.ApplyFilters(true);
                            if (uchkSpectrum.Checked == true)
                            {
                                lastitm.ScaleDataItem.ComputeSpectrums();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the chart cursor: -1 marks that no sample is under the cursor, and both cursor
        /// lines are moved to double.MinValue, outside any plotted axis range. The readouts then
        /// show dashes.
        /// </summary>
        private void HideCursor()
        {
            _CursorIndex = -1;
            crtGraphic.ChartAreas[0].CursorY.Position = double.MinValue;
            crtGraphic.ChartAreas[0].CursorX.Position = double.MinValue;
            lblCursorValue.Text = "W -";
            lblCursorTime.Text = "T -";
        }
    }
}
