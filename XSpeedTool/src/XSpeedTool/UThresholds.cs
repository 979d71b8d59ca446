/*
 * Collects the two thresholds, the first weigh number and the weigh count, checks them and hands
 * them to the owner through SetValues; Cancel raises CancelSetting instead. The constructor stores
 * the scale and dictionary, then LoadTexts sets the captions and puts the scale unit beside both
 * thresholds. On Ok the fields are parsed in screen order, and the first invalid one stops the
 * check with a message and takes the focus. The layout fills the weigh fields with 1 and 0,
 * meaning start from the first weigh and create them all.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace XSpeedTool
{
    /// <summary>
    /// Panel asking for the thresholds that split a recording into single weighings. A weighing
    /// starts when the weight rises over the start threshold after being under the stop one, and
    /// ends when it falls under the stop threshold. The first weigh to keep (from 1) and how many
    /// to create (0 for all) are asked as well.
    /// </summary>
    public class UThresholds : UTool
    {
        #region Delegates

        /// <summary>
        /// Raised by Ok once every field is valid. Thresholds are in the scale unit.
        /// </summary>
        public delegate void SetValuesDelegate(object sender, double start_th, double stop_th, int start_item, int num_items);
        /// <summary>
        /// Raised by the Cancel button with no values.
        /// </summary>
        public delegate void CancelSettingDelegate(object sender);

        #endregion


        #region Events

        /// <summary>
        /// Not raised when any field is invalid or when there is no handler.
        /// </summary>
        public event SetValuesDelegate SetValues;
        public event CancelSettingDelegate CancelSetting;

        #endregion


        /// <summary>
        /// Used only for the unit string; null leaves both unit labels blank.
        /// </summary>
        TallaLin.Scale _Scale;


        #region Constructors

        /// <summary>
        /// The dictionary must be non-null, because LoadTexts uses it at once.
        /// </summary>
        public UThresholds(TallaLin.Scale scale, TallaLin.Dictionary.Dictionary dict)
        {
            InitializeComponent();

            _Scale = scale;
            _Dictionary = dict;
            LoadTexts();
        }

        #endregion


        #region Methods

        public override void LoadTexts()
        {
            // A scale unit string is read only once per LoadTexts call, and the same unit is
            // applied to both thresholds.
            string unit = (_Scale != null) ? _Scale.GetUnitString() : "";

            lblTitle.Text = _Dictionary.Text("DIVIDE_SELECTION", "Split data");
            lblStartTh.Text = _Dictionary.Text("START_THRESHOLD", "Start threshold");
            lblStopTh.Text = _Dictionary.Text("STOP_THRESHOLD", "Stop threshold");
            lblStartItem.Text = _Dictionary.Text("FIRST_WEIGH", "First weigh");
            lblNumItems.Text = _Dictionary.Text("WEIGHS_NUMBER", "Number of weighs (0 = all)");
            lblStartThUnit.Text = unit;
            lblStopThUnit.Text = unit;
            btnOk.Text = _Dictionary.Text("OK", "Ok");
            btnCancel.Text = _Dictionary.Text("CANCEL", "Cancel");
        }

        /// <summary>
        /// Numbers are read with the English culture, so a dot is the decimal separator. The first
        /// field that fails gets a message and the focus.
        /// </summary>
        private bool CheckValues(out double start_th, out double stop_th, out int start_item, out int num_items)
        {
            // The English culture makes the dot the decimal separator, so "1.5" is one and a half
            // regardless of the system culture.
            CultureInfo ci = new CultureInfo("en");
            // Every out value is zeroed first, because an early return leaves the later values
            // unparsed and C# requires every out to be assigned.
            start_th = 0;
            stop_th = 0;
            start_item = 0;
            num_items = 0;

            if (!double.TryParse(utxtStartTh.TextValue, NumberStyles.Number, ci, out start_th))
            {
                return WrongValue(utxtStartTh);
            }
            if (!double.TryParse(utxtStopTh.TextValue, NumberStyles.Number, ci, out stop_th))
            {
                return WrongValue(utxtStopTh);
            }
            // The first weigh counts from 1, so "0" is rejected.
            if (!int.TryParse(utxtStartItem.TextValue, NumberStyles.Integer, ci, out start_item) || start_item < 1)
            {
                return WrongValue(utxtStartItem);
            }
            // Zero is accepted and means all weighs; negative counts are rejected.
            if (!int.TryParse(utxtNumItems.TextValue, NumberStyles.Integer, ci, out num_items) || num_items < 0)
            {
                return WrongValue(utxtNumItems);
            }
            return true;
        }

        /// <summary>
        /// Always returns false, so CheckValues can return its result as the failure.
        /// </summary>
        private bool WrongValue(TallaLin.BaseUserControls.UTextBox field)
        {
            MessageBox.Show(_Dictionary.Text("WRONG_VALUE", "Wrong value"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            field.Focus();
            return false;
        }

        #endregion


        #region Events managers

        private void btnOk_Click(object sender, EventArgs e)
        {
            double start_th, stop_th;
            int start_item, num_items;
            // With no handler, the short-circuit skips validation entirely, so no error message is
            // shown.
            if (SetValues != null && CheckValues(out start_th, out stop_th, out start_item, out num_items))
            {
                SetValues(this, start_th, stop_th, start_item, num_items);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (CancelSetting != null)
            {
                CancelSetting(this);
            }
        }

        #endregion


        #region Layout

        /// <summary>
        /// One row: caption, field and unit.
        /// </summary>
        private void AddRow(Label caption, TallaLin.BaseUserControls.UTextBox field, Label unit, int y)
        {
            // Captions sit 4 pixels lower than fields so the texts line up; every unit goes 6
            // pixels after the 150-pixel field, at x 376.
            caption.AutoSize = true;
            caption.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            caption.Location = new Point(16, y + 4);
            field.Location = new Point(220, y);
            field.Size = new Size(150, 26);
            unit.AutoSize = true;
            unit.Font = caption.Font;
            unit.Location = new Point(376, y + 4);
            this.Controls.Add(caption);
            this.Controls.Add(field);
            this.Controls.Add(unit);
        }

        /// <summary>
        /// Lays out four rows 40 pixels apart starting at y 50, with the two buttons below them at
        /// y 222.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblStartTh = new Label();
            this.utxtStartTh = new TallaLin.BaseUserControls.UTextBox();
            this.lblStartThUnit = new Label();
            this.lblStopTh = new Label();
            this.utxtStopTh = new TallaLin.BaseUserControls.UTextBox();
            this.lblStopThUnit = new Label();
            this.lblStartItem = new Label();
            this.utxtStartItem = new TallaLin.BaseUserControls.UTextBox();
            this.lblNumItems = new Label();
            this.utxtNumItems = new TallaLin.BaseUserControls.UTextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new Point(12, 7);
            this.Controls.Add(this.lblTitle);
            // 
            // fields
            // 
            this.AddRow(this.lblStartTh, this.utxtStartTh, this.lblStartThUnit, 50);
            this.AddRow(this.lblStopTh, this.utxtStopTh, this.lblStopThUnit, 90);
            this.AddRow(this.lblStartItem, this.utxtStartItem, new Label(), 130);
            this.AddRow(this.lblNumItems, this.utxtNumItems, new Label(), 170);
            this.utxtStartItem.TextValue = "1";
            this.utxtNumItems.TextValue = "0";
            // 
            // btnOk
            // 
            this.btnOk.BackColor = Color.FromArgb(92, 151, 193);
            this.btnOk.Cursor = Cursors.Hand;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatStyle = FlatStyle.Flat;
            this.btnOk.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.ForeColor = Color.White;
            this.btnOk.Location = new Point(240, 222);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(123, 26);
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.Controls.Add(this.btnOk);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = Color.FromArgb(92, 151, 193);
            this.btnCancel.Cursor = Cursors.Hand;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.Font = this.btnOk.Font;
            this.btnCancel.ForeColor = Color.White;
            this.btnCancel.Location = new Point(375, 222);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(123, 26);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.Controls.Add(this.btnCancel);
            // 
            // UThresholds
            // 
            this.Name = "UThresholds";
            this.Size = new Size(510, 260);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion


        Label lblTitle;
        Label lblStartTh;
        TallaLin.BaseUserControls.UTextBox utxtStartTh;
        Label lblStartThUnit;
        Label lblStopTh;
        TallaLin.BaseUserControls.UTextBox utxtStopTh;
        Label lblStopThUnit;
        Label lblStartItem;
        TallaLin.BaseUserControls.UTextBox utxtStartItem;
        Label lblNumItems;
        TallaLin.BaseUserControls.UTextBox utxtNumItems;
        Button btnOk;
        Button btnCancel;
    }
}
