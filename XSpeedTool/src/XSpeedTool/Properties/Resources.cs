// The images the designers read from Properties.Resources. The original pictures are not part of
// the sources, so each one is a blank (transparent) 16x16 placeholder made on request.
using System.Drawing;

namespace XSpeedTool.Properties
{
    /// <summary>
    /// Every property reads through Blank, so each access builds a new 16x16 Bitmap rather than
    /// sharing a cached one. Two reads of the same property return distinct objects, and each
    /// caller owns and may dispose the image it gets.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Sets size and content for every image below, so a change here changes all properties at
        /// once.
        /// </summary>
        private static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        /// <summary>
        /// Nothing is cached, so an image read repeatedly costs one allocation per read until
        /// disposed or collected.
        /// </summary>
        internal static Bitmap Minimize { get { return Blank(); } }
        internal static Bitmap Maximize { get { return Blank(); } }
        internal static Bitmap Close3 { get { return Blank(); } }
        internal static Bitmap Logo_x_speed { get { return Blank(); } }
        internal static Bitmap logo { get { return Blank(); } }
        internal static Bitmap X { get { return Blank(); } }
        internal static Bitmap icona_celle_black { get { return Blank(); } }
        internal static Bitmap freccia_indicazione_peso { get { return Blank(); } }
        internal static Bitmap _1_scale { get { return Blank(); } }
        internal static Bitmap junction_box_mode { get { return Blank(); } }
        internal static Bitmap Round_active_checkbox { get { return Blank(); } }
        internal static Bitmap Round_Checkbox { get { return Blank(); } }
        internal static Bitmap scale_black { get { return Blank(); } }
        internal static Bitmap search { get { return Blank(); } }
        internal static Bitmap settings_black { get { return Blank(); } }
        internal static Bitmap check_black { get { return Blank(); } }
        internal static Bitmap gX { get { return Blank(); } }
        internal static Bitmap gsave { get { return Blank(); } }
        internal static Bitmap white23 { get { return Blank(); } }
        internal static Bitmap tara { get { return Blank(); } }
        /// <summary>
        /// It returns the same kind of image as every property above; only the name differs.
        /// </summary>
        internal static Bitmap zero { get { return Blank(); } }
    }
}
