/*
 * Gives WinForms buttons a hover and press highlight by redrawing an image, kept in a ButtonState
 * object in the button's Tag, at a different brightness. The mouse handlers update the Inside and
 * MouseDown flags on that shared state and then call SetButtonImageLum with a factor. The factor
 * is 1.2 while pressed inside, 0.9 while hovered or while pressed but dragged outside, and 1
 * otherwise. A ButtonState with Img set must be in Tag before any handler runs, or the cast or the
 * Bitmap constructor fails.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TallaLin.BaseUserControls
{
	public class GuiUtils
	{
		/// <summary>
		/// Always starts from the stored original Img, so repeated calls never compound. Each RGB
		/// channel is scaled and then clamped, so at 1.2 a channel of 220 gives 264 and is clamped
		/// to 255, while at 0.9 a channel of 100 becomes 90.
		/// </summary>
		private static void SetButtonImageLum(Button sender, float factor)
		{
			GuiUtils.ButtonState buttonState = (GuiUtils.ButtonState)sender.Tag;
			Image img = buttonState.Img;
			Bitmap bitmap = new Bitmap(img);
			for (int i = 0; i < img.Height; i++)
			{
				for (int j = 0; j < img.Width; j++)
				{
					Color pixel = bitmap.GetPixel(j, i);
					float num = (float)pixel.R;
					float num2 = (float)pixel.G;
					float num3 = (float)pixel.B;
					num *= factor;
					num2 *= factor;
					num3 *= factor;
					byte b = (num <= 255f) ? ((byte)num) : byte.MaxValue;
					byte b2 = (num2 <= 255f) ? ((byte)num2) : byte.MaxValue;
					byte b3 = (num3 <= 255f) ? ((byte)num3) : byte.MaxValue;
					// Alpha is forced to 255, so any transparency in the source image is lost in
					// the result.
					Color color = Color.FromArgb(255, (int)b, (int)b2, (int)b3);
					bitmap.SetPixel(j, i, color);
				}
			}
			sender.Image = bitmap;
		}

		public static void ButtonMouseDown(Button sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				GuiUtils.ButtonState buttonState = (GuiUtils.ButtonState)sender.Tag;
				buttonState.MouseDown = true;
				GuiUtils.SetButtonImageLum(sender, 1.2f);
			}
		}

		public static void ButtonMouseUp(Button sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				GuiUtils.ButtonState buttonState = (GuiUtils.ButtonState)sender.Tag;
				buttonState.MouseDown = false;
				if (!buttonState.Inside)
				{
					GuiUtils.SetButtonImageLum(sender, 1f);
				}
				else
				{
					GuiUtils.SetButtonImageLum(sender, 0.9f);
				}
			}
		}

		public static void ManageMouseMove(Button sender, MouseEventArgs e)
		{
			GuiUtils.ButtonState buttonState = (GuiUtils.ButtonState)sender.Tag;
			// The event coordinates are client-relative, so the test rectangle starts at 0,0
			// rather than at the button's Location.
			Point point = new Point(e.X, e.Y);
			Rectangle rectangle = new Rectangle(0, 0, sender.Width, sender.Height);
			if (rectangle.Contains(point))
			{
				buttonState.Inside = true;
				if (buttonState.MouseDown)
				{
					GuiUtils.SetButtonImageLum(sender, 1.2f);
				}
				else
				{
					GuiUtils.SetButtonImageLum(sender, 0.9f);
				}
			}
			else
			{
				buttonState.Inside = false;
				if (!buttonState.MouseDown)
				{
					GuiUtils.SetButtonImageLum(sender, 1f);
				}
				else
				{
					GuiUtils.SetButtonImageLum(sender, 0.9f);
				}
			}
		}

		/// <summary>
		/// Resets to full brightness but leaves MouseDown as it is, so a press that leaves the
		/// button is still tracked for the MouseUp and MouseMove handlers.
		/// </summary>
		public static void ManageMouseLeave(Button sender, EventArgs e)
		{
			GuiUtils.ButtonState buttonState = (GuiUtils.ButtonState)sender.Tag;
			buttonState.Inside = false;
			GuiUtils.SetButtonImageLum(sender, 1f);
		}

		/// <summary>
		/// True only when the current process is Visual Studio (devenv), which is the case when the
		/// control is hosted by the designer.
		/// </summary>
		public static bool InDesignMode()
		{
			string processName = Process.GetCurrentProcess().ProcessName;
			return processName == "devenv";
		}

		public class ButtonState
		{
			public Image Img;
			public bool MouseDown;
			public bool Inside;
		}
	}
}
