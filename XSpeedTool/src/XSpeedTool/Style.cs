/*
 * Helpers that turn style settings into usable values. They load a CSS file from the Style folder
 * under the application path and deserialize text as JSON into a caller-supplied type, falling
 * back to a default. They parse decimal or '#'-prefixed hexadecimal integers, and build a font and
 * color from a name, size and color string. GetFont uses GetInteger for its color and tries a
 * custom font family before an installed font.
 */
using System;
using System.Windows.Forms;
using System.IO;
using TallaLin;
using System.Drawing;
using XSpeedTool.BaseUserControls;
using XSpeedTool.Properties;
using System.Globalization;
using TallaLin.Util;
using System.Web.Script.Serialization;
using AForge.Math;

namespace XSpeedTool
{
    internal class Style
    {
        public static string GetStyleCss(string app_path, string item)
        {
            string css = "";
            // For example, app_path C:\App and item main give C:\App\Style\main.css; a missing
            // file yields an empty string, not an error.
            string stylefile = app_path + "\\" + "Style" + "\\" + item + ".css";
            if (File.Exists(stylefile))
            {
                css = File.ReadAllText(stylefile);
            }
            return css;
        }

        public static string GetStyleDirectory(string app_path)
        {
            return app_path + "\\" + "Style";
        }

        /// <summary>
        /// Any deserialization failure, such as malformed JSON, returns defobj with isvalid false;
        /// on success defobj is ignored.
        /// </summary>
        public static T ParseStyle<T>(string cssstyle, T defobj, out bool isvalid)
        {
            try
            {
                JavaScriptSerializer ser = new JavaScriptSerializer();
                T obj = ser.Deserialize<T>(cssstyle);
                isvalid = true;
                return obj;

            }
            catch (Exception)
            {
                isvalid = false;
            }
            return defobj;
        }

        public static bool GetInteger(string value, out int retvalue)
        {
            bool parsed = false;

            retvalue = 0;

            string s = value;

            if (s != "")
            {
                NumberStyles stlye = NumberStyles.Number;
                // A leading '#' switches to hexadecimal, so "#FF0000" gives 16711680; a lone "#"
                // becomes empty and reports false.
                if (s.StartsWith("#"))
                {
                    stlye = NumberStyles.HexNumber;
                    if (s.Length > 1)
                    {
                        s = s.Substring(1);
                    }
                    else
                    {
                        s = "";
                    }
                }

                if (s != "" )
                {
                    parsed = int.TryParse(s, stlye, CultureInfo.InvariantCulture, out retvalue);
                }

            }
            return parsed;

        }

        /// <summary>
        /// Returns false only when the named font cannot be created or the color fails to parse; a
        /// font failure skips color parsing. A null or empty name leaves out_font null but can
        /// still succeed.
        /// </summary>
        public static bool GetFont(string font_name, float font_size, float default_font_size, string font_color, out Font out_font, out bool has_color, out Color out_color, CustomFonts custom_fonts)
        {
            bool ok = true;
            out_font = null;
            has_color = false;
            if (font_name != null && font_name != "")
            {
                // A nonpositive font_size falls back to default_font_size, so 0 and 12 give 12.
                float size = default_font_size;
                if (font_size > 0)
                {
                    size = font_size;
                }

                if (custom_fonts != null)
                {
                    FontFamily family = custom_fonts.GetFont(font_name);
                    if (family != null)
                    {
                        out_font = new Font(family, size, FontStyle.Regular);
                    }
                }
                if (out_font == null)
                {
                    try
                    {
                        out_font = new Font(font_name, size, System.Drawing.FontStyle.Regular);
                    }
                    catch (Exception)
                    {
                        ok = false;
                    }
                }
            }

            if (ok && font_color != null && font_color != "")
            {
                int c = -1;
                ok = GetInteger(font_color, out c);
                if (ok)
                {
                    // Forces full opacity, so "#00FF00" (alpha 0) becomes opaque green rather than
                    // invisible.
                    out_color = Color.FromArgb(255, Color.FromArgb(c));
                    has_color = true;
                }
                else
                {
                    out_color = Color.Black;
                }
            }
            else
            {
                has_color = false;
                out_color = Color.Black;
            }
            return ok;
        }
    }
}
