/*
 * User control with a number label above a text box. CellLenght sets the box's maximum characters
 * and resizes the box, the label and the control together. Number sets the label, and Text and
 * OnlyRead pass straight through to the box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ClassLicense
{
    /// <summary>
    /// One cell of a registration code: its number over a text box of CellLenght characters.
    /// </summary>
    public class Ucasella : UserControl
    {
        private Label lblNumber;
        private TextBox txtCell;
        private int m_Number;

        public Ucasella(){
            this.InitializeComponent();
        }

        private void InitializeComponent(){
            this.lblNumber = new Label();
            this.txtCell = new TextBox();
            this.SuspendLayout();
            lblNumber.Font = new Font("Calibri", 7F);
            lblNumber.Location = new Point(0, 0);
            lblNumber.Size = new Size(50, 12);
            lblNumber.TextAlign = ContentAlignment.TopCenter;
            txtCell.Location = new Point(0, 12);
            txtCell.Width = 50;
            txtCell.TextAlign = HorizontalAlignment.Center;
            this.Controls.Add(lblNumber);
            this.Controls.Add(txtCell);
            this.Size = new Size(50, txtCell.Bottom);
            this.ResumeLayout(false);
        }

        public int CellLenght{
            get { return this.txtCell.MaxLength; }
            set{
                this.txtCell.MaxLength = value;
                // Width is 9 pixels per character plus 10. A length of 5 gives 55 pixels, and the
                // label takes the same width so the number stays centred above the box.
                this.txtCell.Width = value * 9 + 10;
                this.lblNumber.Width = this.txtCell.Width;
                // Height follows the box's Bottom, so the control ends just below it.
                this.Size = new Size(this.txtCell.Width, this.txtCell.Bottom);
            }
        }

        public bool OnlyRead{
            get { return this.txtCell.ReadOnly; }
            set { this.txtCell.ReadOnly = value; }
        }

        public int Number{
            get { return this.m_Number; }
            set{
                this.m_Number = value;
                this.lblNumber.Text = value.ToString();
            }
        }

        /// <summary>
        /// Reading or setting a cell's Text goes to the text box, not to the UserControl itself.
        /// </summary>
        public override string Text{
            get { return this.txtCell.Text; }
            set { this.txtCell.Text = value; }
        }
    }
}
