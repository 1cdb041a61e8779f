/*
 * A toolbar button that draws itself from a strip bitmap holding three frames of equal width:
 * normal, pressed and disabled. Mouse down and mouse up set and clear the pressed state and
 * repaint, and a change of Enabled also repaints. With keyboard play on, the button's text is
 * drawn in its bottom right corner over the image.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Yukon
{
    class YukonButton : Control
    {
        private Bitmap bmp;
        private bool pressed = false;
        private static SolidBrush whiteBrush = new SolidBrush(Color.White);
        private static SolidBrush grayBrush = new SolidBrush(Color.Gray);

        public YukonButton(string text, Bitmap bmp)
		{
            this.Text = text;
            this.bmp = bmp;
            // The button is square, with the strip's height as its side, so each frame is that
            // many pixels wide.
            Size = new Size(bmp.Height, bmp.Height);
            SetStyle(ControlStyles.Selectable, false);
            MouseDown += new MouseEventHandler(YukonButton_MouseDown);
            MouseUp += new MouseEventHandler(YukonButton_MouseUp);
            EnabledChanged += new EventHandler(YukonButton_EnabledChanged);
        }

        void YukonButton_MouseDown(object sender, MouseEventArgs e)
        {
            pressed = true;
            Invalidate();
        }

        void YukonButton_MouseUp(object sender, MouseEventArgs e)
        {
            pressed = false;
            Invalidate();
        }

        void YukonButton_EnabledChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Left empty so the background is not cleared before OnPaint draws the frame over the
        /// whole control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int offset = 0;

            if (!Enabled)
            {
                // Frames are chosen by x offset: 0 for normal, Width for pressed and twice Width
                // for disabled; a 40-pixel button reads its disabled frame from x 80.
                offset = Width * 2;
            }
            else if (pressed)
            {
                offset = Width;
            }

            e.Graphics.DrawImage(bmp, 0, 0,
                new Rectangle(offset, 0, Width, Height), GraphicsUnit.Pixel);
            if (Settings.enableKeyboard)
            {
                SolidBrush brush;
                if (Enabled)
                {
                    brush = whiteBrush;
                }
                else
                {
                    brush = grayBrush;
                }
                // The text is measured so its lower right corner meets the button's lower right
                // corner; disabled buttons use gray text.
                SizeF size = e.Graphics.MeasureString(Text, YukonForm.scoreFont);
                e.Graphics.DrawString(Text, YukonForm.scoreFont, brush, Width - size.Width, Height - size.Height);
            }
        }
    }
}
