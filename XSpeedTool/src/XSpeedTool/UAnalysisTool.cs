/*
 * Handles the filter panel, chart pointer tracking and indicator exchange of an analysis tool
 * control. Filter chains are read from XML files or built from the enabled entries of
 * _FilterChain, wrapped in a ScaleData and shown as UWeigh items stacked in pnlFilters. Chart
 * mouse moves either pan the view (while _GraphicMoving) or snap the X and Y cursors to the
 * nearest sample or spectrum bin of the selected weigh, using LastFilterInChain to choose between
 * raw and filtered values. The Send and Receive buttons go to either the check-configuration
 * events or the ADC-filter events, depending on _ScaleObj.CheckApplication. Both send paths
 * re-initialise each enabled filter at the chosen rate and let the user cancel if a filter reports
 * itself unstable. While _Waiting is set, the handlers that check it return at once.
 */
using TallaLin;
using TallaLin.BaseUserControls;
using TallaLin.Filters;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;

namespace XSpeedTool
{
    public partial class UAnalysis:UTool
    {
        #region Title Functions

        /// <summary>
        /// Reads a saved filter chain and adds it as a new filter item. A missing file is ignored
        /// without a message. A read error shows the exception text and stops.
        /// </summary>
        private void LoadFilterFile(String filename)
        {
            if (File.Exists(filename))
            {
                XmlDocument xml_document = new XmlDocument();
                // With no resolver, external resources referenced by the document are not fetched
                // while it loads.
                xml_document.XmlResolver = null;

                #region Load File

                TextReader reader = null;
                try
                {
                    // The true argument makes the reader detect the encoding from a byte order
                    // mark.
                    reader = new StreamReader(filename,true);
                    xml_document.Load(reader);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                finally
                {
                    if (reader != null)
                    {
                        // The finally block also runs when the catch block returns, so the file is
                        // closed on both paths.
                        reader.Close();
                    }
                }

                #endregion

                #region Read Filters

                XmlNode filters = null;

                // Only top-level nodes are searched, the name match ignores case, and the first
                // "filters" element found is used.
                foreach (XmlNode node in xml_document.ChildNodes)
                {
                    if (node.Name.ToLower() == "filters")
                    {
                        filters = node;
                        break;
                    }
                }

                if (filters == null)
                {
                    MessageBox.Show(_Dictionary.Text("WRONG_FILTERS_FILE", "Wrong filters file format"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                List<TFilter> filter_chain = new List<TFilter>();
                String description = "";

                // Each child is either a description, where a later one replaces an earlier one,
                // or a filter element. A filter element is identified by the text of its first
                // child element named "id". uiid is reset for every child, so an element without
                // an id is skipped.
                foreach (XmlNode filter in filters.ChildNodes)
                {
                    String   uiid     = "";

                    if (filter.Name.ToLower() == "description")
                    {
                        description = filter.InnerText;
                    }
                    else
                    {
                        foreach(XmlNode attribute in filter.ChildNodes)
                        {
                            if (attribute.Name.ToLower() == "id")
                            {
                                uiid = attribute.InnerText;
                                break;
                            }
                        }
                    }

                    if (uiid != "")
                    {
                        // The first available filter whose Id matches, ignoring case, acts as the
                        // prototype. Its runtime type decides how the whole element is
                        // deserialized.
                        for (int i = 0; i < AvailableFilters.Filters.Count; i++)
                        {
                            if (AvailableFilters.Filters[i].Id.ToLower() == uiid.ToLower() )
                            {
                                try
                                {
                                    // XmlSerializer needs the element to match that type's XML
                                    // shape, including its root name. If it does not match,
                                    // Deserialize throws, and the catch drops just this filter
                                    // while loading goes on with the next element.
                                    XmlSerializer x = new XmlSerializer(AvailableFilters.Filters[i].GetType());

                                    string outerxml = filter.OuterXml;
                                    StringReader sr = new StringReader(outerxml);

                                    object currentfilter = x.Deserialize(sr);
                                    filter_chain.Add((TFilter)currentfilter);
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                #endregion

                #region Set filters

                // When no element could be turned into a filter, nothing is added and no message
                // is shown.
                if (filter_chain.Count > 0)
                {
                    ScaleData sd = new ScaleData();
                    sd.SetFilterChain(filter_chain);

                    UWeigh uitm = new UWeigh(UWeigh.eState.Saved);
                    // The counter is incremented before use. If it was 3, the new item gets Id
                    // "4", and without a description its label is "F 4".
                    _LastFilterId++;
                    uitm.DataType = DATA_TYPE_FILTER;
                    uitm.Id = _LastFilterId.ToString();
                    uitm.ScaleDataItem = sd;
                    if (description == "")
                    {
                        uitm.Value = "F " + _LastFilterId.ToString();
                    }
                    else
                    {
                        uitm.Value = description;
                    }
                    // Keeps the source path on the chain's data so the item knows which file it
                    // came from.
                    uitm.ScaleDataItem.DataFile = filename;
                    // Items are stacked 4 pixels apart below a 5-pixel margin.
                    // AutoScrollPosition.Y is zero or negative, so adding it turns the offset into
                    // the panel's scrolled coordinates. For example, with 2 items of height 30
                    // scrolled down by 20, the top is 5 + 68 - 20 = 53.
                    uitm.Location = new Point(3, 5 + pnlFilters.Controls.Count * (4 + uitm.Height) + pnlFilters.AutoScrollPosition.Y);
                    uitm.SelectEvent += new UWeigh.Selected(Uweigh_SelectEvent);
                    uitm.DeleteEvent += new UWeigh.Delete(Uweigh_DeleteEvent);
                    uitm.SaveEvent += new UWeigh.Save(Uitm_SaveEvent);
                    // Switches to the filters view before the item is added and selected.
                    WeighsFiltersActivate(eWeighsFiltersActive.Filters);
                    pnlFilters.Controls.Add(uitm);
                    pnlFilters.ScrollControlIntoView(uitm);
                    SelectFilterItem(uitm, true, true);
                }

                #endregion
            }
        }

        /// <summary>
        /// Gives the 1-based position in _FilterChain of the last enabled filter. Disabled entries
        /// before it still count toward that position. With enabled filters at indexes 0 and 2 of
        /// three, the result is 3. With none enabled, the result is 0 if raw data is shown,
        /// otherwise -1.
        /// </summary>
        private Int32 LastVisibleFilter()
        {
            Int32 res = -1;

            if (uchkRawData.Checked)
            {
                res = 0;
            }

            if (_FilterChain != null && _FilterChain.Count > 0)
            {
                for (int i = 0; i < _FilterChain.Count; i++)
                {
                    if (_FilterChain[i].FilterEnabled)
                    {
                        res = i + 1;
                    }
                }
            }

            return (res);
        }

        /// <summary>
        /// Counts enabled filters, ignoring their positions: enabled filters at indexes 0 and 2
        /// give 2. With none enabled, the result is 0 if raw data is shown, otherwise -1. The
        /// cursor and pan code pass this value as the filter level, where 0 means raw data.
        /// </summary>
        private Int32 LastFilterInChain()
        {
            Int32 res = -1;

            if (uchkRawData.Checked)
            {
                res = 0;
            }

            if (_FilterChain != null && _FilterChain.Count > 0)
            {
                for (int i = 0; i < _FilterChain.Count; i++)
                {
                    if (_FilterChain[i].FilterEnabled)
                    {
                        if (res < 0)
                        {
                            res = 1;
                        }
                        else
                        {
                            res++;
                        }
                    }
                }
            }

            return (res);
        }

        /// <summary>
        /// Pans the chart while the pointer is dragged. It does nothing without a selected weigh,
        /// with a negative pointer position, or when LastFilterInChain is -1. Any exception is
        /// swallowed, so a failed step just leaves the view as it was.
        /// </summary>
        private void MoveGraphic(MouseEventArgs e)
        {
            try
            {
               if (_SelectedWeigh != null && e.X >= 0 && e.Y >= 0)
               {
                    Int32 LastFilter;

                    if ((LastFilter = LastFilterInChain()) >= 0)
                    {
                        #region Weigh View

                        if (!uchkSpectrum.Checked)
                        {
                            // Both pointer values must lie inside the currently visible window,
                            // and X must not be negative, before the view is moved.
                            Double dXvalue = crtGraphic.ChartAreas[0].AxisX.PixelPositionToValue(e.X);
                            Double dYvalue = crtGraphic.ChartAreas[0].AxisY.PixelPositionToValue(e.Y);

                            Double min = crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMinimum;
                            Double mayor = crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMaximum;
                            Double min_y = crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMinimum;
                            Double mayor_y = crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMaximum;

                            if (!Double.IsNaN(dXvalue) && dXvalue >= 0 &&
                                !Double.IsNaN(dYvalue) &&
                                dXvalue >= min && dXvalue <= mayor &&
                                dYvalue >= min_y && dYvalue <= mayor_y)
                            {
                                #region Calculate graphic adjust

                                // The shift is the data distance between the pointer now and
                                // _GraphicMovePoint, the position from the previous step, which is
                                // updated at the end of this step.
                                double movex = dXvalue - crtGraphic.ChartAreas[0].AxisX.PixelPositionToValue(_GraphicMovePoint.X);
                                double movey = dYvalue - crtGraphic.ChartAreas[0].AxisY.PixelPositionToValue(_GraphicMovePoint.Y);

                                Double displayX = mayor - min;
                                Double displayY = mayor_y - min_y;

                                // On the first step of a drag, the visible ranges are captured.
                                // Later steps reuse the captured width and height, so panning
                                // keeps the zoom level even if the view changes size.
                                if (_StartMoveGraphic)
                                {
                                    _StartMoveGraphic = false;
                                    _StartGraphicMinX = min;
                                    _StartGraphicMaxX = mayor;
                                    _StartGraphicMinY = min_y;
                                    _StartGraphicMaxY = mayor_y;

                                    _CurrentGraphixMinX = min;
                                    _CurrentGraphixMinY = min_y;
                                }
                                else
                                {
                                    displayX = _StartGraphicMaxX - _StartGraphicMinX;
                                    displayY = _StartGraphicMaxY - _StartGraphicMinY;
                                }

                                // Subtracting the shift moves the window against the drag, so the
                                // content follows the pointer. With a view of 2..6 s and the
                                // pointer moved 0.5 s to the right, the new window is 1.5..5.5 s.
                                _CurrentGraphixMinX -= movex;
                                _CurrentGraphixMinY -= movey;

                                Double minx = _CurrentGraphixMinX;
                                Double maxx = minx + displayX;
                                Double miny = _CurrentGraphixMinY;
                                Double maxy = miny + displayY;

                                #endregion

                                #region Apply graphic adjust

                                // Each axis is moved on its own and only when the whole new window
                                // fits within _GraphicMinX.._GraphicMaxX (or the Y limits). A move
                                // past a limit leaves that axis where it is.
                                if (minx >= _GraphicMinX && maxx <= _GraphicMaxX)
                                {
                                    crtGraphic.ChartAreas[0].AxisX.ScaleView.Zoom(minx, maxx);
                                }

                                if (miny >= _GraphicMinY && maxy <= _GraphicMaxY)
                                {
                                    crtGraphic.ChartAreas[0].AxisY.ScaleView.Zoom(miny, maxy);
                                }

                                // Storing the pointer here makes the next call measure its shift
                                // from this point.
                                _GraphicMovePoint = new Point(e.X, e.Y);

                                #endregion
                            }

                        }

                        #endregion

                        #region Spectrum View

                        else
                        {
                            // The spectrum view uses the same pan steps on the frequency and
                            // amplitude axes.
                            Double dXvalue = crtGraphic.ChartAreas[0].AxisX.PixelPositionToValue(e.X);
                            Double dYvalue = crtGraphic.ChartAreas[0].AxisY.PixelPositionToValue(e.Y);

                            Double min = crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMinimum;
                            Double mayor = crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMaximum;
                            Double min_y = crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMinimum;
                            Double mayor_y = crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMaximum;

                            if (!Double.IsNaN(dXvalue) && dXvalue >= 0 &&
                                !Double.IsNaN(dYvalue) &&
                                dXvalue >= min && dXvalue <= mayor &&
                                dYvalue >= min_y && dYvalue <= mayor_y)
                            {
                                #region Calculate graphic adjust

                                double movex = dXvalue - crtGraphic.ChartAreas[0].AxisX.PixelPositionToValue(_GraphicMovePoint.X);
                                double movey = dYvalue - crtGraphic.ChartAreas[0].AxisY.PixelPositionToValue(_GraphicMovePoint.Y);

                                Double displayX = mayor - min;
                                Double displayY = mayor_y - min_y;

                                if (_StartMoveGraphic)
                                {
                                    _StartMoveGraphic = false;
                                    _StartGraphicMinX = min;
                                    _StartGraphicMaxX = mayor;
                                    _StartGraphicMinY = min_y;
                                    _StartGraphicMaxY = mayor_y;

                                    _CurrentGraphixMinX = min;
                                    _CurrentGraphixMinY = min_y;
                                }
                                else
                                {
                                    displayX = _StartGraphicMaxX - _StartGraphicMinX;
                                    displayY = _StartGraphicMaxY - _StartGraphicMinY;
                                }

                                _CurrentGraphixMinX -= movex;
                                _CurrentGraphixMinY -= movey;

                                Double minx = _CurrentGraphixMinX;
                                Double maxx = minx + displayX;
                                Double miny = _CurrentGraphixMinY;
                                Double maxy = miny + displayY;

                                #endregion

                                #region Apply graphic adjust

                                if (minx >= _GraphicMinX && maxx <= _GraphicMaxX)
                                {
                                    crtGraphic.ChartAreas[0].AxisX.ScaleView.Zoom(minx, maxx);
                                }

                                if (miny >= _GraphicMinY && maxy <= _GraphicMaxY)
                                {
                                    crtGraphic.ChartAreas[0].AxisY.ScaleView.Zoom(miny, maxy);
                                }

                                _GraphicMovePoint = new Point(e.X, e.Y);

                                #endregion
                            }
                        }

                        #endregion
                    }
               }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Counts selected weigh items in pnlWeighs. The exact type test skips any other control,
        /// including types derived from UWeigh.
        /// </summary>
        private Int32 GetSelectedWeighs()
        {
            Int32 res = 0;

            foreach (Control c in pnlWeighs.Controls)
            {
                if (c.GetType() == typeof(UWeigh))
                {
                    UWeigh w = (UWeigh)c;

                    if (w.IsSelected)
                    {
                        res++;
                    }
                }
            }

            return (res);
        }

        /// <summary>
        /// Returns an index into pnlWeighs.Controls, in which other controls are counted too, or -1
        /// when nothing is selected. The loop stops at the first match.
        /// </summary>
        private Int32 GetFirstSelectedWeighIndex()
        {
            Int32 res = -1;

            for (int i = 0; i < pnlWeighs.Controls.Count && res < 0; i++)
            {
                Control c = pnlWeighs.Controls[i];

                if (c.GetType() == typeof(UWeigh))
                {
                    UWeigh w = (UWeigh)c;

                    if (w.IsSelected)
                    {
                        res = i;
                    }
                }
            }

            return (res);
        }

        private UWeigh GetFirstSelectedWeigh()
        {
            UWeigh res = null;

            Int32 index = GetFirstSelectedWeighIndex();

            if (index >= 0)
            {
                Control c = pnlWeighs.Controls[index];

                if (c.GetType() == typeof(UWeigh))
                {
                    res = (UWeigh)c;
                }
            }

            return (res);
        }

        /// <summary>
        /// Gives the earliest MinTime and latest MaxTime over the selected weighs. With none
        /// selected, it returns the starting pair (Double.MaxValue, Double.MinValue), with min
        /// above max.
        /// </summary>
        private Tuple<Double, Double> GetMinMaxOverlappedTime()
        {
            Double min_time = Double.MaxValue;
            Double max_time = Double.MinValue;

            foreach (Control c in pnlWeighs.Controls)
            {
                if (c.GetType() == typeof(UWeigh))
                {
                    UWeigh w = (UWeigh)c;

                    if (w.IsSelected)
                    {
                        if (w.ScaleDataItem.MinTime < min_time)
                        {
                            min_time = w.ScaleDataItem.MinTime;
                        }

                        if (w.ScaleDataItem.MaxTime > max_time)
                        {
                            max_time = w.ScaleDataItem.MaxTime;
                        }
                    }
                }
            }

            return (new Tuple<Double, Double>(min_time, max_time));
        }

        /// <summary>
        /// Ignored while _Waiting is set. While dragging, it only pans. Otherwise it moves the
        /// cursors to the data under the pointer and hides them when no value could be shown.
        /// </summary>
        private void crtGraphic_MouseMove(object sender, MouseEventArgs e)
        {
            if (_Waiting)
            {
                return;
            }

            if (_GraphicMoving)
            {
                MoveGraphic(e);
                return;
            }

            Boolean hide = true;

            if (!uchkOverlap.Checked)
            {
                if (_SelectedWeigh != null)
                {
                    Int32 LastFilter;

                    if ((LastFilter = LastFilterInChain()) >= 0)
                    {
                        try
                        {
                            #region Weigh View

                            if (!uchkSpectrum.Checked)
                            {
                                Double dXvalue = crtGraphic.ChartAreas[0].AxisX.PixelPositionToValue(e.X);
                                Double dYvalue = crtGraphic.ChartAreas[0].AxisY.PixelPositionToValue(e.Y);

                                if (!Double.IsNaN(dXvalue) && dXvalue >= 0)
                                {
                                    #region Cursor

                                    // Rates above 1000 samples per second get a fourth decimal so
                                    // neighbouring samples show different times.
                                    String tFormat = _SelectedWeigh.ScaleDataItem.ScaleObj.Rate > 1000 ? "0.0000" : "0.000";

                                    String time_value = dXvalue.ToString(tFormat, new System.Globalization.CultureInfo("en")) + " s";
                                    // Rounds the pointer time to the nearest sample. At 1000
                                    // samples per second, 0.0123 s gives floor(12.3 + 0.5) = 12. A
                                    // negative X was rejected above, so only the upper bound needs
                                    // checking.
                                    int time_index = (int)Math.Floor(dXvalue * _SelectedWeigh.ScaleDataItem.ScaleObj.Rate + 0.5);

                                    if (time_index < _SelectedWeigh.ScaleDataItem.WeightData.GetLength(0))
                                    {
                                        _CursorIndex = time_index;

                                        Int32 decimals = _SelectedWeigh.ScaleDataItem.ScaleObj.Decimals;
                                        Int32 division = _SelectedWeigh.ScaleDataItem.ScaleObj.RangeValues[0].Division;
                                        // Shows one more decimal than the scale does. With 2
                                        // decimals, the format is "0.000".
                                        String weighFormat = "0." + new String('0', decimals + 1);
                                        string unit = _SelectedWeigh.ScaleDataItem.ScaleObj.GetUnitString();

                                        String weigh_value;
                                        if (LastFilter == 0)
                                        {
                                            // Column 1 of WeightData holds the raw weight used
                                            // when the level is 0.
                                            weigh_value = _SelectedWeigh.ScaleDataItem.WeightData[time_index, 1].ToString(weighFormat, new System.Globalization.CultureInfo("en")) + " " + unit;
                                        }
                                        else
                                        {
                                            // redondear a la división
                                            double dvalue = _SelectedWeigh.ScaleDataItem.FilteredValue(LastFilter, time_index);
                                            // Works in units of the extra decimal, adds half a
                                            // division away from zero, then truncates to a
                                            // multiple of division. With decimals 2, division 5
                                            // and a value of 1.2345: 1234.5 becomes 1235, then
                                            // 1237, then 1235, shown as 1.235. Negative values
                                            // round the same way in mirror, because integer
                                            // division truncates toward zero.
                                            dvalue = dvalue * Math.Pow(10.0, decimals + 1);
                                            int ivalue = (int)(dvalue >= 0f ? dvalue + 0.5 : dvalue - 0.5);
                                            ivalue += ivalue >= 0 ? division / 2 : -division / 2;
                                            ivalue = (ivalue / division) * division;
                                            dvalue = ivalue / Math.Pow(10.0, decimals + 1);
                                            weigh_value = dvalue.ToString(weighFormat, new System.Globalization.CultureInfo("en")) + " " + unit;
                                        }

                                        // The X cursor snaps to the sample's own time. The time
                                        // label shows the unsnapped pointer value.
                                        double time = (Double)time_index / (Double)_SelectedWeigh.ScaleDataItem.ScaleObj.Rate;

                                        crtGraphic.ChartAreas[0].CursorX.SetCursorPosition(time);
                                        if (LastFilter == 0)
                                        {
                                            crtGraphic.ChartAreas[0].CursorY.SetCursorPosition(_SelectedWeigh.ScaleDataItem.WeightData[time_index, 1]);
                                        }
                                        else
                                        {
                                            // The Y cursor follows the unrounded filtered value,
                                            // while the label shows the value rounded to the
                                            // division.
                                            crtGraphic.ChartAreas[0].CursorY.SetCursorPosition(_SelectedWeigh.ScaleDataItem.FilteredValue(LastFilter, time_index));
                                        }

                                        lblCursorValue.Text = "W " + weigh_value;
                                        lblCursorTime.Text = "T " + time_value;

                                        hide = false;
                                    }

                                    #endregion
                                }
                            }

                            #endregion

                            #region Spectrum View

                            else
                            {
                                Double dXvalue = crtGraphic.ChartAreas[0].AxisX.PixelPositionToValue(e.X);
                                Double dYvalue = crtGraphic.ChartAreas[0].AxisY.PixelPositionToValue(e.Y);

                                if (!Double.IsNaN(dXvalue) && dXvalue >= 0)
                                {
                                    String freq_value = dXvalue.ToString("0.0", new System.Globalization.CultureInfo("en")) + " Hz";
                                    int freq_index = (int)Math.Floor(dXvalue * _SelectedWeigh.ScaleDataItem.ScaleObj.NumSamples / _SelectedWeigh.ScaleDataItem.ScaleObj.Rate + 0.5);

                                    if (freq_index < _SelectedWeigh.ScaleDataItem.SpectrumData.GetLength(0))
                                    {
                                        _CursorIndex = freq_index;

                                        // With decimals fixed at 0, amplitudes show one decimal in
                                        // dB.
                                        Int32 decimals = 0;
                                        String weighFormat = "0." + new String('0', decimals + 1);
                                        string unit = "dB";

                                        String amplitud_value;
                                        if (LastFilter == 0)
                                        {
                                            amplitud_value = _SelectedWeigh.ScaleDataItem.SpectrumData[freq_index, 1].ToString(weighFormat, new System.Globalization.CultureInfo("en")) + " " + unit;
                                        }
                                        else
                                        {
                                            amplitud_value = _SelectedWeigh.ScaleDataItem.FilteredSpectrumValue(LastFilter, freq_index).ToString(weighFormat, new System.Globalization.CultureInfo("en")) + " " + unit;
                                        }

                                        double frequency = (Double)freq_index * (Double)_SelectedWeigh.ScaleDataItem.ScaleObj.Rate / (Double)_SelectedWeigh.ScaleDataItem.ScaleObj.NumSamples;

                                        crtGraphic.ChartAreas[0].CursorX.SetCursorPosition(frequency);
                                        if (LastFilter == 0)
                                        {
                                            crtGraphic.ChartAreas[0].CursorY.SetCursorPosition(_SelectedWeigh.ScaleDataItem.SpectrumData[freq_index, 1]);
                                        }
                                        else
                                        {
                                            crtGraphic.ChartAreas[0].CursorY.SetCursorPosition(_SelectedWeigh.ScaleDataItem.FilteredSpectrumValue(LastFilter, freq_index));
                                        }

                                        lblCursorValue.Text = "M " + amplitud_value;
                                        lblCursorTime.Text = "F " + freq_value;

                                        hide = false;
                                    }
                                }
                            }

                            #endregion
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            else
            {
                // In overlap mode, several traces share the chart, so only time is shown and the
                // weight label reads "W -". Snapping uses the rate of the first control in
                // pnlWeighs, whether or not it is selected.
                if (pnlWeighs.Controls.Count > 0)
                {
                    Int32 selected_weighs = GetSelectedWeighs();
                    if (selected_weighs > 0)
                    {
                        try
                        {
                            Double dXvalue = crtGraphic.ChartAreas[0].AxisX.PixelPositionToValue(e.X);

                            if (!Double.IsNaN(dXvalue) && dXvalue >= 0)
                            {
                                UWeigh w = (UWeigh)pnlWeighs.Controls[0];

                                Int32 time_index = (int)Math.Floor(dXvalue * w.ScaleDataItem.ScaleObj.Rate + 0.5);

                                Double time = (Double)time_index / (Double)w.ScaleDataItem.ScaleObj.Rate;

                                crtGraphic.ChartAreas[0].CursorX.SetCursorPosition(time);

                                String time_value = dXvalue.ToString(w.ScaleDataItem.ScaleObj.Rate > 1000 ? "0.0000" : "0.000", new System.Globalization.CultureInfo("en")) + " s";

                                lblCursorValue.Text = "W -";
                                lblCursorTime.Text = "T " + time_value;

                                hide = false;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // Also reached when a branch threw, because the catch blocks leave hide set.
            if (hide)
            {
                HideCursor();
            }
        }

        private void uchkZoomEnable_Selected(Object sender)
        {
        }

        /// <summary>
        /// Runs only when a handler is attached. A fixed alfa-trim stage with window 1 and zero
        /// average and pit is sent next to the chain. Each enabled filter from GetFilter is set to
        /// the selected real rate and initialised before its stability check. Answering No to any
        /// warning cancels the whole send.
        /// </summary>
        private void OnSendAdcFilters()
        {
            if (SendAdcFilters != null)
            {
                Int32 external_rate = ((Scale.AdcRateMap)ucboRate.Items[ucboRate.SelectedIndex]).ExternalRate;
                FilterAlfaTrim alfatrim = new TallaLin.Filters.FilterAlfaTrim();
                alfatrim.MovingAverageWindow = 1;
 				alfatrim.MovingAverageAverage = 0;
 				alfatrim.MovinAveragePit = 0;
                
 				List<TFilter> filter_chain = new List<TFilter>();
                if (_FilterChain != null && _FilterChain.Count > 0)
                {
                    for (int i = 0; i < _FilterChain.Count; i++)
                    {
                        if (_FilterChain[i].FilterEnabled)
                        {
                            TFilter new_filter = _FilterChain[i].GetFilter();
                            new_filter.SampleRate = ((Scale.AdcRateMap)ucboRate.Items[ucboRate.SelectedIndex]).RealRate;
                            new_filter.InitFilter();

                            if (!new_filter.IsStableFilter())
                            {
                                // Name[0].LanguageText fills the {0} slot of the localised
                                // warning.
                                String error = String.Format(            _Dictionary.Text("SEND_UNSTABLE_FILTER", "Warning: {0} filter could generate unstable or stuck weight, use a higher rate.|Send anyway?"), new_filter.Name[0].LanguageText);
                                if (MessageBox.Show(error, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                                {
                                    return;
                                }
                            }

                            filter_chain.Add(new_filter);
                        }
                    }
                }


                // external_rate comes from the selected rate entry, while each filter was tuned to
                // that entry's RealRate.
                SendAdcFilters(this, _ScaleObj.CurrentPlatform, external_rate, alfatrim, filter_chain);
            }
        }

        /// <summary>
        /// Raises the event only when a handler is attached, so no call is made on an empty event.
        /// </summary>
        private void OnReceiveAdcFilters()
        {
            if (ReceiveAdcFilters != null)
            {
                ReceiveAdcFilters(this);
            }
        }

        /// <summary>
        /// Builds the same alfa-trim stage and filter chain as OnSendAdcFilters, with the same
        /// stability prompt. It then checks the check settings against what the connected indicator
        /// supports before raising SendCheckConfiguration.
        /// </summary>
        private void OnSendCheckConfiguration()
        {
            if (SendCheckConfiguration != null)
            {
                Int32 external_rate = ((Scale.AdcRateMap)ucboRate.Items[ucboRate.SelectedIndex]).ExternalRate;
                FilterAlfaTrim alfatrim = new TallaLin.Filters.FilterAlfaTrim();
                alfatrim.MovingAverageWindow = 1;
                alfatrim.MovingAverageAverage = 0;
                alfatrim.MovinAveragePit = 0;

                List<TFilter> filter_chain = new List<TFilter>();
                if (_FilterChain != null && _FilterChain.Count > 0)
                {
                    for (int i = 0; i < _FilterChain.Count; i++)
                    {
                        if (_FilterChain[i].FilterEnabled)
                        {
                            TFilter new_filter = _FilterChain[i].GetFilter();
                            new_filter.SampleRate = ((Scale.AdcRateMap)ucboRate.Items[ucboRate.SelectedIndex]).RealRate;
                            new_filter.InitFilter();

                            if (!new_filter.IsStableFilter())
                            {
                                String error = String.Format(_Dictionary.Text("SEND_UNSTABLE_FILTER", "Warning: {0} filter could generate unstable or stuck weight, use a higher rate.|Send anyway?"), new_filter.Name[0].LanguageText);
                                if (MessageBox.Show(error, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                                {
                                    return;
                                }
                            }

                            filter_chain.Add(new_filter);
                        }
                    }
                }

                // When the indicator cannot compute a reference weight, three settings are
                // rejected in order. Each rejection shows an error and sends nothing.
                if (!_ScaleObj.CheckRefWeightComputation)
                {
                    #region Check old indicator check mode

                    // Old indicator firmware do not support compute reference weight, 
                    // an error will be shown if we request that

                    if (_CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsLow || _CheckSettings.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsHigh)
                    {
                        MessageBox.Show(_Dictionary.Text("CHECK_MODE_NOT_ALLOWED", "Check working mode not allowed with the connected indicator"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    #endregion

                    #region Check old indicator start ref weight

                    // Old indicator firmware do not support compute reference weight, 
                    // an error will be shown if we request that

                    if (_CheckSettings.StartWeightRefMode != TallaLin.Scale.CheckSettings.eStartWeightRefMode.None)
                    {
                        MessageBox.Show(_Dictionary.Text("STARTREF_MODE_NOT_ALLOWED", "Reference weight computation not allowed with the connected indicator"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    #endregion

                    #region Check old indicator autozero

                    // Any nonzero autozero range or time is rejected, even if the other one is
                    // zero.
                    if (_CheckSettings.AutoZeroRange != 0 || _CheckSettings.AutoZeroTime != 0)
                    {
                        MessageBox.Show(_Dictionary.Text("AUTOZERO_NOT_ALLOWED", "Autozero not allowed with the connected indicator"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    #endregion
                }

                // _CheckSettings goes out together with the filters, so a passing send carries the
                // whole check configuration.
                SendCheckConfiguration(this, external_rate, alfatrim, filter_chain, _CheckSettings);
            }
        }

        private void OnReceiveCheckConfiguration()
        {
            if (ReceiveCheckConfiguration != null)
            {
                ReceiveCheckConfiguration(this);
            }
        }

        private void OnStartComputation()
        {
            if (StartComputation != null)
            {
                StartComputation(this);
            }
        }

        private void OnEndComputation()
        {
            if (EndComputation != null)
            {
                EndComputation(this);
            }
        }

        /// <summary>
        /// Receive asks for check configuration on check applications and for ADC filters
        /// otherwise, mirroring btnSend_Click.
        /// </summary>
        private void btnReceive_Click(object sender, EventArgs e)
        {
            if (_Waiting)
            {
                return;
            }

            if (_ScaleObj.CheckApplication)
            {
                OnReceiveCheckConfiguration();
            }
            else
            {
                OnReceiveAdcFilters();
            }
        }

        /// <summary>
        /// Spectrum mode needs a selected weigh. Without one, the box is unchecked again. Overlap
        /// is disabled while the spectrum is shown, since the overlap cursor path handles time
        /// only.
        /// </summary>
        private void uchkSpectrum_Selected(Object sender)
        {
            if (_Waiting)
            {
                return;
            }

            if (_SelectedWeigh != null)
            {
                ApplyFilters();
                uchkOverlap.Enabled = !uchkSpectrum.Checked;
            }
            else
            {
                uchkSpectrum.Checked = false;
            }
        }

        private Boolean FiltersOk()
        {
            Boolean res = true;

            return (res);
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            if (_Waiting)
            {
                return;
            }
 
            if (_ScaleObj.CheckApplication)
            {
                OnSendCheckConfiguration();
            }
            else
            {
                OnSendAdcFilters();
            }
        }

        /// <summary>
        /// Saves the current enabled chain as a new filter item. The rate comes from the first
        /// selected weigh in overlap mode, or from _SelectedWeigh otherwise. Nothing happens
        /// without such a weigh or without a _FilterChain.
        /// </summary>
        private void btnSaveFilter_Click(object sender, EventArgs e)
        {
            if (_FilterChain != null && _FilterChain.Count > 0)
            {
                Int32 num_filters = 0;
                UWeigh w = null;
                Int32 rate;

                if (uchkOverlap.Checked)
                {
                    for (int i = 0; i < pnlWeighs.Controls.Count; i++)
                    {
                        if (pnlWeighs.Controls[i].GetType() == typeof(UWeigh))
                        {
                            UWeigh weigh = (UWeigh)pnlWeighs.Controls[i];

                            if (weigh.IsSelected)
                            {
                                w = weigh;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    w = _SelectedWeigh;
                }

                if (w == null)
                {
                    return;
                }

                rate = w.ScaleDataItem.ScaleObj.Rate;

                List<TFilter> filter_chain = new List<TFilter>();

                // The saved chain always starts with an alfa-trim stage at the weigh's rate, set
                // like the one sent to the indicator.
                TFilter alfatrim = new FilterAlfaTrim();
                
                ((FilterAlfaTrim)alfatrim).MovingAverageWindow = 1;
 				((FilterAlfaTrim)alfatrim).MovingAverageAverage = 0;
 				((FilterAlfaTrim)alfatrim).MovinAveragePit = 0;
                alfatrim.SampleRate = rate;

                filter_chain.Add(alfatrim);

                for (int i = 0; i < _FilterChain.Count; i++)
                {
                    if (_FilterChain[i].FilterEnabled)
                    {
                        num_filters++;
                        // Rate and Index are set on the object returned by CloneObject.Clone
                        // rather than on the result of GetFilter. Index is taken from the entry's
                        // linked filter.
                        TFilter new_filter = TallaLin.Util.CloneObject.Clone<TFilter>(_FilterChain[i].GetFilter());
                        new_filter.SampleRate = rate;
                        new_filter.Index = _FilterChain[i].LinkedFilter.Index;
                        filter_chain.Add(new_filter);
                    }
                }

                // num_filters counts only enabled filters, not the alfa-trim stage, so a chain
                // holding just that stage is refused.
                if (num_filters == 0)
                {
                    MessageBox.Show(_Dictionary.Text("NO_FILTERS", "No set filters"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                ScaleData sd = new ScaleData();
                sd.SetFilterChain(filter_chain);

                // Unlike a loaded file, this item is created in the Recorded state, always
                // labelled "F n", has no DataFile, and is selected with both flags false.
                UWeigh uitm = new UWeigh(UWeigh.eState.Recorded);
                _LastFilterId++;
                uitm.DataType = DATA_TYPE_FILTER;
                uitm.Id = _LastFilterId.ToString();
                uitm.ScaleDataItem = sd;
                uitm.Value = "F " + _LastFilterId.ToString();
                // Uses the same vertical stacking as loaded filter items, so both kinds share one
                // column in pnlFilters.
                uitm.Location = new Point(3, 5 + pnlFilters.Controls.Count * (4 + uitm.Height) + pnlFilters.AutoScrollPosition.Y);
                uitm.SelectEvent += new UWeigh.Selected(Uweigh_SelectEvent);
                uitm.DeleteEvent += new UWeigh.Delete(Uweigh_DeleteEvent);
                uitm.SaveEvent += new UWeigh.Save(Uitm_SaveEvent);
                WeighsFiltersActivate(eWeighsFiltersActive.Filters);
                pnlFilters.Controls.Add(uitm);
                pnlFilters.ScrollControlIntoView(uitm);

                SelectFilterItem(uitm, false, false);
            }
        }

        #endregion
    }
}
