/*
 * Small black overlay showing two white text lines, an upper value line and a lower position line;
 * callers set both as plain strings through its two properties.
 */
using System.Windows.Forms;

using TallaLin;


namespace XSpeedTool
{
    public partial class UCursorValues : UserControl
    {

        public UCursorValues()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes the upper label's text as is, with no formatting or unit added.
        /// </summary>
        public string CursorValue
        {
            get
            {
                return lblCursorValue.Text;
            }

            set
            {
                lblCursorValue.Text = value;
            }
        }

        public string CursorPos
        {
            get
            {
                return lblCursorPos.Text;
            }

            set
            {
                lblCursorPos.Text = value;
            }
        }
        


    }

}
