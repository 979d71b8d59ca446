using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallaLin.BaseUserControls
{
    /// <summary>
    /// Drop-down list showing the selection in a label. Items hold any object and are shown with
    /// ToString(). After changing Items the owner calls UpdateList, then sets the selection.
    /// </summary>
    public class UComboBox : UserControl
    {
        public delegate void SelectionChangedDelegate(object sender, int selected_index);

        /// <summary>
        /// Raised when SelectedIndex changes, by the user or by code, unless EventDisabled is set.
        /// </summary>
        public event SelectionChangedDelegate SelectionChanged;

        private Label _TextLabel;
        private Button _btnOpen;
        private ContextMenuStrip _mnuList;

        private List<object> _Items = new List<object>();
        private int _SelectedIndex = -1;
        private bool _EventDisabled = false;
        private string _Id;

        public UComboBox()
        {
            InitializeComponent();
        }

        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public bool EventDisabled
        {
            get { return _EventDisabled; }
            set { _EventDisabled = value; }
        }

        public List<object> Items
        {
            get { return _Items; }
        }

        public Label TextLabel
        {
            get { return _TextLabel; }
        }

        /// <summary>
        /// An index outside the list, including any index while the list is empty, clears the
        /// selection to -1 and the shown text.
        /// </summary>
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                int index = (value >= 0 && value < _Items.Count) ? value : -1;
                bool changed = (index != _SelectedIndex);
                _SelectedIndex = index;
                _TextLabel.Text = (index >= 0) ? ItemText(index) : "";
                if (changed)
                {
                    OnSelectionChanged();
                }
            }
        }

        /// <summary>
        /// Setting selects the first item whose text matches. A text found in no item leaves no
        /// selection but is still shown, e.g. a stored port that is not present now.
        /// </summary>
        public string SelectedText
        {
            get { return _TextLabel.Text; }
            set
            {
                int index = -1;
                for (int i = 0; i < _Items.Count; i++)
                {
                    if (ItemText(i) == value)
                    {
                        index = i;
                        break;
                    }
                }
                SelectedIndex = index;
                if (index < 0)
                {
                    _TextLabel.Text = value;
                }
            }
        }

        /// <summary>
        /// Takes over the current Items: a selection beyond the new list is cleared, a valid one
        /// shows the text of its new item.
        /// </summary>
        public void UpdateList()
        {
            if (_SelectedIndex >= _Items.Count)
            {
                SelectedIndex = -1;
            }
            else if (_SelectedIndex >= 0)
            {
                _TextLabel.Text = ItemText(_SelectedIndex);
            }
        }

        private string ItemText(int index)
        {
            object item = _Items[index];
            return (item != null) ? item.ToString() : "";
        }

        private void OnSelectionChanged()
        {
            if (!_EventDisabled && SelectionChanged != null)
            {
                SelectionChanged(this, _SelectedIndex);
            }
        }

        /// <summary>
        /// The list is rebuilt from Items each time it opens, and shown under the control.
        /// </summary>
        private void OpenList(object sender, EventArgs e)
        {
            _mnuList.Items.Clear();
            for (int i = 0; i < _Items.Count; i++)
            {
                ToolStripMenuItem itm = new ToolStripMenuItem(ItemText(i));
                itm.Tag = i;
                itm.Checked = (i == _SelectedIndex);
                itm.Click += new EventHandler(this.ListItem_Click);
                _mnuList.Items.Add(itm);
            }
            if (_mnuList.Items.Count > 0)
            {
                _mnuList.MinimumSize = new Size(this.Width, 0);
                _mnuList.Show(this, new Point(0, this.Height));
            }
        }

        private void ListItem_Click(object sender, EventArgs e)
        {
            SelectedIndex = (int)((ToolStripMenuItem)sender).Tag;
        }

        private void InitializeComponent()
        {
            this._TextLabel = new Label();
            this._btnOpen = new Button();
            this._mnuList = new ContextMenuStrip();
            this.SuspendLayout();
            // 
            // _TextLabel
            // 
            this._TextLabel.Dock = DockStyle.Fill;
            this._TextLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._TextLabel.ForeColor = Color.White;
            this._TextLabel.Name = "_TextLabel";
            this._TextLabel.TextAlign = ContentAlignment.MiddleLeft;
            this._TextLabel.Click += new EventHandler(this.OpenList);
            // 
            // _btnOpen
            // 
            this._btnOpen.Dock = DockStyle.Right;
            this._btnOpen.FlatAppearance.BorderSize = 0;
            this._btnOpen.FlatStyle = FlatStyle.Flat;
            this._btnOpen.ForeColor = Color.White;
            this._btnOpen.Name = "_btnOpen";
            this._btnOpen.Size = new Size(20, 30);
            this._btnOpen.TabStop = false;
            this._btnOpen.Text = "\u25BC";
            this._btnOpen.Click += new EventHandler(this.OpenList);
            // 
            // UComboBox
            // 
            this.BackColor = Color.FromArgb(92, 151, 193);
            this.Controls.Add(this._TextLabel);
            this.Controls.Add(this._btnOpen);
            this.Name = "UComboBox";
            this.Size = new Size(102, 30);
            this.ResumeLayout(false);
        }
    }
}
