/*
 * Base user control for tool pages. It stores the style text, style directory and custom fonts
 * passed to SetStyle, plus a dictionary object and a loaded flag, and offers empty virtual hooks
 * for subclasses. ReloadTexts ties the hooks together: it re-applies the stored style, reloads
 * texts, then shrinks button fonts until each text fits. ShowWaitingObject overlays an animated
 * picture centered on the control or on _CenteredOn, creating it on first use and only hiding it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

using TallaLin.Util;

namespace XSpeedTool
{
    public partial class UTool : UserControl
    {
        public static string CLASS_ITEM = "tool"; 

        private string _Id="";
        /// <summary>
        /// Set only by the Load event, so it stays false until the control is first shown.
        /// </summary>
        private bool _Loaded = false;
        private PictureBox _WaitingPicture = null;
        protected bool _Waiting = false;
        /// <summary>
        /// When set, the waiting picture is centered over this control instead of the whole tool;
        /// its Location is in its parent's coordinates while the picture is added to this control,
        /// so the two line up when it is a direct child.
        /// </summary>
        protected Control _CenteredOn = null;                                   // Wating picture centered on
        protected TallaLin.Dictionary.Dictionary _Dictionary = null;
        protected CustomFonts _CustomFonts = null;

        protected string _CssStyle = "";
        protected string _CssStyleDirectory = "";

        public UTool()
        {
            InitializeComponent();
        }

        private void UTool_Load(object sender, EventArgs e)
        {
            _Loaded = true;
        }

        public string Id
        {
            get
            {
                return (_Id);
            }

            set
            {
                _Id = value;
            }
        }

        public bool Loaded
        {
            get
            {
                return (_Loaded);
            }
        }

        /// <summary>
        /// The base version only stores the values; the parameterless overload passes them back in,
        /// so an override receives the same values again on ReloadTexts.
        /// </summary>
        public virtual void SetStyle(string cssstyle="", string style_directory="", 
                TallaLin.Util.CustomFonts custom_fonts=null)
        {
            _CssStyle = cssstyle;
            _CssStyleDirectory = style_directory;
            _CustomFonts = custom_fonts;
        }

        public void SetStyle()
        {
            SetStyle(_CssStyle, _CssStyleDirectory, _CustomFonts);
        }

        public virtual string DefaultStyle()
        {
            string style = "";
            return (style);
        }

        /// <summary>
        /// The picture is repositioned on every show, so it follows changes in the size or position
        /// of the target.
        /// </summary>
        public void ShowWaitingObject(bool show)
        {
            if (show)
            {

                if (_WaitingPicture == null)
                {
                    _WaitingPicture = new PictureBox();
                    // The gif is read from a resource embedded in the entry assembly under a name
                    // prefixed with the product name.
                    string name = Application.ProductName + ".Resources.gloading.gif";
                    Bitmap image = new Bitmap(Assembly.GetEntryAssembly().GetManifestResourceStream(name));
                    _WaitingPicture.Size = image.Size;
                    _WaitingPicture.SizeMode = PictureBoxSizeMode.StretchImage;
                    _WaitingPicture.Image = image;
                    // Clips the picture to the ellipse inscribed in its rectangle, so the image
                    // corners are not drawn.
                    GraphicsPath path = new GraphicsPath();
                    path.AddEllipse(_WaitingPicture.DisplayRectangle);
                    _WaitingPicture.Region = new System.Drawing.Region(path);
                    Point location = new Point(0,0);
                    Size controlsize = this.Size;
                    if( _CenteredOn != null )
                    {
                        controlsize = _CenteredOn.Size;
                        location = _CenteredOn.Location;
                    }
                    // Integer centering: with the default 852x555 size and a 100x100 image the
                    // picture lands at (376, 227).
                    _WaitingPicture.Location = new Point(
                        location.X + (controlsize.Width - _WaitingPicture.Size.Width) / 2,
                        location.Y + (controlsize.Height - _WaitingPicture.Size.Height) / 2);
                    this.Controls.Add(_WaitingPicture);
                    _WaitingPicture.BringToFront();
                    // Pumps pending messages so the picture paints before the caller continues its
                    // work on the UI thread.
                    Application.DoEvents();
                }
                else
                {
                    Point location = new Point(0,0);
                    Size controlsize = this.Size;
                    if( _CenteredOn != null )
                    {
                        controlsize = _CenteredOn.Size;
                        location = _CenteredOn.Location;
                    }
                    _WaitingPicture.Location = new Point(
                        location.X + (controlsize.Width - _WaitingPicture.Size.Width) / 2,
                        location.Y + (controlsize.Height - _WaitingPicture.Size.Height) / 2);
                    _WaitingPicture.Visible = true;
                    Application.DoEvents();
                }
                
            }
            else
            {
                if (_WaitingPicture != null)
                {
                    _WaitingPicture.Visible = false;
                }
            }
            _Waiting = show;
        }

        /// <summary>
        /// Style comes first, then texts, and buttons are refit last, since the fit measures the
        /// current text.
        /// </summary>
        public virtual void ReloadTexts()
        {
            SetStyle();
            LoadTexts();
            AdjustFontSize(typeof(Button));
        }

        public virtual void LoadTexts()
        {
        }

        public virtual void EnableCommands(bool enable, bool islegal)
        {
        }

        public virtual void PreLoadControls()
        {
        }

        public virtual void PostLoadControls()
        {
        }

        public TallaLin.Dictionary.Dictionary DictionaryObj
        {
            set
            {
                _Dictionary = value;
            }
            get
            {
                return (_Dictionary);
            }
        }

        /// <summary>
        /// Only direct children whose type equals controls_type exactly are checked; subclasses and
        /// nested controls are skipped.
        /// </summary>
        public bool AdjustFontSize(Type controls_type)
        {
            bool adjusted = false;
            foreach (Control ctl in this.Controls)
            {
                if (ctl.GetType() == controls_type)
                {
                    float orig_font_size = ctl.Font.Size;
                    float font_size = orig_font_size;
                    Font font = new Font(ctl.Font.FontFamily, font_size);
                    Size orig_size = TextRenderer.MeasureText(ctl.Text, font);
                    Size size = orig_size;
                    // Shrinks in 0.5-point steps until the text fits the client width less twice
                    // the horizontal margin: a 100-pixel button with margins 3 and 3 leaves 88
                    // pixels.
                    while (size.Width > (ctl.ClientSize.Width-ctl.Margin.Horizontal * 2))
                    {
                        font_size = font_size - (float)0.5;
                        font = new Font(ctl.Font.FontFamily, font_size);
                        size = TextRenderer.MeasureText(ctl.Text, font);
                    }
                    // The font is replaced only after at least one step; the result reports
                    // whether any control changed.
                    if (font_size != ctl.Font.Size)
                    {  
                        ctl.Font = font;
                        adjusted = true;
                    }
                }
            }
            return (adjusted);
        }

    }
}
