using System;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;

namespace TallaLin.Filters
{
    /// <summary>
    /// User control that lets the user enable a filter and enter its value
    /// </summary>
    public partial class UFilter : UserControl
    {
        #region Data Members
        private TFilter _LinkedFilter;

        private eDataType _DataType;
        public enum eDataType
        {
            NumUpDown,
            FreeNum
        }       
        private int _Decimals;
        private string _DataFormat;
        #endregion  Data Members

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public UFilter()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Indicates what is the filter type (the parametr like velocity/acceleration, etc.)
        /// </summary>
        public string FilterType
        {
            get
            {
                return lblType.Text;
            }
            set
            {
                lblType.Text = value;
            }
        }


        /// <summary>
        /// Indicates whether the filter is enabled
        /// </summary>
        public bool FilterEnabled
        {
            get
            {
                return uchkEnabled.Checked;
            }
            set
            {
                uchkEnabled.Checked = value;
            }
        }

        /// <summary>
        /// Help in the form of a string helpful for the user to realize what he should insert to the text box
        /// </summary>
        public string FilterHelp
        {
            get
            {
                return lblHelp.Text;
            }
            set
            {
                lblHelp.Text = value;
            }
        }
        
        /// <summary>
        /// Defines how the value is entered: with a numeric up/down box or as free numeric text.
        /// </summary>
        public eDataType DataType
        {
            get
            {
                return _DataType;
            }
            set
            {
                _DataType = value;
                switch (_DataType)
                {
                    case eDataType.NumUpDown:
                        numValue.Visible = true;
                        txtValue.Visible = false;
                        break;
                    case eDataType.FreeNum:
                        numValue.Visible = false;
                        txtValue.Visible = true;
                        break;
                }

                // Re-applies the first parameter's precision so a switch to NumUpDown also sets
                // the spin box limits. This only takes effect when LinkedFilter is set before
                // DataType.
                if (_LinkedFilter != null)
                {
                    if (_LinkedFilter.Parameters != null && _LinkedFilter.Parameters.Length != 0)
                        Decimals = _LinkedFilter.Parameters[0].Decimals;
                }
            }
        }

        /// <summary>
        /// Parameter defines in presision units, how many digits after the decimal sign can the user put in the text box
        /// </summary>
        public int Decimals
        {
            get
            {
                return _Decimals;
            }
            set
            {
                _Decimals = value;
                // With Decimals 2 this builds "0.00"; with zero or a negative value it stays "0".
                _DataFormat = "0";

                if (_Decimals > 0)
                {
                    _DataFormat += "." + new string('0', _Decimals);
                }

                // The spin box limits are set only in NumUpDown mode, so set DataType before
                // Decimals. With Decimals 2 the format is "0.00" and the minimum and step are
                // 0.01; with Decimals 0 they are 1.
                if (_DataType == eDataType.NumUpDown)
                {
                    numValue.DecimalPlaces = _Decimals;
                    double min = Math.Pow(10, -_Decimals);
                    numValue.Minimum = (decimal)min;
                    numValue.Increment = numValue.Minimum;
                }
            }
        }

        /// <summary>
        /// The value entered for the filter
        /// </summary>
        public double FilterValue
        {
            get
            {
                if (_DataType == eDataType.NumUpDown )
                {
                    return (double) numValue.Value;
                }
                else
                {
                    double result;

                    if (!double.TryParse(txtValue.Text,
                        NumberStyles.Number, new System.Globalization.CultureInfo("en"), out result))
                    {
                        // Unparsable or empty text reads as 0, the same as an entered 0. Use
                        // CheckData to tell them apart.
                        result = 0;
                    }

                    return result;
                }
            }

            set
            {
                if (_DataType == eDataType.NumUpDown )
                {
                    // NumericUpDown throws if the value is outside Minimum to Maximum (600 in the
                    // designer).
                    numValue.Value = (decimal) value;
                }
                else
                {
                    // If Decimals was never set, _DataFormat is null and the number uses general
                    // formatting.
                    txtValue.Text = value.ToString(_DataFormat, new System.Globalization.CultureInfo("en"));
                }

                if (_LinkedFilter != null)
                {
                    // This assumes that a linked filter has at least one parameter.
                    _LinkedFilter.Parameters[0].Value = value;
                }
            }
        }

        /// <summary>
        /// Checks whether the inserted data fits the data type specified
        /// </summary>
        /// <returns> Returns true if data type is NumUpDown, 
        /// else checks whether the text can be parsed as a number</returns>
        public bool CheckData()
        {
            CultureInfo ci = new CultureInfo("en");

            bool result = true;
            double temp;

            switch (_DataType)
            {                
                // The spin box limits its own value, so nothing needs to be checked.
                case eDataType.NumUpDown:
                    break;
                case eDataType.FreeNum:
                    if (!double.TryParse(txtValue.Text, System.Globalization.NumberStyles.Number, ci, out temp))
                        result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds an instance of TFilter to specify what filtering paramters the user wants
        /// </summary>
        /// <returns>TFilter instance to be used by the lib to filter the data of the parametr</returns>
        public TFilter GetFilter()
        {
            // This needs LinkedFilter to be set, or it throws a NullReferenceException.
            TFilter result = _LinkedFilter.Clone();
            double value = 0;
            bool valueFound = true;
            if (_DataType == eDataType.NumUpDown)
            {
                value = (double)numValue.Value;
            }
            else if(!double.TryParse(txtValue.Text, NumberStyles.Number, new CultureInfo("en"), out value))
            {
                valueFound = false;
            }

            // If the text does not parse, the returned filter keeps the value it was cloned with.
            if (valueFound)
                result.Parameters[0].Value = value;

            return result;
        }
        #endregion properties

        /// <summary>
        /// Stores the unit that the data wants to be filtered on
        /// </summary>
        public string Unit
        {
            get
            {
                return lblUnit.Text;
            }
            set
            {
                lblUnit.Text = value;

                //adjust size when unit is empty
                if (lblUnit.Text == "")
                {
                    numValue.Size = new Size(Size.Width - numValue.Location.X - 5, numValue.Size.Height);
                    txtValue.Size = new Size(Size.Width - txtValue.Location.X - 5, txtValue.Size.Height);
                }
            }
        }

        /// <summary>
        /// Specifies the background color of the control
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return this.BackColor;
            }
            set
            {
                this.BackColor = value;
            }
        }

        /// <summary>
        /// Specifies the background colors for the FilterUIElement Num boxes -> see UFilter.Designer.cs
        /// </summary>
        public Color NumBackColor
        {
            get
            {
                return numValue.BackColor;
            }
            set
            {
                numValue.BackColor = value;
            }
        }

        /// <summary>
        /// The filter instance linked to this control
        /// </summary>
        public TFilter LinkedFilter
        {
            get
            {
                return _LinkedFilter;
            }
            set
            {
                _LinkedFilter = value;
                if (_LinkedFilter != null)
                {
                    // This assumes the filter has at least one parameter. Its first parameter
                    // supplies the unit, the precision and the value.
                    this.Unit = _LinkedFilter.Parameters[0].Unit;
                }
            }
        }

        /// <summary>
        /// Specifies the background and fore colors for the FilterUIElement lblType -> see UFilter.Designer.cs
        /// </summary>
        public void SetTitleColors(Color back, Color fore)
        {
            lblType.BackColor = back;
            lblType.ForeColor = fore;
        }

    }
}
