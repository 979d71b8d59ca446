/*
 * Gathers the shared declarations of the partial UAnalysis class: static colours and short label
 * strings, nested enums for menu items, data series, filter stages, capture and split states, a
 * style record, a two-cursor selection holder, and the delegate signatures for its events. None of
 * these members holds per-instance state; fields are static and the types are plain values or
 * enums, so they can be used from any other part of the class.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using TallaLin.Filters;

namespace XSpeedTool
{
    public partial class UAnalysis : UTool
    {
        #region Constants

        /// <summary>
        /// Static, so one value is shared by every UAnalysis instance.
        /// </summary>
        public static string CLASS_ITEM = "tool_analysis";

        /// <summary>
        /// Fully opaque colour (alpha 255, RGB 92, 151, 193); it pairs with ForeButtonSelected,
        /// just as Gainsboro pairs with black for the unselected state.
        /// </summary>
        private static Color BackButtonSelected = Color.FromArgb(255, 92, 151, 193);
        private static Color BackButtonUnselected = Color.Gainsboro;

        private static Color ForeButtonSelected = Color.White;
        private static Color ForeButtonUnselected = Color.Black;

        private static Color UNFILTERED_COLOR = Color.Gray;
        private static Color UNFILTERED_FORE_COLOR = Color.White;
        private static Color AT_COLOR = SystemColors.Highlight;
        private static Color AT_FORE_COLOR = Color.White;
        /// <summary>
        /// BACK_COLOR and FORE_COLOR are parallel arrays: entry i of one goes with entry i of the
        /// other, so index 2 gives orange with black text. Both hold four entries, the same as the
        /// value of eFilterChain.MaxFilters.
        /// </summary>
        private static Color[] BACK_COLOR = new Color[] { Color.Green, Color.Red, Color.Orange, Color.Brown };
        private static Color[] FORE_COLOR = new Color[] { Color.White, Color.White, Color.Black, Color.White };

        /// <summary>
        /// Yellow-on-black and lime-on-black pairs whose names match the StartCapture and Capturing
        /// values of eCaptureState.
        /// </summary>
        private static Color BACK_START_CAPTURE_COLOR = Color.Yellow;
        private static Color FORE_START_CAPTURE_COLOR = Color.Black;
        private static Color BACK_CAPTURING_COLOR = Color.Lime;
        private static Color FORE_CAPTURING_COLOR = Color.Black;

        private static string LABEL_T1 = "T1";
        private static string LABEL_T2 = "T2";
        private static string LABEL_F1 = "F1";
        private static string LABEL_F2 = "F2";

        private static string LABEL_MIN = "Min";
        private static string LABEL_MAX = "Max";
        private static string LABEL_AVG = "Avg";
        private static string LABEL_STDDEV = "Dev";

        /// <summary>
        /// These labels contain the Greek capital delta, so the source must stay in an encoding
        /// that keeps that character.
        /// </summary>
        private static string LABEL_DELTA_TIME = "ΔT";
        private static string LABEL_DELTA_FREQ = "ΔF";
        private static string LABEL_DELTA_WEIGHT = "ΔW";
        private static string LABEL_DELTA_MAGNITUDE = "ΔM";

        #endregion Constants

        #region Types

        /// <summary>
        /// Every field starts as an empty string or as a size of -1.0, a value no real font size
        /// takes.
        /// </summary>
        public class AnalysisStyle
        {
            public string tool_font = "";
            public float tool_font_size = -1.0f;
            public string tool_font_color = "";
            public string tool_image = "";

            public string texts_font = "";
            public float texts_font_size = -1.0f;
            public string texts_font_color = "";

            public string titles_font = "";
            public float titles_fon_size = -1.0f;
            public string titles_font_color = "";
            public string titles_backcolor = "";

            public string tool_buttons_font = "";
            public float tool_buttons_font_size = -1.0f;
            public string tool_buttons_color = "";
            public string tool_buttons_backcolor = "";

            public string manage_buttons_font = "";
            public float manage_buttons_font_size = -1.0f;
            public string manage_buttons_color = "";
            public string manage_buttons_backcolor = "";
        }

        private enum eGraphicMenuItem
        {
            SetThreshold,
            RemoveThreshold
        }

        /// <summary>
        /// Weighs is set to 0 explicitly, so Filters is 1.
        /// </summary>
        private enum eWeighsFiltersActive
        {
            Weighs = 0,
            Filters
        }

        /// <summary>
        /// Public, unlike most enums here, so code outside UAnalysis can name these nine actions.
        /// </summary>
        public enum eSelectionAction
        {
            ExpandLeft,
            ExpandOut,
            ExpandRight,
            NarrowLeft,
            NarrowIn,
            NarrowRight,
            MoveLeft,
            MoveRight,
            Close
        }

        /// <summary>
        /// Because None is -1, the remaining members count from 0: Unfiltered is 0, AlphaTrim 1,
        /// Filter1 2, Filter2 3 and Filter3 4, so casting 2 gives Filter1.
        /// </summary>
        private enum eData
        {
            None = -1,
            Unfiltered,
            AlphaTrim,
            Filter1,
            Filter2,
            Filter3
        }	// eData z

        /// <summary>
        /// LowPass to Notch2 take 0 to 3, so MaxFilters is 4, equal to the number of members before
        /// it.
        /// </summary>
        private enum eFilterChain
        {
            LowPass,
            Kalman,
            Notch1,
            Notch2,
            MaxFilters
        }

        /// <summary>
        /// Holds two cursors, each as a value together with an index. The constructor copies its
        /// four arguments in order and does not check that one cursor lies before the other.
        /// </summary>
        private class SelectionCursor
        {
            public double Cursor1Value;
            public Double Cursor2Value;
            public int Cursor1Index;
            public int Cursor2Index;

            public SelectionCursor(double c1_value, double c2_value, int c1_index, int c2_index)
            {
                Cursor1Value = c1_value;
                Cursor2Value = c2_value;
                Cursor1Index = c1_index;
                Cursor2Index = c2_index;
            }
        }


        /// <summary>
        /// Numbered 0 to 3 from Idle through StopCapture.
        /// </summary>
        private enum eCaptureState
        {
            Idle = 0,
            StartCapture,
            Capturing,
            StopCapture
        }    // eCaptureState z

        /// <summary>
        /// Numbered 0 to 4, with the names running idle, under threshold before, over threshold,
        /// under threshold after, then stop.
        /// </summary>
        private enum eSplitState
        {
            idle = 0,
            under_th_pre,
            over_th,
            under_th_post,
            stop
        }    // eSplitState z

        #endregion Types

        #region Events

        /// <summary>
        /// Handlers attached to events of these types must match these parameter lists exactly.
        /// </summary>
        public delegate void ShowSplitThresholdsEvent(object sender, TallaLin.Scale scale, TallaLin.Dictionary.Dictionary dict);
        public delegate void StartCaptureEvent(object sender, Capture.eCapturetype capture_type, Double capture_data1, Double capture_data2);
        public delegate void StopCaptureEvent(object sender);
        public delegate void StartComputationEvent(object sender);
        public delegate void ProgressValueChangeEvent(object sender, int value);
        public delegate void EndComputationEvent(object sender);
        public delegate void EndSplitEvent(object sender, bool stopped);

        /// <summary>
        /// Carries the rate value, the alpha-trim filter, a list of TFilter stages and the scale's
        /// check settings together in one call.
        /// </summary>
        public delegate void SendCheckConfigurationEvent(object sender, int rate_ext, FilterAlfaTrim at_filter, List<TFilter> filter, TallaLin.Scale.CheckSettings check_settings);
        public delegate void SendAdcFiltersEvent(object sender, int platform, int rate_ext, FilterAlfaTrim at_filter, List<TFilter> adc_filter);
        /// <summary>
        /// Besides the filter setup, this passes colour arrays for filter backgrounds and text
        /// along with the scale object.
        /// </summary>
        public delegate void ShowCheckSettingsEvent(object sender, int rate_ext, FilterAlfaTrim at_filter, List<TFilter> filter, TallaLin.Scale.CheckSettings check_settings,
                                                    Color[] flt_back_color, Color[] flt_fore_color, TallaLin.Scale scaleobj);
        public delegate void ReceiveAdcFiltersEvent(object sender);
        public delegate void ReceiveCheckConfigurationEvent(object sender);

        #endregion Events
    }	// UAnalysis x
}	// XSpeedTool x
