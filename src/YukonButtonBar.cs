/*
 * A toolbar strip that lays out its child buttons and other controls, along the bottom of the
 * display in portrait or down one side in landscape. SetLayout sizes and places the bar from
 * YukonForm's display size and toolbar thickness. It spaces the buttons by the toolbar thickness
 * less a sixteenth of the icon size and sizes every other control to fit "00:00".
 * OnPaintBackground fills the bar and draws a three-line shaded edge on the side that faces the
 * board.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Yukon
{
	class YukonButtonBar : Control
	{
		private static Pen g0Pen = new Pen(Color.FromArgb(0, 60, 0));
		private static Pen g1Pen = new Pen(Color.FromArgb(0, 66, 0));
		private static Pen g2Pen = new Pen(Color.FromArgb(0, 73, 0));

		public YukonButtonBar()
		{
			// Neither the bar nor its buttons take the keyboard focus, so the arrow keys reach the
			// board's KeyDown handler instead of moving the focus between controls.
			SetStyle(ControlStyles.Selectable, false);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			e.Graphics.Clear(Color.FromArgb(0, 80, 0));

			// Portrait bars are shaded along their top edge; landscape bars along the edge facing
			// the board, which is the right edge when the bar is on the left.
			if (YukonForm.portrait)
			{
				e.Graphics.DrawLine(g0Pen, 0, 0, Width, 0);
				e.Graphics.DrawLine(g1Pen, 0, 1, Width, 1);
				e.Graphics.DrawLine(g2Pen, 0, 2, Width, 2);
			}
			else
			{
				if (Settings.buttonSide == ButtonSide.Left)
				{
					e.Graphics.DrawLine(g0Pen, Width - 1, 0, Width - 1, Height);
					e.Graphics.DrawLine(g1Pen, Width - 2, 0, Width - 2, Height);
					e.Graphics.DrawLine(g2Pen, Width - 3, 0, Width - 3, Height);
				}
				else
				{
					e.Graphics.DrawLine(g0Pen, 0, 0, 0, Height);
					e.Graphics.DrawLine(g1Pen, 1, 0, 1, Height);
					e.Graphics.DrawLine(g2Pen, 2, 0, 2, Height);
				}
			}
		}

		public void SetLayout(Graphics g)
		{
			if (YukonForm.portrait)
			{
				Location = new Point(0, YukonForm.displayHeight - YukonForm.toolbarThickness);
				Size = new Size(YukonForm.displayWidth, YukonForm.toolbarThickness);
				
				// With iconSize 64 and toolbarThickness 72, buttons start at x 8 and sit 68 apart:
				// 8, 76, 144.
				int offset = YukonForm.iconSize / 8;
				foreach (Control c in Controls)
				{
					if (c is YukonButton)
					{
						c.Location = new Point(offset, YukonForm.iconSize / 8);
						offset += YukonForm.toolbarThickness - YukonForm.iconSize / 16;
					}
					else
					{
						// Each non-button control is sized for "00:00" plus a tenth more width,
						// pinned to the right end of the bar and centred vertically.
						SizeF size = g.MeasureString("00:00", c.Font);
						c.Size = new Size((int)Math.Round(size.Width * 1.1), (int)Math.Round(size.Height));
						c.Location = new Point(YukonForm.displayWidth - c.Width - YukonForm.iconSize / 16,
							(YukonForm.toolbarThickness - c.Height) / 2);
					}
				}
			}
			else
			{
				if (Settings.buttonSide == ButtonSide.Left)
				{
					// Left places the landscape bar at the left edge, x 0.
					Location = new Point(0, 0);
				}
				else
				{
					// On the right, the bar's left edge is one toolbar thickness in from the
					// display's right edge.
					Location = new Point(YukonForm.displayWidth - YukonForm.toolbarThickness, 0);
				}
				Size = new Size(YukonForm.toolbarThickness, YukonForm.displayHeight);
				
				int offset = YukonForm.iconSize / 8;
				foreach (Control c in Controls)
				{
					if (c is YukonButton)
					{
						if (Settings.buttonSide == ButtonSide.Left)
						{
							c.Location = new Point(YukonForm.iconSize / 16, offset);
						}
						else
						{
							// Buttons shift two pixels right, away from the shaded edge drawn at x
							// 0 to 2 when the bar is on the right.
							c.Location = new Point(YukonForm.iconSize / 16 + 2, offset);
						}
						offset += YukonForm.toolbarThickness - YukonForm.iconSize / 16;
					}
					else
					{
						SizeF size = g.MeasureString("00:00", c.Font);
						c.Size = new Size((int)Math.Round(size.Width * 1.1), (int)Math.Round(size.Height));
						if (Settings.buttonSide == ButtonSide.Left)
						{
							// Non-button controls sit at the bottom of a landscape bar,
							// right-aligned inside the shaded edge on a left bar and left-aligned
							// on a right one.
							c.Location = new Point(YukonForm.toolbarThickness - YukonForm.iconSize / 16 - 1 - c.Width,
								YukonForm.displayHeight - c.Height - 1);
						}
						else
						{
							c.Location = new Point(YukonForm.iconSize / 16 + 1, YukonForm.displayHeight - c.Height - 1);
						}
					}
				}
				// Repaints the bar so the shaded edge is drawn on the side now chosen in Settings.
				Invalidate();
			}
		}
	}
}
