using System.Windows.Forms;

namespace TallaLin.BaseUserControls
{
    // 
    // Used to remove focus from UI and capture keys by main form
    // 
    class NsButton : Button
    {
        /// <summary>
        /// A button that cannot be selected never takes focus, so keys still reach the form.
        /// </summary>
        public NsButton()
            : base()
        {
            SetStyle(ControlStyles.Selectable, false);
        }
    }
}
