/*
 * One weighing entry in a list, with an id label, an editable value, a data line, and save and
 * delete buttons. An eState decides whether save is enabled: Saved disables it, Modified and
 * Recorded enable it, and any edit of the value switches the state to Modified. Clicks are not
 * acted on here but passed to the owner through SelectEvent, SaveEvent and DeleteEvent. The owner
 * must itself set State back to Saved, call SetSelected, and remove the entry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace XSpeedTool
{
    public partial class UWeigh : UserControl
    {
        /// <summary>
        /// Recorded and Modified both mark a value that still needs saving.
        /// </summary>
        public enum eState
        {
            Saved,
            Modified,
            Recorded
        };

        private TallaLin.ScaleData _ScaleDataItem;
        private bool _IsSelected;
        private eState _State;
        private string _DataType;
        private static Color SAVED_COLOR = Color.FromArgb(0, 166, 81);
        private static Color UNSAVED_COLOR = Color.Red;

        public delegate void Selected(object sender);
        public event Selected SelectEvent;

        public delegate void Delete(object sender);
        public event Delete DeleteEvent;

        public delegate void Save(object sender);
        public event Save SaveEvent;

        /// <summary>
        /// The state reaches the save button only when SetIcon runs on Load or on a later State
        /// change.
        /// </summary>
        public UWeigh(eState state=eState.Saved)
        {
            InitializeComponent();
            _State = state;
        }

        public string Value
        {
            set
            {
                utxtValue.TextValue = value;
            }
            get
            {
                return (utxtValue.TextValue);
            }
        }

        public string Id
        {
            set
            {
                lblId.Text = value;
            }
            get
            {
                return (lblId.Text);
            }
        }

        public string Data
        {
            set
            {
                lblData.Text = value;
            }

            get
            {
                return (lblData.Text);
            }
        }

        public TallaLin.ScaleData ScaleDataItem
        {
            set
            {
                _ScaleDataItem = value;
            }

            get
            {
                return (_ScaleDataItem);
            }
        }

        public string DataType
        {
            set
            {
                _DataType = value;
            }
            get
            {
                return (_DataType);
            }
        }

        /// <summary>
        /// Only repaints; clicks raise SelectEvent but never call this.
        /// </summary>
        public void SetSelected(bool selected)
        {
            _IsSelected = selected;
            if (_IsSelected)
            {
                this.BackColor = Color.Silver;
            }
            else
            {
                this.BackColor = Color.WhiteSmoke;
            }
        }

        public bool IsSelected
        {
            get
            {
                return (_IsSelected);
            }
        }

        public eState State
        {
            set
            {
                _State = value;
                SetIcon();
            }
            get
            {
                return (_State);
            }
        }

        private void OnSelect()
        {
            if (SelectEvent != null)
            {
                SelectEvent(this);
            }
        }

        private void OnDelete()
        {
            if (DeleteEvent != null)
            {
                DeleteEvent(this);
            }
        }

        private void OnSave()
        {
            if (SaveEvent != null)
            {
                SaveEvent(this);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            OnDelete();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // A click in the Saved state does nothing; the state stays as it is for the SaveEvent
            // handler to change.
            if (_State == eState.Recorded || _State == eState.Modified)
            {
                OnSave();
            }
        }

        private void UWeigh_Click(object sender, EventArgs e)
        {
            OnSelect();
        }

        private void lblId_Click(object sender, EventArgs e)
        {
            OnSelect();
        }

        private void UWeigh_Load(object sender, EventArgs e)
        {
            // The text box handlers are attached on Load, so no change made before the control is
            // shown can switch the state to Modified.
            utxtValue.Clicked += UtxtValue_Clicked;
            utxtValue.Changed += UtxtValue_Changed;
            SetIcon();
        }

        private void UtxtValue_Changed(object sender, EventArgs e)
        {
            State = eState.Modified;
        }

        private void UtxtValue_Clicked(object sender, EventArgs e)
        {
            OnSelect();
        }

        private void lblData_Click(object sender, EventArgs e)
        {
            OnSelect();
        }

        private void SetIcon()
        {
            if (_State==eState.Recorded)
            {
                btnSave.Enabled = true;
            }
            else if (_State == eState.Saved)
            {
                btnSave.Enabled = false;
            }
            else if (_State == eState.Modified)
            {
                btnSave.Enabled = true;
            }
        }

        /// <summary>
        /// Near mid gray, the inverse would be gray too, so each channel is shifted by 127 instead:
        /// (140,125,130) becomes (11,252,1). Other colors are inverted, white giving black. Red is
        /// allowed 20 from 128, green and blue 10.
        /// </summary>
        private Color GetContrastedColor(Color color)
        {
            Color result;
            int r = color.R;
            int g = color.G;
            int b = color.B;
            if( Math.Abs(r-128) < 20 && Math.Abs(g-128) < 10 && Math.Abs(b-128) < 10 )
            {
                r = (r + 127) & 0xff;
                g = (g + 127) & 0xff;
                b = (b + 127) & 0xff;
            }
            else
            {
                r ^= 0xff;
                g ^= 0xff;
                b ^= 0xff;
            }
            result = Color.FromArgb(r, g, b);
            return (result);
        }

        /// <summary>
        /// With no color given, the label is white with black text; turning color off restores the
        /// designer's gray with black text.
        /// </summary>
        public void SetLabelColor(bool enable_color, Color? color=null)
        {
            if( enable_color )
            {
                lblId.BackColor = (color==null ? Color.White : (Color)color);
                lblId.ForeColor = GetContrastedColor( (color == null) ? Color.White : (Color)color );
            }
            else
            {
                lblId.BackColor = Color.Gainsboro;
                lblId.ForeColor = Color.Black;
            }
        }
    }
}
