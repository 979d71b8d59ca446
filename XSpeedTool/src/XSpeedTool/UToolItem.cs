/*
 * A clickable tool entry with an icon and a title label that reports clicks through its Selected
 * event. The constructor parses a style text, or a built-in default, into a ToolItemStyle. It
 * applies the font and the selected and unselected colors only when every value parses, and loads
 * an icon file from the style directory whose entry matches the item's id. The Load event paints
 * colors, icon and title from the stored state, and SetSelected and SetText repaint later. Title
 * fitting always starts from the font captured at the end of construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using TallaLin.Util;

namespace XSpeedTool
{
    public partial class UToolItem : UserControl
    {
        public delegate void SelectedDelegate(object sender);
        public event SelectedDelegate Selected;

        public static string CLASS_ITEM = "tool_item";

        /// <summary>
        /// Target of Style.ParseStyle; the field names are the keys the style text uses, as
        /// DefaultStyle's font and font_size show.
        /// </summary>
        public class ToolItemStyle
        {
            public string font = "";
            public float font_size = -1;
            public string fore_unselected_color = "";
            public string fore_selected_color = "";
            public string back_unselected_color = "";
            public string back_selected_color = "";
            /// <summary>
            /// Per-tool icons: the constructor uses the first entry whose tool_name equals the
            /// item's id and reads tool_image as a file name inside the style directory.
            /// </summary>
            public List<ToolImage> image;
            public ToolItemStyle()
            {

            }

            public class ToolImage
            {
                public string tool_name;
                public string tool_image;
                public ToolImage()
                {

                }
            }
        }

        /// <summary>
        /// Colors are packed RGB with a zero alpha byte, and the painting code wraps them in
        /// Color.FromArgb(255, ...) to make them opaque, so 0x414042 paints as red 0x41, green
        /// 0x40, blue 0x42.
        /// </summary>
        private const int BACK_UNSELECTED_COLOR = 0x414042;
        private const int BACK_SELECTED_COLOR = 0x5c97c1;
        private const int FORE_UNSELECTED_COLOR = 0xffffff;
        private const int FORE_SELECTED_COLOR = 0xffffff;

        private string _Id;
        private int _BackUnselectedColor = BACK_UNSELECTED_COLOR;
        private int _BackSelectedColor = BACK_SELECTED_COLOR;
        private int _ForeUnselectedColor = FORE_UNSELECTED_COLOR;
        private int _ForeSelectedColor = FORE_SELECTED_COLOR;
        private Bitmap _ToolImage;
        private string _ToolText;
        private bool _IsSelected;
        /// <summary>
        /// Object held for the owner; this class never reads it.
        /// </summary>
        private object _LinkedTool;
        /// <summary>
        /// When false, clicks are ignored and the cursor shows as the default arrow.
        /// </summary>
        private bool _SelectionAllowed = true;
        /// <summary>
        /// Base font for title fitting, so a shorter text set later can grow back to the full size.
        /// </summary>
        private Font _OrigTextFont;

        public UToolItem(string id, string cssstyle = "", string style_directory = "", CustomFonts custom_fonts=null)
        {
            InitializeComponent();
            _Id = id;
            // An empty style falls back to DefaultStyle, so the parse below runs even when no
            // style is given.
            if (cssstyle == "")
            {
                cssstyle = DefaultStyle();
            }
            if (cssstyle != "")
            {
                bool ok;
                // A parse failure leaves the designer font and the default colors in place.
                ToolItemStyle panel_style = Style.ParseStyle<ToolItemStyle>(cssstyle, null, out ok);
                if (ok)
                {
                    try
                    {
                        Font font = null;
                        bool fontbold = false;
                        Color fontcolor = Color.Black;
                        if (ok)
                            ok = Style.GetFont(panel_style.font, panel_style.font_size, (int)lblToolTitle.Font.Size, "", out font, out fontbold, out fontcolor, custom_fonts);

                        int back_unselected_color = 0;
                        // Each color is parsed only when given, and an empty string keeps the
                        // default; any parse failure clears ok, so none of the style is applied,
                        // not even the font.
                        if (panel_style.back_unselected_color != "" && !Style.GetInteger(panel_style.back_unselected_color, out back_unselected_color))
                            ok = false;

                        int back_selected_color = 0;
                        if (ok && panel_style.back_selected_color != "" && !Style.GetInteger(panel_style.back_selected_color, out back_selected_color))
                            ok = false;

                        int fore_unselected_color = 0;
                        if (ok && panel_style.fore_unselected_color != "" && !Style.GetInteger(panel_style.fore_unselected_color, out fore_unselected_color))
                            ok = false;

                        int fore_selected_color = 0;
                        if (ok && panel_style.fore_selected_color != "" && !Style.GetInteger(panel_style.fore_selected_color, out fore_selected_color))
                            ok = false;

                        if (ok)
                        {
                            lblToolTitle.Font = font;
                            if (panel_style.back_unselected_color != "")
                                _BackUnselectedColor = back_unselected_color;
                            if (panel_style.back_selected_color != "")
                                _BackSelectedColor = back_selected_color;
                            if (panel_style.fore_unselected_color != "")
                                _ForeUnselectedColor = fore_unselected_color;
                            if (panel_style.fore_selected_color != "")
                                _ForeSelectedColor = fore_selected_color;
                            // Only the first entry with a matching tool_name counts; a missing
                            // file or a bitmap that fails to load ends the search with no icon.
                            if( panel_style.image != null && panel_style.image.Count > 0 )
                            {
                                foreach( ToolItemStyle.ToolImage tool_image in panel_style.image )
                                {
                                    if( tool_image.tool_name == _Id )
                                    {
                                        if (!System.IO.File.Exists(style_directory + "\\" + tool_image.tool_image))
                                            break;
                                        try
                                        {
                                            Bitmap bitmap = new Bitmap(style_directory + "\\" + tool_image.tool_image);
                                            _ToolImage = bitmap;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;

                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            // Captured after styling, so fitting starts from the styled font, not the designer
            // one.
            _OrigTextFont = lblToolTitle.Font;
        }

        public string Id
        {
            get
            {
                return (_Id);
            }
        }

        public int BackUnselectedColor
        {
            get
            {
                return (_BackUnselectedColor);
            }
            set
            {
                _BackUnselectedColor = value;
            }
        }

        public int BackSelectedColor
        {
            get
            {
                return (_BackSelectedColor);
            }
            set
            {
                _BackSelectedColor = value;
            }
        }

        public int ForeUnselectedColor
        {
            get
            {
                return (_ForeUnselectedColor);
            }
            set
            {
                _ForeUnselectedColor = value;
            }
        }

        public int ForeSelectedColor
        {
            get
            {
                return (_ForeSelectedColor);
            }
            set
            {
                _ForeSelectedColor = value;
            }
        }


        /// <summary>
        /// Read by the Load handler; setting it after Load does not change the shown icon.
        /// </summary>
        public Bitmap ToolImage
        {
            set
            {
                _ToolImage = value;
            }

            get
            {
                return (_ToolImage);
            }
        }

        /// <summary>
        /// Plain storage; unlike SetText it neither updates the label nor refits the font.
        /// </summary>
        public string ToolText
        {
            set
            {
                _ToolText = value;
            }

            get
            {
                return (_ToolText);
            }
        }

        /// <summary>
        /// Starts from the original size and steps down by 0.5 points until the text fits the label
        /// width, so a text that already fits keeps the original size. The font is swapped only
        /// when the result differs from the label's current size.
        /// </summary>
        private void AdjustTextFontSize(string text)
        {
            float orig_font_size = _OrigTextFont.Size;
            float font_size = orig_font_size;
            Font font = new Font(_OrigTextFont.FontFamily, font_size);
            Size orig_size = TextRenderer.MeasureText(_ToolText, font);
            Size size = orig_size;
            while (size.Width > lblToolTitle.Width)
            {
                font_size = font_size - (float)0.5;
                font = new Font(_OrigTextFont.FontFamily, font_size);
                size = TextRenderer.MeasureText(text, font);
            }
            if (font_size != lblToolTitle.Font.Size)
            {
                lblToolTitle.Font = font;
            }
        }

        private void UToolItem_Load(object sender, EventArgs e)
        {
            // Colors follow _IsSelected as set before the control was shown, because the
            // IsSelected setter does not repaint.
            if (_IsSelected)
            {
                this.BackColor = Color.FromArgb(255, Color.FromArgb((int)_BackSelectedColor));
                lblToolTitle.ForeColor = Color.FromArgb(255, Color.FromArgb((int)_ForeSelectedColor));
            }
            else
            {
                this.BackColor = Color.FromArgb(255, Color.FromArgb((int)_BackUnselectedColor));
                lblToolTitle.ForeColor = Color.FromArgb(255, Color.FromArgb((int)_ForeUnselectedColor));
            }
            if (_ToolImage != null)
            {
                picTool.Image = _ToolImage;
            }
            lblToolTitle.Text = _ToolText;
            AdjustTextFontSize(_ToolText);
        }

        /// <summary>
        /// Repaints and records the state; once the item is shown, use this rather than IsSelected.
        /// </summary>
        public void SetSelected(bool isselected)
        {
            if (isselected)
            {
                this.BackColor = Color.FromArgb(255, Color.FromArgb(_BackSelectedColor));
                lblToolTitle.ForeColor = Color.FromArgb(255, Color.FromArgb(_ForeSelectedColor));
            }
            else
            {
                this.BackColor = Color.FromArgb(255, Color.FromArgb(_BackUnselectedColor));
                lblToolTitle.ForeColor = Color.FromArgb(255, Color.FromArgb(_ForeUnselectedColor));
            }
            _IsSelected = isselected;
        }

        public void SetText(string text)
        {
            _ToolText = text;
            lblToolTitle.Text = text;
            AdjustTextFontSize(text);
        }

        public bool IsSelected
        {
            set
            {
                _IsSelected = value;
            }
            get
            {
                return (_IsSelected);
            }
        }

        public object LinkedTool
        {
            set
            {
                _LinkedTool = value;
            }
            get
            {
                return (_LinkedTool);
            }
        }

        /// <summary>
        /// Raised only when there is a subscriber and selection is allowed, whichever of the item,
        /// label or icon was clicked.
        /// </summary>
        private void OnSelected()
        {
            if (Selected != null && _SelectionAllowed)
            {
                Selected(this);
            }
        }

        private void UToolItem_Click(object sender, EventArgs e)
        {
            OnSelected();
        }

        private void lblToolTitle_Click(object sender, EventArgs e)
        {
            OnSelected();
        }

        private void picTool_Click(object sender, EventArgs e)
        {
            OnSelected();
        }

        /// <summary>
        /// The cursor is set on each direct child as well as on the item, since each child shows
        /// its own cursor.
        /// </summary>
        public void SelectionAllowed(bool allowed)
        {
            _SelectionAllowed = allowed;
            Cursor cur;
            if (allowed)
            {
                cur = Cursors.Hand;
            }
            else
            {
                cur = Cursors.Default;
            }
            foreach (Control ctl in this.Controls)
            {
                ctl.Cursor = cur;
            }
            this.Cursor = cur;
        }

        /// <summary>
        /// JSON-like text holding only a font and a size of 8, so the colors keep their constant
        /// defaults.
        /// </summary>
        public string DefaultStyle()
        {
            string style = "";
            style +=  "{";
            style +=  "\"font\": \"conthrax-sb\",";
            style +=  "\"font_size\": 8";
            style +=   "}";
            return (style);
        }
    }
}
