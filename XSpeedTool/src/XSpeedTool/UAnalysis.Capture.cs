/*
 * Drives the capture side of the analysis panel: it fills and localizes the labels, check boxes
 * and capture-type combo, applies a JSON style string to the controls, and validates and starts or
 * stops a capture. The capture combo's selected index is cast straight to Capture.eCapturetype, so
 * the order of items added in LoadTexts decides which capture each entry means. SetCapture shows
 * or hides the start and stop boxes for the chosen type. It runs from LoadTexts, from the combo's
 * selection handler and from SetScaleParams, which also stores the _ScaleObj used for unit labels
 * and photocell checks. A capture click validates into _CaptureType, _CaptureData1 and
 * _Capturedata2, resets the chart in PrepareForCapture, then raises StartCapture with those three
 * values. SetStyle stores the regular _ToolButtonsFont that WeighsFiltersActivate later swaps with
 * a bold copy.
 */
using AForge;
using TallaLin;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace XSpeedTool
{

    /// <summary>
    /// Controller of Analysis of indicator weight
    /// </summary>
    public partial class UAnalysis : UTool
    {

        // ===========================================================
        // ============================================ Private

        /// <summary>
        /// 
        /// </summary>
        private void SetCapture()
        {
            // With nothing selected the index is -1, which would not name a capture type, so the
            // input boxes are left as they are.
            if (ucboCapture.SelectedIndex < 0) return;

            // The index is taken as the enum value, so the position of each entry added in
            // LoadTexts must match its Capture.eCapturetype value.
            Capture.eCapturetype capturetype = (Capture.eCapturetype)ucboCapture.SelectedIndex;
            // An index that matches no case below leaves the visibility of the labels and boxes
            // unchanged.
            switch (capturetype)
            {
                // These types need no numeric input; CheckCaptureSettings stores zero for both
                // capture values, so both boxes are hidden.
                case XSpeedTool.Capture.eCapturetype.StartStop:
                case XSpeedTool.Capture.eCapturetype.Triggers_2Photocells_High:
                case XSpeedTool.Capture.eCapturetype.Triggers_2Photocells_Low:
                    lblStart.Visible = false;
                    utxtStart.Visible = false;
                    lblStop.Visible = false;
                    utxtStop.Visible = false;
                    break;

                // Time-based types use only the start box, read as a whole number of seconds by
                // CheckCaptureSettings; the label becomes the localized "Time (s)".
                case XSpeedTool.Capture.eCapturetype.Time:
                case XSpeedTool.Capture.eCapturetype.Time_2Photocells_High:
                case XSpeedTool.Capture.eCapturetype.Time_2Photocells_Low:
                    lblStart.Visible = true;
                    lblStart.Text = _Dictionary.Text("CAPTURE_TIME", "Time") + " (s)";
                    utxtStart.Visible = true;
                    lblStop.Visible = false;
                    utxtStop.Visible = false;
                    break;

                // Trigger types need a start and a stop weight, so both boxes are shown and both
                // labels carry the scale unit.
                case XSpeedTool.Capture.eCapturetype.Triggers_Loading_Pulse:
                case XSpeedTool.Capture.eCapturetype.Triggers_Loading_Step:
                case XSpeedTool.Capture.eCapturetype.Triggers_Unloading_Step:
                case XSpeedTool.Capture.eCapturetype.Triggers_Unloading_Pulse:
                    // The unit stays empty until a scale is set; SetScaleParams runs SetCapture
                    // again so the labels pick it up. If GetUnitString returns "kg", the labels
                    // read "Start (kg)" and "Stop (kg)".
                    string unit = "";
                    if (_ScaleObj != null)
                    {
                        unit = " (" + _ScaleObj.GetUnitString() + ")";
                    }
                    lblStart.Visible = true;
                    lblStart.Text = _Dictionary.Text("CAPTURE_TRIGGER_ON", "Start") + unit;
                    utxtStart.Visible = true;
                    lblStop.Visible = true;
                    lblStop.Text = _Dictionary.Text("CAPTURE_TRIGGER_OFF", "Stop") + unit;
                    utxtStop.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="totalchannels"></param>
        private void LoadRates(int totalchannels)
        {
            // Asks the board's converter which rates it offers for the given number of channels
            // and wraps each as an AdcRateMap of nominal and real rate.
            TallaLin.Hardware.ADConverter adc = _Board.Adc;
            TallaLin.Hardware.ADConverter.CAdcRate[] rates = adc.AvailableRatesMultiChmode(totalchannels);
            Scale.AdcRateMap[] rates_map = new Scale.AdcRateMap[rates.Length];
            for (int ix = 0; ix < rates.Length; ix++)
            {
                rates_map[ix] = new Scale.AdcRateMap(rates[ix].NominalRate, rates[ix].RealRate);
            }
            // The rate combo is rebuilt from scratch, so any earlier selection is lost and the
            // first rate is selected afterwards.
            ucboRate.Items.Clear();
            for (int ix = 0; ix < rates.Length; ix++)
            {
                ucboRate.Items.Add(rates_map[ix]);
            }
            ucboRate.UpdateList();
            ucboRate.SelectedIndex = 0;
        }

        // ===========================================================
        // ============================================ Public

        /// <summary>
        /// Loads texts and dates
        /// </summary>
        public override void LoadTexts()
        {
            // Tab title
            lblTitle.Text = _Dictionary.Text("ANALYSIS", "Analysis");

            // Labels
            lblMaxWeigh.Text = _Dictionary.Text("MAX", "Max") + " -";
            // The "e" label is not looked up in the dictionary and keeps this fixed text in every
            // language.
            lblEWeigh.Text = "e -";
            lblWeighRate.Text = _Dictionary.Text("RATE", "Rate") + " -";

            // UChecks
            uchkRawData.TextValue = _Dictionary.Text("UNFILTERED", "Raw data");
            uchkLastFilterOnly.TextValue = _Dictionary.Text("LAST_FILTERED", "Last filter only");
            uchkSpectrum.TextValue = _Dictionary.Text("SPECTRUM", "Spectrum");
            uchkOverlap.TextValue = _Dictionary.Text("OVERLAP", "Overlap");
            uchkSelection.TextValue = _Dictionary.Text("ENABLE_SELECTION", "Enable selection");

            // Substitle texts
            lblDataAcquisition.Text = _Dictionary.Text("DATA_ACQUISITION", "Data acquisition");
            lblFilters.Text = _Dictionary.Text("FILTERS", "Filters");
            lblMeasurement.Text = _Dictionary.Text("MEASUREMENT", "Measurement");
            lblRate.Text = _Dictionary.Text("RATE", "Rate");


            // UCombos
            int selected = 0;
            // Keeps the current capture choice across a language change; on the first call the
            // list is empty, so entry 0 (start/stop) is selected.
            if (ucboCapture.Items.Count > 0)
            {
                selected = ucboCapture.SelectedIndex;
            }
            // EventDisabled is set around the rebuild, and SetCapture is called once after it is
            // cleared, so the input boxes match the restored selection.
            ucboCapture.EventDisabled = true;
            ucboCapture.Items.Clear();
            // Entries must stay in this order: the selected index is cast to Capture.eCapturetype
            // in SetCapture and CheckCaptureSettings.
            ucboCapture.Items.Add(_Dictionary.Text("CAPTURE_START_STOP", "Start/stop"));
            ucboCapture.Items.Add(_Dictionary.Text("CAPTURE_TIME", "Time"));
            ucboCapture.Items.Add(_Dictionary.Text("CAPTURE_TRIGGERS_LOAD_PULSE", "Triggers load pulse"));
            ucboCapture.Items.Add(_Dictionary.Text("CAPTURE_TRIGGERS_LOAD_STEP", "Triggers load step"));
            ucboCapture.Items.Add(_Dictionary.Text("CAPTURE_TRIGGERS_UNLOAD_STEP", "Triggers unload step"));
            ucboCapture.Items.Add(_Dictionary.Text("CAPTURE_TRIGGERS_UNLOAD_PULSE", "Triggers unload pulse"));
            ucboCapture.Items.Add(_Dictionary.Text("CAPTURE_TRIGGERS_PHOTOCELLS_H", "Triggers photocells high"));
            ucboCapture.Items.Add(_Dictionary.Text("CAPTURE_TRIGGERS_PHOTOCELLS_L", "Triggers photocells low"));
            ucboCapture.Items.Add(_Dictionary.Text("CAPTURE_TIME_PHOTOCELLS_H", "Time photocells high"));
            ucboCapture.Items.Add(_Dictionary.Text("CAPTURE_TIME_PHOTOCELLS_L", "Time photocells low"));
            ucboCapture.UpdateList();
            ucboCapture.SelectedIndex = selected;
            ucboCapture.EventDisabled = false;
            SetCapture();

            // Buttons
            btnCapture.Text = _Dictionary.Text("START_CAPTURE", "Start capture");
            btnRefresh.Text = _Dictionary.Text("REFRESH", "Refresh");
            btnSend.Text = _Dictionary.Text("SEND", "Send");
            btnReceive.Text = _Dictionary.Text("RECEIVE", "Receive");
            btnWeighs.Text = _Dictionary.Text("WEIGHS", "Weighs");
            btnFilters.Text = _Dictionary.Text("FILTERS", "Filters");
            btnClearSelection.Text = _Dictionary.Text("CLEAR", "Clear");
            lblExpand.Text = _Dictionary.Text("EXPAND", "Expand");
            lblNarrow.Text = _Dictionary.Text("NARROW", "Narrow");
            lblMove.Text = _Dictionary.Text("MOVE", "Move");
        }

        /// <summary>
        /// 
        /// </summary>
        public override void ReloadTexts()
        {
            // The base texts are reloaded first; then the four filter captions and the names
            // stored in _Filters are localized.
            base.ReloadTexts();

            uFilter1.FilterType = _Dictionary.Text("COARSE", "Coarse");
            uFilter1.FilterHelp = _Dictionary.Text("COARSE_HELP", "Filters vibrations");

            uFilter2.FilterType = _Dictionary.Text("FINE", "Fine");
            uFilter2.FilterHelp = _Dictionary.Text("FINE_HELP", "Flattens the wave");

            // The translated text must keep the {0} placeholder. With the default text, uFilter3
            // shows "Selective 1" and uFilter4 "Selective 2"; String.Format throws FormatException
            // if a translation has unbalanced braces.
            String selective = _Dictionary.Text("SELECTIVE", "Selective {0}");
            String selective_help = _Dictionary.Text("SELECTIVE_HELP", "Removes noise");

            uFilter3.FilterType = String.Format(selective, "1");
            uFilter3.FilterHelp = selective_help;

            uFilter4.FilterType = String.Format(selective, "2");
            uFilter4.FilterHelp = selective_help;


            // Each filter's Name is replaced by one LanguagePair with an empty language key. Ids
            // other than LP, KL and NT keep their names, and NT filters are numbered in list
            // order: Ids [LP, NT, KL, NT] become Coarse, Selective 1, Fine, Selective 2.
            if (_Filters != null && _Filters.Count > 0)
            {
                int selective_ix = 1;
                for (int ix = 0; ix < _Filters.Count; ix++)
                {
                    switch (_Filters[ix].Id)
                    {
                        case "LP":
                            _Filters[ix].Name = new List<TallaLin.Dictionary.LanguagePair>()
                            {
                                new TallaLin.Dictionary.LanguagePair("", _Dictionary.Text("COARSE", "Coarse"))
                            };
                            break;

                        case "KL":
                            _Filters[ix].Name = new List<TallaLin.Dictionary.LanguagePair>()
                            {
                                new TallaLin.Dictionary.LanguagePair("", _Dictionary.Text("FINE", "Fine"))
                            };
                            break;

                        case "NT":
                            _Filters[ix].Name = new List<TallaLin.Dictionary.LanguagePair>()
                            {
                                new TallaLin.Dictionary.LanguagePair("",
                                String.Format(selective, selective_ix.ToString()))
                            };
                            selective_ix += 1;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string DefaultStyle()
        {
            // Builds the default style as JSON text by concatenation; each key must match the
            // AnalysisStyle member that SetStyle reads, including the spelling "titles_fon_size".
            string style = "";

            style += "{";
            style += "\"tool_font\": \"" + "conthrax-sb" + "\",";
            style += "\"tool_font_size\": " + (12).ToString() + ",";
            style += "\"tool_font_color\": \"" + "#000000" + "\",";

            style += "\"texts_font\": \"" + "NotoSans-Regular" + "\",";
            style += "\"texts_font_color\": \"" + "#000000" + "\",";
            // Written as a literal so the number keeps a dot whatever the current culture;
            // (9.75).ToString() would give "9,75" under a comma-decimal culture and break the
            // JSON.
            style += "\"texts_font_size\": " + "9.75" + ",";

            style += "\"titles_font\": \"" + "conthrax-sb" + "\",";
            style += "\"titles_fon_size\": " + (10).ToString() + ",";
            style += "\"titles_font_color\": \"" + "#ffffff" + "\",";

            style += "\"tool_buttons_font\": \"" + "NotoSans-Regular" + "\",";
            style += "\"tool_buttons_font_size\": " + (10).ToString() + ",";

            style += "\"manage_buttons_font\": \"" + "conthrax-sb" + "\",";
            // The last member has no trailing comma, as JSON requires; a key added after it must
            // add the comma.
            style += "\"manage_buttons_font_size\": " + (10).ToString();
            style += "}";

            return style;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cssstyle"></param>
        /// <param name="style_directory"></param>
        /// <param name="custom_fonts"></param>
        public override void SetStyle(string cssstyle = "", string style_directory = "", TallaLin.Util.CustomFonts custom_fonts = null)
        {
            // The base style is applied first. The panel-specific part runs only for a non-empty
            // style string; with an empty one, only the bold-button step at the end runs.
            base.SetStyle(cssstyle, style_directory, custom_fonts);

            if (cssstyle != "")
            {
                bool result;
                // Parse success comes back in result, and the same flag is then carried through
                // every later step, so one failure stops every later font lookup and blocks all
                // the assignments below.
                AnalysisStyle style = Style.ParseStyle<AnalysisStyle>(cssstyle, null, out result);

                if (result)
                {
                    Font tool_font = null;
                    bool tool_font_ok = false;
                    Color tool_font_color = Color.Black;

                    if (result)
                    {
                        // GetFont gets the font name, requested size, lblTitle's current size cast
                        // to int (9.75 becomes 9) and color text. It returns the font, a flag
                        // telling whether the color may be used, and the color.
                        result = Style.GetFont(style.tool_font, style.tool_font_size, (int)lblTitle.Font.Size, style.tool_font_color,
                            out tool_font, out tool_font_ok, out tool_font_color, custom_fonts);
                    }


                    Image tool_image = null;


                    // The image is loaded from style_directory joined with a backslash. A missing
                    // file is skipped without failing; only an exception while loading clears
                    // result. This step does not check result, so it runs even after a failed font
                    // lookup.
                    if (style.tool_image != "")
                    {
                        if (System.IO.File.Exists(style_directory + "\\" + style.tool_image))
                        {
                            try
                            {
                                Bitmap image = new Bitmap(style_directory + "\\" + style.tool_image);
                                tool_image = image;
                            }
                            catch (Exception)
                            {
                                result = false;
                            }
                        }
                    }


                    // Text fonts use lblStart's current size as the size argument; the result is
                    // applied to the value labels, check-box and combo labels and both input
                    // boxes.
                    Font texts_font = null;
                    bool texts_font_ok = false;
                    Color texts_font_color = Color.Black;

                    if (result)
                    {
                        result = Style.GetFont(style.texts_font, style.texts_font_size, (int)lblStart.Font.Size, style.texts_font_color,
                            out texts_font, out texts_font_ok, out texts_font_color, custom_fonts);
                    }


                    Font titles_font = null;
                    bool titles_font_ok = false;
                    Color titles_font_color = Color.Black;

                    if (result)
                    {
                        result = Style.GetFont(style.titles_font, style.titles_fon_size, (int)lblDataAcquisition.Font.Size, style.titles_font_color,
                            out titles_font, out titles_font_ok, out titles_font_color, custom_fonts);
                    }


                    // -1 marks "no title back color". A non-empty value that GetInteger cannot
                    // read clears result; this step also runs whatever result already was.
                    int titles_color_value = -1;

                    if (style.titles_backcolor != "")
                    {
                        if (!Style.GetInteger(style.titles_backcolor, out titles_color_value))
                        {
                            result = false;
                        }
                    }


                    Font tool_buttons_font = null;
                    bool tool_buttons_font_ok = false;
                    Color tool_buttons_font_color = Color.Black;

                    if (result)
                    {
                        result = Style.GetFont(style.tool_buttons_font, style.tool_buttons_font_size, (int)btnCapture.Font.Size, style.tool_buttons_color,
                            out tool_buttons_font, out tool_buttons_font_ok, out tool_buttons_font_color, custom_fonts);
                    }


                    // Same rule as the title back color: -1 means the tool buttons keep their back
                    // color, and text that GetInteger cannot read fails the whole style.
                    int tool_buttons_color_value = -1;

                    if (style.tool_buttons_backcolor != "")
                    {
                        if (!Style.GetInteger(style.tool_buttons_backcolor, out tool_buttons_color_value))
                        {
                            result = false;
                        }
                    }


                    Font manage_buttons_font = null;
                    bool manage_buttons_font_ok = false;
                    Color manage_buttons_font_color = Color.Black;

                    if (result)
                    {
                        // Manage-button fonts take btnSend's current size as the size argument;
                        // this style sets only their font and text color, while EnableCommands
                        // sets their back color.
                        result = Style.GetFont(style.manage_buttons_font, style.manage_buttons_font_size, (int)btnSend.Font.Size, style.manage_buttons_color,
                            out manage_buttons_font, out manage_buttons_font_ok, out manage_buttons_font_color, custom_fonts);
                    }


                    // Nothing below is applied unless every earlier step succeeded; within that,
                    // each font is set only when non-null and each color only when its ok flag is
                    // set.
                    if (result)
                    {
                        if (tool_font != null)
                        {
                            lblTitle.Font = tool_font;
                        }
                        // The title color is applied only when GetFont reported the color as
                        // usable.
                        if (tool_font_ok)
                        {
                            if (tool_font_color != null)
                            {
                                lblTitle.ForeColor = tool_font_color;
                            }
                        }
                        if (tool_image != null)
                        {
                            picTool.Image = tool_image;
                        }


                        if (texts_font != null)
                        {
                            lblMaxWeigh.Font = texts_font;
                            lblEWeigh.Font = texts_font;
                            lblWeighRate.Font = texts_font;
                            lblCursorValue.Font = texts_font;
                            lblCursorTime.Font = texts_font;
                            lblStart.Font = texts_font;
                            lblStop.Font = texts_font;
                            lblRate.Font = texts_font;
                            lblRateUnit.Font = texts_font;
                            uchkRawData.TextLabel.Font = texts_font;
                            uchkLastFilterOnly.TextLabel.Font = texts_font;
                            uchkSpectrum.TextLabel.Font = texts_font;
                            ucboCapture.TextLabel.Font = texts_font;
                            ucboRate.TextLabel.Font = texts_font;
                            utxtStart.TextBoxObj.Font = texts_font;
                            utxtStop.TextBoxObj.Font = texts_font;
                        }
                        if (texts_font_ok)
                        {
                            if (texts_font_color != null)
                            {
                                lblMaxWeigh.ForeColor = texts_font_color;
                                lblEWeigh.ForeColor = texts_font_color;
                                lblWeighRate.ForeColor = texts_font_color;
                                lblStart.ForeColor = texts_font_color;
                                lblStop.ForeColor = texts_font_color;
                                lblRate.ForeColor = texts_font_color;
                                lblRateUnit.ForeColor = texts_font_color;
                                uchkRawData.TextLabel.ForeColor = texts_font_color;
                                uchkLastFilterOnly.TextLabel.ForeColor = texts_font_color;
                                uchkSpectrum.TextLabel.ForeColor = texts_font_color;
                                ucboCapture.TextLabel.ForeColor = texts_font_color;
                                ucboRate.TextLabel.ForeColor = texts_font_color;
                                utxtStart.TextBoxObj.ForeColor = texts_font_color;
                                utxtStop.TextBoxObj.ForeColor = texts_font_color;
                            }
                        }

                        // Title color and back color are nested under the font check, so a style
                        // that gives a title back color without a usable title font changes no
                        // title colors.
                        if (titles_font != null)
                        {
                            lblDataAcquisition.Font = titles_font;
                            lblFilters.Font = titles_font;
                            lblMeasurement.Font = titles_font;
                            if (titles_font_ok)
                            {
                                lblDataAcquisition.ForeColor = titles_font_color;
                                lblFilters.ForeColor = titles_font_color;
                                lblMeasurement.ForeColor = titles_font_color;
                            }
                            if (titles_color_value >= 0)
                            {
                                // FromArgb(int) takes the alpha from the top byte, so a value like
                                // 0x336699 would be fully transparent; re-wrapping with alpha 255
                                // makes it opaque with the same red, green and blue.
                                lblDataAcquisition.BackColor = Color.FromArgb(255, Color.FromArgb(titles_color_value));
                                lblFilters.BackColor = Color.FromArgb(255, Color.FromArgb(titles_color_value));
                                lblMeasurement.BackColor = Color.FromArgb(255, Color.FromArgb(titles_color_value));
                            }
                        }


                        if (tool_buttons_font != null)
                        {
                            btnCapture.Font = tool_buttons_font;
                            btnRefresh.Font = tool_buttons_font;
                            btnWeighs.Font = tool_buttons_font;
                            btnFilters.Font = tool_buttons_font;
                            btnClearSelection.Font = tool_buttons_font;
                        }
                        if (tool_buttons_font_ok)
                        {
                            btnCapture.ForeColor = tool_buttons_font_color;
                            btnRefresh.ForeColor = tool_buttons_font_color;
                            btnWeighs.ForeColor = tool_buttons_font_color;
                            btnFilters.ForeColor = tool_buttons_font_color;
                            btnClearSelection.ForeColor = tool_buttons_font_color;
                        }
                        // The tool-button back color is applied on its own, even when no
                        // tool-button font was given.
                        if (tool_buttons_color_value >= 0)
                        {
                            btnCapture.BackColor = Color.FromArgb(255, Color.FromArgb(tool_buttons_color_value));
                            btnRefresh.BackColor = Color.FromArgb(255, Color.FromArgb(tool_buttons_color_value));
                            btnWeighs.BackColor = Color.FromArgb(255, Color.FromArgb(tool_buttons_color_value));
                            btnFilters.BackColor = Color.FromArgb(255, Color.FromArgb(tool_buttons_color_value));
                            btnClearSelection.BackColor = Color.FromArgb(255, Color.FromArgb(tool_buttons_color_value));
                        }


                        if (manage_buttons_font != null)
                        {
                            btnSend.Font = manage_buttons_font;
                            btnReceive.Font = manage_buttons_font;
                        }
                        if (manage_buttons_font_ok)
                        {
                            btnSend.ForeColor = manage_buttons_font_color;
                            btnReceive.ForeColor = manage_buttons_font_color;
                        }
                    }
                }
            }

            // Para remarcar el sleccionado
            this._ToolButtonsFont = btnWeighs.Font;
            // _ToolButtonsFont holds the regular button font; btnWeighs starts as the selected
            // button in bold, and WeighsFiltersActivate later swaps bold and regular copies based
            // on this stored font.
            this.btnWeighs.Font = new Font(_ToolButtonsFont.FontFamily, _ToolButtonsFont.Size, FontStyle.Bold);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="enable"></param>
        /// <param name="islegal"></param>
        public override void EnableCommands(bool enable, bool islegal)
        {
            // Control buttons
            if (_IsDemo)
            {
                // In demo mode Send is always disabled and gray, whatever enable is.
                btnSend.Enabled = false;
                btnSend.BackColor = System.Drawing.Color.DarkGray;
            }
            else
            {
                btnSend.Enabled = enable;
            }

            btnReceive.Enabled = enable;

            // Capture can only be enabled when commands are enabled and _CaptureEnabled is set;
            // disabling commands always disables it.
            if (!enable)
            {
                btnCapture.Enabled = enable;
            }
            else
            {
                if (_CaptureEnabled)
                {
                    btnCapture.Enabled = enable;
                }
                else
                {
                    btnCapture.Enabled = false;
                }
            }

            Color btn_backcolor;

            // Black marks enabled and dark gray disabled; Send keeps its demo gray, and the
            // capture button's colors are left to the capture state methods.
            if (enable)
            {
                btn_backcolor = Color.Black;
            }
            else
            {
                btn_backcolor = Color.DarkGray;
            }
            if (!_IsDemo)
            {
                btnSend.BackColor = btn_backcolor;
            }
            btnReceive.BackColor = btn_backcolor;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selected_index"></param>
        private void ucboCapture_SelectionChanged(object sender, int selected_index)
        {
            // Reruns SetCapture so the start and stop boxes follow the newly chosen capture type.
            SetCapture();
        }

        /// <summary>
        /// Sets scale parameters to visualization (rate and other info)
        /// </summary>
        /// <param name="scale"></param>
        public void SetScaleParams(Scale scale)
        {
            // A null scale is ignored and the previous _ScaleObj is kept. Otherwise a clone is
            // stored and SetCapture refreshes the unit shown on the trigger labels.
            if (scale != null)
            {
                _ScaleObj = scale.Clone();
                SetCapture();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="item"></param>
        private void WeighsFiltersActivate(eWeighsFiltersActive item)
        {
            // Records the active tab, shows only its panel and gives its button the selected
            // colors and a bold copy of _ToolButtonsFont. The other button gets the unselected
            // colors and the regular font. _ToolButtonsFont must already be set by SetStyle, or
            // reading FontFamily throws.
            _WeighsFiltersActive = item;

            switch (item)
            {
                case eWeighsFiltersActive.Weighs:
                    this.pnlWeighs.Visible = true;
                    this.pnlFilters.Visible = false;

                    btnWeighs.BackColor = BackButtonSelected;
                    btnWeighs.ForeColor = ForeButtonSelected;
                    this.btnWeighs.Font = new Font(_ToolButtonsFont.FontFamily, _ToolButtonsFont.Size, FontStyle.Bold);

                    this.btnFilters.BackColor = BackButtonUnselected;
                    this.btnFilters.ForeColor = ForeButtonUnselected;
                    this.btnFilters.Font = this._ToolButtonsFont;
                    break;

                case eWeighsFiltersActive.Filters:
                    this.pnlWeighs.Visible = false;
                    this.pnlFilters.Visible = true;

                    btnWeighs.BackColor = BackButtonUnselected;
                    btnWeighs.ForeColor = ForeButtonUnselected;
                    this.btnWeighs.Font = this._ToolButtonsFont;

                    this.btnFilters.BackColor = BackButtonSelected;
                    this.btnFilters.ForeColor = ForeButtonSelected;
                    this.btnFilters.Font = new Font(_ToolButtonsFont.FontFamily, _ToolButtonsFont.Size, FontStyle.Bold);
                    break;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWeighs_Click(object sender, EventArgs e)
        {
            // Clicks are ignored while _Waiting is set.
            if (_Waiting) return;
            WeighsFiltersActivate(eWeighsFiltersActive.Weighs);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFilters_Click(object sender, EventArgs e)
        {
            // Same _Waiting guard as the weighs button; otherwise it switches to the filters
            // panel.
            if (_Waiting) return;
            WeighsFiltersActivate(eWeighsFiltersActive.Filters);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCapture_Click(object sender, EventArgs e)
        {
            // While _Waiting is set, a capture click changes no state.
            if (_Waiting) return;

            // Set on every click that gets past the _Waiting guard, before the state is examined,
            // whatever the switch below then does.
            this._IgnoreCheckSettings = true;

            // Only Idle and Capturing react; a click while the state is StartCapture or
            // StopCapture does nothing, so repeated clicks during a transition raise no second
            // event.
            switch (this._CaptureState)
            {
                case eCaptureState.Idle:
                    // Failed validation leaves the state Idle and the chart untouched; the message
                    // and focus were already handled in CheckCaptureSettings.
                    if (!CheckCaptureSettings()) break;

                    // The chart and data buffer are reset before the start event is raised, so
                    // they are ready when the handler starts sending samples.
                    this.PrepareForCapture();
                    // The state moves to StartCapture even when no StartCapture handler is
                    // attached; a refused start sets it back to Idle.
                    _CaptureState = eCaptureState.StartCapture;
                    this.OnStartCapture();
                    break;

                case eCaptureState.Capturing:
                    // The stop request is raised first and the state moves to StopCapture
                    // afterwards.
                    this.OnStopCapture();
                    _CaptureState = eCaptureState.StopCapture;
                    break;
            }

        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private bool CheckCaptureSettings()
        {
            // Returns false after one error message and, for input errors, focuses the offending
            // box. Only on success are _CaptureType, _CaptureData1 and _Capturedata2 written, so a
            // failed check keeps the previous values. An index that matches no case returns true
            // and changes nothing.
            bool result = true;

            Capture.eCapturetype type = (Capture.eCapturetype)this.ucboCapture.SelectedIndex;
            int intvalue;
            double dvalue1;
            double dvalue2;

            switch (type)
            {
                case XSpeedTool.Capture.eCapturetype.StartStop:
                    this._CaptureType = type;
                    this._CaptureData1 = 0;
                    this._Capturedata2 = 0;
                    break;

                // The start box must hold a whole number of seconds: empty text and values such as
                // "2.5" are refused with separate messages.
                case XSpeedTool.Capture.eCapturetype.Time:
                    if (this.utxtStart.TextValue == "")
                    {
                        System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("MISSING_CAPTURE_TIME", "Missing capture time"),
                        System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.utxtStart.Focus();
                        result = false;
                        break;
                    }

                    if (!int.TryParse(this.utxtStart.TextValue, out intvalue))
                    {
                        System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("WRONG_CAPTURE_TIME", "Wrong capture time value"),
                        System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        result = false;
                        this.utxtStart.Focus();
                        break;
                    }

                    this._CaptureType = type;
                    this._CaptureData1 = intvalue;
                    this._Capturedata2 = 0;
                    break;

                // Trigger types need two weights, checked in order: start present, start numeric,
                // stop present, stop numeric, then their order.
                case XSpeedTool.Capture.eCapturetype.Triggers_Loading_Pulse:
                case XSpeedTool.Capture.eCapturetype.Triggers_Loading_Step:
                case XSpeedTool.Capture.eCapturetype.Triggers_Unloading_Step:
                case XSpeedTool.Capture.eCapturetype.Triggers_Unloading_Pulse:
                    if (this.utxtStart.TextValue == "")
                    {
                        System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("MISSING_CAPTURE_TRIGGER_ON", "Missing start trigger value"),
                        System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.utxtStart.Focus();
                        result = false;
                        break;
                    }

                    // Trigger weights are parsed with English number rules, so "12.5" works in any
                    // locale; text those rules refuse, such as "12,5", is read by the current culture.
                    if (!Double.TryParse(this.utxtStart.TextValue, System.Globalization.NumberStyles.Float, new System.Globalization.CultureInfo("en"), out dvalue1)
                        && !Double.TryParse(this.utxtStart.TextValue, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture, out dvalue1))
                    {
                        System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("WRONG_CAPTURE_TRIGGER_ON", "Wrong start trigger value"),
                        System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        result = false;
                        this.utxtStart.Focus();
                        break;
                    }

                    if (this.utxtStop.TextValue == "")
                    {
                        System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("MISSING_CAPTURE_TRIGGER_OFF", "Missing stop trigger value"),
                        System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.utxtStop.Focus();
                        result = false;
                        break;
                    }

                    // The stop weight uses the same two-step parsing as the start weight.
                    if (!Double.TryParse(this.utxtStop.TextValue, System.Globalization.NumberStyles.Float, new System.Globalization.CultureInfo("en"), out dvalue2)
                        && !Double.TryParse(this.utxtStop.TextValue, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture, out dvalue2))
                    {
                        System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("WRONG_CAPTURE_TRIGGER_OFF", "Wrong stop trigger value"),
                        System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        result = false;
                        this.utxtStop.Focus();
                        break;
                    }

                    // For loading pulse and unloading step, stop must not exceed start: start 10
                    // and stop 12 is refused, while 12 and 10, or equal values, pass.
                    if (type == XSpeedTool.Capture.eCapturetype.Triggers_Loading_Pulse || type == XSpeedTool.Capture.eCapturetype.Triggers_Unloading_Step)
                    {
                        if (dvalue2 > dvalue1)
                        {
                            System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("WRONG_CAPTURE_TRIGGERS", "Stop trigger value must be less or equal to start trigger value"),
                            System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            result = false;
                            this.utxtStart.Focus();
                            break;
                        }
                    }

                    // For loading step and unloading pulse the order is reversed: start 12 and
                    // stop 10 is refused; equal values pass both checks.
                    if (type == XSpeedTool.Capture.eCapturetype.Triggers_Loading_Step || type == XSpeedTool.Capture.eCapturetype.Triggers_Unloading_Pulse)
                    {
                        if (dvalue1 > dvalue2)
                        {
                            System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("WRONG_CAPTURE_TRIGGERS2", "Start trigger value must be less or equal to stop trigger value"),
                            System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            result = false;
                            this.utxtStart.Focus();
                            break;
                        }
                    }

                    // Start and stop weights are stored in the unit of the typed values; no
                    // conversion is made here.
                    this._CaptureType = type;
                    this._CaptureData1 = dvalue1;
                    this._Capturedata2 = dvalue2;
                    break;

                case XSpeedTool.Capture.eCapturetype.Triggers_2Photocells_High:
                case XSpeedTool.Capture.eCapturetype.Triggers_2Photocells_Low:
                    // Photocell triggers are allowed only when a scale is set and both
                    // CheckApplication and CheckRefWeightComputation are true; they need no
                    // numeric input, so both values are zero.
                    if (this._ScaleObj != null && this._ScaleObj.CheckApplication && this._ScaleObj.CheckRefWeightComputation)
                    {
                        this._CaptureType = type;
                        this._CaptureData1 = 0;
                        this._Capturedata2 = 0;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("CAPTURE_NOT_ALLOWED", "Capture type not allowed with the connected indicator"),
                        System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        result = false;
                        break;
                    }
                    break;

                case XSpeedTool.Capture.eCapturetype.Time_2Photocells_High:
                case XSpeedTool.Capture.eCapturetype.Time_2Photocells_Low:
                    // Timed photocell captures need the same scale permission and then the same
                    // whole-second time as the plain Time type.
                    if (this._ScaleObj != null && this._ScaleObj.CheckApplication && this._ScaleObj.CheckRefWeightComputation)
                    {
                        this._CaptureType = type;
                        this._CaptureData1 = 0;
                        this._Capturedata2 = 0;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("CAPTURE_NOT_ALLOWED", "Capture type not allowed with the connected indicator"),
                        System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        result = false;
                    }

                    // Stops here once permission is refused, so the user sees one message and the
                    // time box is not checked.
                    if (!result) break;

                    if (this.utxtStart.TextValue == "")
                    {
                        System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("MISSING_CAPTURE_TIME", "Missing capture time"),
                        System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.utxtStart.Focus();
                        result = false;
                        break;
                    }

                    if (!int.TryParse(this.utxtStart.TextValue, out intvalue))
                    {
                        System.Windows.Forms.MessageBox.Show(this._Dictionary.Text("WRONG_CAPTURE_TIME", "Wrong capture time value"),
                        System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        result = false;
                        this.utxtStart.Focus();
                        break;
                    }

                    this._CaptureType = type;
                    this._CaptureData1 = intvalue;
                    this._Capturedata2 = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        private void PrepareForCapture()
        {
            // Spectrum view is switched off and the elapsed time and data buffer are reset; the
            // new ScaleData is bound to ScaleObj so the chart formats below use its rate, weight
            // format and unit.
            this.uchkSpectrum.Checked = false;

            this._CapturingTime = 0;
            this._CapturingData = new ScaleData();
            this._CapturingData.SetScale(this.ScaleObj);

            this.InitGraphic();

            // The capture series is added after InitGraphic, under the name "Capture weight", as a
            // gray line.
            this._CapturingSeries = this.crtGraphic.Series.Add("Capture weight");
            this._CapturingSeries.LegendText = "Capture weight";
            this._CapturingSeries.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            this._CapturingSeries.Color = System.Drawing.Color.Gray;


            // Rates above 1000 get four decimals on the time axis, so a Rate of 1200 uses "0.0000"
            // while 1000 uses "0.000".
            this.crtGraphic.ChartAreas[0].AxisX.LabelStyle.Format = this._CapturingData.ScaleObj.Rate > 1000 ? "0.0000" : "0.000";
            this.crtGraphic.ChartAreas[0].AxisX.Title = "t [s]";
            this.crtGraphic.ChartAreas[0].AxisX.IntervalAutoMode = System.Windows.Forms.DataVisualization.Charting.IntervalAutoMode.VariableCount;
            this.crtGraphic.ChartAreas[0].AxisX.MajorGrid.LineColor = System.Drawing.Color.LightGray;
            this.crtGraphic.ChartAreas[0].AxisX.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dash;

            // Weight labels use the scale's own format and the axis title shows its unit, for
            // example "Capturing weight [kg]" if GetUnitString returns "kg".
            this.crtGraphic.ChartAreas[0].AxisY.LabelStyle.Format = this._CapturingData.ScaleObj.GetWeightFormat(false);
            this.crtGraphic.ChartAreas[0].AxisY.Title = String.Format("Capturing weight [{0}]", this._CapturingData.ScaleObj.GetUnitString());
            this.crtGraphic.ChartAreas[0].AxisY.MajorGrid.LineColor = System.Drawing.Color.LightGray;
            this.crtGraphic.ChartAreas[0].AxisY.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dash;
            this.crtGraphic.ChartAreas[0].AxisY.IntervalAutoMode = System.Windows.Forms.DataVisualization.Charting.IntervalAutoMode.VariableCount;
        }

        /// <summary>
        /// 
        /// </summary>
        private void OnStartCapture()
        {
            // The button colors change and StartCapture is raised only when a handler is attached;
            // it receives the type and the two values stored by CheckCaptureSettings.
            if (this.StartCapture != null)
            {
                this.btnCapture.BackColor = BACK_START_CAPTURE_COLOR;
                this.btnCapture.ForeColor = FORE_START_CAPTURE_COLOR;
                this.StartCapture(this, this._CaptureType, this._CaptureData1, this._Capturedata2);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void OnStopCapture()
        {
            // StopCapture is raised only when a handler is attached.
            if (this.StopCapture != null)
            {
                this.StopCapture(this);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void CaptureStopping()
        {
            // Public so outside code can restore the start colors on the capture button; it
            // changes no capture state.
            this.btnCapture.BackColor = BACK_START_CAPTURE_COLOR;
            this.btnCapture.ForeColor = FORE_START_CAPTURE_COLOR;
        }

    }
}
