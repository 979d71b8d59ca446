/*
 * Shows a small borderless tool window whose buttons ask a listener to expand, narrow or move a
 * selection, or to close, by raising SelectionAction with the chosen action and a step multiplier
 * picked in the combo box. The caller must assign DictionaryObj before the form loads, because the
 * Load handler fills the labels from it; the handler then fills the multiplier list and selects
 * x1. SetStyle can restyle labels and buttons from a style string, and it applies the changes only
 * when every part parses. Dragging the title label moves the window, using a stored button-down
 * flag and the last screen point.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XSpeedTool
{
    public class frmManageSelection : Form
    {
        #region Enumeratori
        /// <summary>
        /// Close is sent through the same SelectionAction event as the selection actions, so a
        /// subscriber handles it together with them.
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
        };
        #endregion

        /// <summary>
        /// SetStyle fills this from the style string; empty strings and -1 sizes mark values the
        /// string did not set.
        /// </summary>
        public class AnalysisStyle
        {
            public string tool_font = "";
            public float tool_font_size = -1;
            public string tool_font_color = "";
            public string tool_image = "";
            public string texts_font = "";
            public float texts_font_size = -1;
            public string texts_font_color = "";
            public string titles_font = "";
            public float titles_fon_size = -1;
            public string titles_font_color = "";
            public string titles_backcolor = "";
            public string tool_buttons_font = "";
            public float tool_buttons_font_size = -1;
            public string tool_buttons_color = "";
            public string tool_buttons_backcolor = "";
            public string manage_buttons_font = "";
            public float manage_buttons_font_size = -1;
            public string manage_buttons_color = "";
            public string manage_buttons_backcolor = "";
        }
        #region Dichiarazione eventi
        /// <summary>
        /// The multiplier is the value from MULTIPLIER at the combo box's selected index: 1, 2, 5,
        /// 10, 20 or 50.
        /// </summary>
        public delegate void SelectionActionEvent(object sender, eSelectionAction action, int multiplier);
        public event SelectionActionEvent SelectionAction;
        #endregion

        #region Costanti private
        /// <summary>
        /// This array and MULTIPLIER are parallel: the label at index i shows the value at index i,
        /// so both must keep the same length and order.
        /// </summary>
        private static string[] MULTIPLIER_STR = { "x1", "x2", "x5", "x10", "x20", "x50" };
        private static int[] MULTIPLIER = { 1, 2, 5, 10, 20, 50 };
        #endregion

        #region Variabili locali
        private IContainer components;
        private Button btnMoveRight;
        private Button btnMoveLeft;
        private Button btnNarrowIn;
        private Button btnNarrowDx;
        private Button btnNarrowSx;
        private Button btnExpandOut;
        private Button btnExpandDx;
        private Button btnExpandSx;
        private Label lblMove;
        private Label lblNarrow;
        private Label lblExpand;

        protected TallaLin.Dictionary.Dictionary _Dictionary;
        /// <summary>
        /// These two fields hold the title-bar drag state between the MouseDown, MouseMove and
        /// MouseUp handlers.
        /// </summary>
        private bool _TopBarMouseDown;
        private Point _StartMovePoint;
        private Label lblTitle;
        private Label lblClose;
        private TallaLin.BaseUserControls.UComboBox ucboMult;
        #endregion

        #region Form
        public frmManageSelection()
        {
            InitializeComponent();
        }
        private void frmManageSelection_Load(object sender, EventArgs e)
        {
            LoadTexts();

            // The list is rebuilt from MULTIPLIER_STR so that combo indices line up with the
            // MULTIPLIER values that OnAction reads.
            ucboMult.Items.Clear();
            for (int i = 0; i < MULTIPLIER_STR.Length; i++)
                ucboMult.Items.Add(MULTIPLIER_STR[i]);

            ucboMult.UpdateList();

            // Index 0 makes x1 the starting step.
            ucboMult.SelectedIndex = 0;
        }
        #endregion

        #region Metodi e Proprietà pubbliche
        public TallaLin.Dictionary.Dictionary DictionaryObj
        {
            get { return _Dictionary; }
            set { _Dictionary = value; }
        }
        #endregion

        #region Metodi privati
        private void LoadTexts()
        {
            // This reads _Dictionary without a null check, so DictionaryObj has to be set before
            // Load runs.
            lblTitle.Text = _Dictionary.Text("SELECTION", "Selection");
            lblExpand.Text = _Dictionary.Text("EXPAND", "Expand");
            lblNarrow.Text = _Dictionary.Text("NARROW", "Narrow");
            lblMove.Text = _Dictionary.Text("MOVE", "Move");
        }
        /// <summary>
        /// With an empty cssstyle the method returns without touching any control. Each step runs
        /// only while esito is still true, and nothing is applied unless every font and colour
        /// parsed, so a bad style string leaves the current look unchanged.
        /// </summary>
        public void SetStyle(string cssstyle = "", string style_directory = "", TallaLin.Util.CustomFonts custom_fonts = null)
        {
            if (cssstyle != "")
            {
                bool esito;
                AnalysisStyle a = Style.ParseStyle<AnalysisStyle>(cssstyle, null, out esito);
                if (esito)
                {

                    System.Drawing.Font fstables = null;
                    bool fstables_settext = false;
                    System.Drawing.Color fstables_color = System.Drawing.Color.Black;
                    // The label's current font size is passed truncated to an integer; a null font
                    // means the font is kept, and the settext flag decides whether the colour is
                    // applied.
                    if (esito) { esito = Style.GetFont(a.texts_font, a.texts_font_size, (int)lblExpand.Font.Size, a.texts_font_color, out fstables, out fstables_settext, out fstables_color, custom_fonts); }

                    System.Drawing.Font ftitle = null;
                    bool ftitle_settext = false;
                    System.Drawing.Color ftitle_color = System.Drawing.Color.Black;
                    if (esito) { esito = Style.GetFont(a.titles_font, a.titles_fon_size, (int)lblTitle.Font.Size, a.titles_font_color, out ftitle, out ftitle_settext, out ftitle_color, custom_fonts); }

                    // A value of -1 means no colour was given; the later >= 0 checks skip any
                    // negative value.
                    int backcolor_title = -1;
                    if (a.titles_backcolor != "" && (!Style.GetInteger(a.titles_backcolor, out backcolor_title)))
                        esito = false;

                    int backcolor_button = -1;
                    if (a.tool_buttons_backcolor != "" && (!Style.GetInteger(a.tool_buttons_backcolor, out backcolor_button)))
                        esito = false;

                    if (esito)
                    {
                        if (fstables != null)
                        {
                            this.lblExpand.Font = fstables;
                            this.lblNarrow.Font = fstables;
                            this.lblMove.Font = fstables;
                        }
                        if (fstables_settext)
                        {
                            this.lblExpand.ForeColor = fstables_color;
                            this.lblNarrow.ForeColor = fstables_color;
                            lblMove.ForeColor = fstables_color;
                        }
                        // The title's fore and back colours are applied only when a title font was
                        // also produced.
                        if (ftitle != null)
                        {
                            lblTitle.Font = ftitle;
                            if (ftitle_settext) lblTitle.ForeColor = ftitle_color;
                            // The outer FromArgb forces alpha to 255, so a parsed integer such as
                            // 0x336699 becomes an opaque colour whatever its top byte holds.
                            if (backcolor_title >= 0) lblTitle.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(backcolor_title));
                        }
                        // One parsed colour is applied to all eight action buttons.
                        if (backcolor_button >= 0)
                        {
                            btnExpandSx.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(backcolor_button));
                            btnExpandOut.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(backcolor_button));
                            btnExpandDx.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(backcolor_button));
                            btnNarrowSx.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(backcolor_button));
                            btnNarrowIn.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(backcolor_button));
                            btnNarrowDx.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(backcolor_button));
                            btnMoveLeft.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(backcolor_button));
                            btnMoveRight.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(backcolor_button));
                        }
                    }
                }
            }
        }
        #endregion

        #region Eventi
        private void OnAction(eSelectionAction action)
        {
            // SelectedIndex must lie between 0 and 5 to index MULTIPLIER; for example, index 3
            // (shown as x10) sends 10. The event is skipped when there are no subscribers.
            SelectionAction?.Invoke(this, action, MULTIPLIER[ucboMult.SelectedIndex]);
        }

        private void btnExpandSx_Click(object sender, EventArgs e)
        {
            OnAction(eSelectionAction.ExpandLeft);
        }
        private void btnExpandOut_Click(object sender, EventArgs e)
        {
            OnAction(eSelectionAction.ExpandOut);
        }
        private void btnExpandDx_Click(object sender, EventArgs e)
        {
            OnAction(eSelectionAction.ExpandRight);
        }
        private void btnNarrowSx_Click(object sender, EventArgs e)
        {
            OnAction(eSelectionAction.NarrowLeft);
        }
        private void btnNarrowIn_Click(object sender, EventArgs e)
        {
            OnAction(eSelectionAction.NarrowIn);
        }
        private void btnNarrowDx_Click(object sender, EventArgs e)
        {
            OnAction(eSelectionAction.NarrowRight);
        }
        private void btnMoveLeft_Click(object sender, EventArgs e)
        {
            OnAction(eSelectionAction.MoveLeft);
        }
        private void btnMoveRight_Click(object sender, EventArgs e)
        {
            OnAction(eSelectionAction.MoveRight);
        }

        private void lblTitle_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _TopBarMouseDown = true;
                // The point is stored in screen coordinates, so later moves compare positions that
                // do not shift as the form moves.
                _StartMovePoint = this.PointToScreen(new Point(e.X, e.Y));
            }
        }

        private void lblTitle_MouseUp(object sender, MouseEventArgs e)
        {
            _TopBarMouseDown = false;
        }

        private void lblTitle_MouseMove(object sender, MouseEventArgs e)
        {
            if (_TopBarMouseDown)
            {
                Point p = this.PointToScreen(new Point(e.X, e.Y));
                // Both points go through the same conversion, so the label's offset cancels in the
                // difference. For example, a start of (200,100) and a current point of (210,95)
                // move the form by +10, -5.
                this.Location = new Point(this.Location.X + p.X - _StartMovePoint.X, this.Location.Y + p.Y - _StartMovePoint.Y);
                // The base point is reset after each move, so every MouseMove applies only the
                // change since the previous one.
                _StartMovePoint = p;
            }
        }

        private void lblClose_Click(object sender, EventArgs e)
        {
            // The form does not close itself here; the SelectionAction subscriber decides what
            // Close does.
            OnAction(eSelectionAction.Close);
        }
        #endregion

        #region Codice generato dalla finestra di progettazione
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Sets FormBorderStyle to None, which removes the system title bar; this is why dragging
        /// is done through lblTitle. StartPosition is Manual, so the caller places the window with
        /// Location.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnMoveRight = new System.Windows.Forms.Button();
            this.btnMoveLeft = new System.Windows.Forms.Button();
            this.btnNarrowIn = new System.Windows.Forms.Button();
            this.btnNarrowDx = new System.Windows.Forms.Button();
            this.btnNarrowSx = new System.Windows.Forms.Button();
            this.btnExpandOut = new System.Windows.Forms.Button();
            this.btnExpandDx = new System.Windows.Forms.Button();
            this.btnExpandSx = new System.Windows.Forms.Button();
            this.lblMove = new System.Windows.Forms.Label();
            this.lblNarrow = new System.Windows.Forms.Label();
            this.lblExpand = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblClose = new System.Windows.Forms.Label();
            this.ucboMult = new TallaLin.BaseUserControls.UComboBox();
            this.SuspendLayout();
            // 
            // btnMoveRight
            // 
            this.btnMoveRight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMoveRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveRight.Location = new System.Drawing.Point(50, 179);
            this.btnMoveRight.Name = "btnMoveRight";
            this.btnMoveRight.Size = new System.Drawing.Size(30, 25);
            this.btnMoveRight.TabIndex = 29;
            this.btnMoveRight.UseVisualStyleBackColor = true;
            this.btnMoveRight.Click += new System.EventHandler(this.btnMoveRight_Click);
            // 
            // btnMoveLeft
            // 
            this.btnMoveLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMoveLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveLeft.Location = new System.Drawing.Point(14, 179);
            this.btnMoveLeft.Name = "btnMoveLeft";
            this.btnMoveLeft.Size = new System.Drawing.Size(30, 25);
            this.btnMoveLeft.TabIndex = 28;
            this.btnMoveLeft.UseVisualStyleBackColor = true;
            this.btnMoveLeft.Click += new System.EventHandler(this.btnMoveLeft_Click);
            // 
            // btnNarrowIn
            // 
            this.btnNarrowIn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNarrowIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNarrowIn.Location = new System.Drawing.Point(50, 119);
            this.btnNarrowIn.Name = "btnNarrowIn";
            this.btnNarrowIn.Size = new System.Drawing.Size(45, 25);
            this.btnNarrowIn.TabIndex = 27;
            this.btnNarrowIn.UseVisualStyleBackColor = true;
            this.btnNarrowIn.Click += new System.EventHandler(this.btnNarrowIn_Click);
            // 
            // btnNarrowDx
            // 
            this.btnNarrowDx.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNarrowDx.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNarrowDx.Location = new System.Drawing.Point(101, 119);
            this.btnNarrowDx.Name = "btnNarrowDx";
            this.btnNarrowDx.Size = new System.Drawing.Size(30, 25);
            this.btnNarrowDx.TabIndex = 26;
            this.btnNarrowDx.UseVisualStyleBackColor = true;
            this.btnNarrowDx.Click += new System.EventHandler(this.btnNarrowDx_Click);
            // 
            // btnNarrowSx
            // 
            this.btnNarrowSx.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNarrowSx.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNarrowSx.Location = new System.Drawing.Point(14, 119);
            this.btnNarrowSx.Name = "btnNarrowSx";
            this.btnNarrowSx.Size = new System.Drawing.Size(30, 25);
            this.btnNarrowSx.TabIndex = 25;
            this.btnNarrowSx.UseVisualStyleBackColor = true;
            this.btnNarrowSx.Click += new System.EventHandler(this.btnNarrowSx_Click);
            // 
            // btnExpandOut
            // 
            this.btnExpandOut.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExpandOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExpandOut.Location = new System.Drawing.Point(50, 59);
            this.btnExpandOut.Name = "btnExpandOut";
            this.btnExpandOut.Size = new System.Drawing.Size(45, 25);
            this.btnExpandOut.TabIndex = 24;
            this.btnExpandOut.UseVisualStyleBackColor = true;
            this.btnExpandOut.Click += new System.EventHandler(this.btnExpandOut_Click);
            // 
            // btnExpandDx
            // 
            this.btnExpandDx.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExpandDx.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExpandDx.Location = new System.Drawing.Point(101, 59);
            this.btnExpandDx.Name = "btnExpandDx";
            this.btnExpandDx.Size = new System.Drawing.Size(30, 25);
            this.btnExpandDx.TabIndex = 23;
            this.btnExpandDx.UseVisualStyleBackColor = true;
            this.btnExpandDx.Click += new System.EventHandler(this.btnExpandDx_Click);
            // 
            // btnExpandSx
            // 
            this.btnExpandSx.BackColor = System.Drawing.Color.White;
            this.btnExpandSx.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExpandSx.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExpandSx.Location = new System.Drawing.Point(14, 59);
            this.btnExpandSx.Name = "btnExpandSx";
            this.btnExpandSx.Size = new System.Drawing.Size(30, 25);
            this.btnExpandSx.TabIndex = 22;
            this.btnExpandSx.UseVisualStyleBackColor = false;
            this.btnExpandSx.Click += new System.EventHandler(this.btnExpandSx_Click);
            // 
            // lblMove
            // 
            this.lblMove.AutoSize = true;
            this.lblMove.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMove.Location = new System.Drawing.Point(11, 158);
            this.lblMove.Name = "lblMove";
            this.lblMove.Size = new System.Drawing.Size(42, 16);
            this.lblMove.TabIndex = 21;
            this.lblMove.Text = "Move";
            // 
            // lblNarrow
            // 
            this.lblNarrow.AutoSize = true;
            this.lblNarrow.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNarrow.Location = new System.Drawing.Point(11, 98);
            this.lblNarrow.Name = "lblNarrow";
            this.lblNarrow.Size = new System.Drawing.Size(51, 16);
            this.lblNarrow.TabIndex = 20;
            this.lblNarrow.Text = "Narrow";
            // 
            // lblExpand
            // 
            this.lblExpand.AutoSize = true;
            this.lblExpand.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblExpand.Location = new System.Drawing.Point(11, 38);
            this.lblExpand.Name = "lblExpand";
            this.lblExpand.Size = new System.Drawing.Size(54, 16);
            this.lblExpand.TabIndex = 19;
            this.lblExpand.Text = "Expand";
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTitle.BackColor = System.Drawing.Color.Gray;
            this.lblTitle.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(5, 5);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(114, 23);
            this.lblTitle.TabIndex = 30;
            this.lblTitle.Text = "Selection";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblTitle_MouseDown);
            this.lblTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblTitle_MouseMove);
            this.lblTitle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblTitle_MouseUp);
            // 
            // lblClose
            // 
            this.lblClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblClose.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblClose.Location = new System.Drawing.Point(125, 5);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new System.Drawing.Size(19, 23);
            this.lblClose.TabIndex = 31;
            this.lblClose.Text = "X";
            this.lblClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblClose.Click += new System.EventHandler(this.lblClose_Click);
            // 
            // ucboMult
            // 
            this.ucboMult.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.ucboMult.EventDisabled = false;
            this.ucboMult.Id = null;
            this.ucboMult.Location = new System.Drawing.Point(14, 219);
            this.ucboMult.Name = "ucboMult";
            this.ucboMult.SelectedIndex = 0;
            this.ucboMult.SelectedText = "Value";
            this.ucboMult.Size = new System.Drawing.Size(117, 30);
            this.ucboMult.TabIndex = 32;
            // 
            // frmManageSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(151, 263);
            this.Controls.Add(this.ucboMult);
            this.Controls.Add(this.lblClose);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnMoveRight);
            this.Controls.Add(this.btnMoveLeft);
            this.Controls.Add(this.btnNarrowIn);
            this.Controls.Add(this.btnNarrowDx);
            this.Controls.Add(this.btnNarrowSx);
            this.Controls.Add(this.btnExpandOut);
            this.Controls.Add(this.btnExpandDx);
            this.Controls.Add(this.btnExpandSx);
            this.Controls.Add(this.lblMove);
            this.Controls.Add(this.lblNarrow);
            this.Controls.Add(this.lblExpand);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmManageSelection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmManageSelection";
            this.Load += new System.EventHandler(this.frmManageSelection_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
