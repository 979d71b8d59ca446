using System.Drawing;

namespace ClassLicense.My.Resources
{
    internal sealed class Resources
    {
        /// <summary>
        /// Placeholder for the product logo (82x82, blank); Common.Logo replaces it.
        /// </summary>
        internal static Bitmap logo_little{
            get{
                Bitmap b = new Bitmap(82, 82);
                using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.White);
                return b;
            }
        }
    }
}
