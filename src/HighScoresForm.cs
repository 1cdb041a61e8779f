/*
 * Shows the stored Klondike and Yukon best times: the constructor lays out the labels, fills each
 * score label with five numbered lines, and the OK menu item closes the dialog with an OK result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Yukon
{
	/// <summary>
	/// Lists the five best times of each game.
	/// </summary>
	public class HighScoresForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private MenuItem miOK;
		private Label lblKlondike;
		private Label lblKlondikeScores;
		private Label lblYukon;
		private Label lblYukonScores;

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miOK = new System.Windows.Forms.MenuItem();
			this.lblKlondike = new System.Windows.Forms.Label();
			this.lblKlondikeScores = new System.Windows.Forms.Label();
			this.lblYukon = new System.Windows.Forms.Label();
			this.lblYukonScores = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.miOK);
			// 
			// miOK
			// 
			this.miOK.Text = "OK";
			this.miOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// lblKlondike
			// 
			this.lblKlondike.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblKlondike.Location = new System.Drawing.Point(16, 14);
			this.lblKlondike.Name = "lblKlondike";
			this.lblKlondike.Size = new System.Drawing.Size(200, 20);
			this.lblKlondike.Text = "Klondike";
			// 
			// lblKlondikeScores
			// 
			this.lblKlondikeScores.Location = new System.Drawing.Point(16, 36);
			this.lblKlondikeScores.Name = "lblKlondikeScores";
			this.lblKlondikeScores.Size = new System.Drawing.Size(200, 90);
			// 
			// lblYukon
			// 
			this.lblYukon.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblYukon.Location = new System.Drawing.Point(16, 134);
			this.lblYukon.Name = "lblYukon";
			this.lblYukon.Size = new System.Drawing.Size(200, 20);
			this.lblYukon.Text = "Yukon";
			// 
			// lblYukonScores
			// 
			this.lblYukonScores.Location = new System.Drawing.Point(16, 156);
			this.lblYukonScores.Name = "lblYukonScores";
			this.lblYukonScores.Size = new System.Drawing.Size(200, 90);
			// 
			// HighScoresForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.lblKlondike);
			this.Controls.Add(this.lblKlondikeScores);
			this.Controls.Add(this.lblYukon);
			this.Controls.Add(this.lblYukonScores);
			this.Menu = this.mainMenu1;
			this.Name = "HighScoresForm";
			this.Text = "High Scores";
			this.ResumeLayout(false);

		}
		#endregion

		public HighScoresForm()
		{
			InitializeComponent();

			lblKlondikeScores.Text = ScoreLines(Settings.klondikeHighScores);
			lblYukonScores.Text = ScoreLines(Settings.yukonHighScores);
		}

		/// <summary>
		/// One numbered line for each of the five places; an empty place shows its number alone.
		/// </summary>
		private static string ScoreLines(List<string> scores)
		{
			string lines = "";
			for (int i = 0; i < 5; i++)
			{
				// Reads indexes 0 to 4 directly, so each list needs at least five entries;
				// "01:02.3" at index 0 gives the line "1. 01:02.3".
				lines += (i + 1) + ". " + scores[i] + "\r\n";
			}
			return lines;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
