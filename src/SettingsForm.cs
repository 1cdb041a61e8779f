/*
 * Shows a settings dialog that copies the static Settings values into its controls, disables paid
 * features unless YukonForm.validRegistration is set, and builds preview images of both card faces
 * and of each card back. OK writes the control states back to Settings and closes with
 * DialogResult.OK, while Cancel closes without writing anything. The preview bitmaps and card-back
 * icons are created in the constructor and disposed when the form closes. Event handlers keep
 * dependent controls in step: the draw options follow the Klondike choice, the score modes follow
 * Keep Score, and clicking a picture selects or cycles its option.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.WindowsMobile.Status;

namespace Yukon
{
	public class SettingsForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TabControl tabSettings;
		private System.Windows.Forms.TabPage tabGame;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RadioButton rbKlondike;
		private System.Windows.Forms.RadioButton rbYukon;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.RadioButton rbDraw1;
		private System.Windows.Forms.RadioButton rbDraw3;
		private System.Windows.Forms.CheckBox cbKeepScore;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.RadioButton rbBestTime;
		private System.Windows.Forms.RadioButton rbTimeAttack;
		private System.Windows.Forms.CheckBox cbAutoPlay;
		private MenuItem miOK;
		private MenuItem miCancel;
		private TabPage tabDisplay;
		private Panel panel5;
		private RadioButton rbFoundationsRight;
		private RadioButton rbFoundationsLeft;
		private Panel panel4;
		private RadioButton rbButtonsRight;
		private RadioButton rbButtonsLeft;
		private Label label1;
		private TabPage tabDeck;
		private Panel pnlCardFace;
		private RadioButton rbSkinnedCardFace;
		private RadioButton rbSimpleCardFace;
		private PictureBox imgSkinnedCardFace;
		private PictureBox imgSimpleCardFace;
		private ImageList cardBackImageList;
		private TrackBar trkCardBackImage;
		private PictureBox imgCardBackImage;
		private Label lblCardBacks;
		private Label label2;
		private CheckBox cbEnableKeyboard;
		private Label lblRegister;
		private Label lblRegister2;

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{ components.Dispose(); }
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.tabSettings = new System.Windows.Forms.TabControl();
            this.tabGame = new System.Windows.Forms.TabPage();
            this.lblRegister = new System.Windows.Forms.Label();
            this.cbEnableKeyboard = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbKlondike = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rbDraw1 = new System.Windows.Forms.RadioButton();
            this.rbDraw3 = new System.Windows.Forms.RadioButton();
            this.rbYukon = new System.Windows.Forms.RadioButton();
            this.cbKeepScore = new System.Windows.Forms.CheckBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.rbBestTime = new System.Windows.Forms.RadioButton();
            this.rbTimeAttack = new System.Windows.Forms.RadioButton();
            this.cbAutoPlay = new System.Windows.Forms.CheckBox();
            this.tabDeck = new System.Windows.Forms.TabPage();
            this.lblRegister2 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblCardBacks = new System.Windows.Forms.Label();
            this.trkCardBackImage = new System.Windows.Forms.TrackBar();
            this.imgCardBackImage = new System.Windows.Forms.PictureBox();
            this.pnlCardFace = new System.Windows.Forms.Panel();
            this.imgSkinnedCardFace = new System.Windows.Forms.PictureBox();
            this.imgSimpleCardFace = new System.Windows.Forms.PictureBox();
            this.rbSkinnedCardFace = new System.Windows.Forms.RadioButton();
            this.rbSimpleCardFace = new System.Windows.Forms.RadioButton();
            this.tabDisplay = new System.Windows.Forms.TabPage();
            this.panel5 = new System.Windows.Forms.Panel();
            this.rbFoundationsLeft = new System.Windows.Forms.RadioButton();
            this.rbFoundationsRight = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.rbButtonsRight = new System.Windows.Forms.RadioButton();
            this.rbButtonsLeft = new System.Windows.Forms.RadioButton();
            this.cardBackImageList = new System.Windows.Forms.ImageList();
            this.tabSettings.SuspendLayout();
            this.tabGame.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabDeck.SuspendLayout();
            this.pnlCardFace.SuspendLayout();
            this.tabDisplay.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miOK);
            this.mainMenu1.MenuItems.Add(this.miCancel);
            // 
            // miOK
            // 
            this.miOK.Text = "OK";
            this.miOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // miCancel
            // 
            this.miCancel.Text = "Cancel";
            this.miCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tabSettings
            // 
            this.tabSettings.Controls.Add(this.tabGame);
            this.tabSettings.Controls.Add(this.tabDeck);
            this.tabSettings.Controls.Add(this.tabDisplay);
            this.tabSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabSettings.Location = new System.Drawing.Point(0, 0);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.SelectedIndex = 0;
            this.tabSettings.Size = new System.Drawing.Size(240, 268);
            this.tabSettings.TabIndex = 0;
            // 
            // tabGame
            // 
            this.tabGame.AutoScroll = true;
            this.tabGame.Controls.Add(this.lblRegister);
            this.tabGame.Controls.Add(this.cbEnableKeyboard);
            this.tabGame.Controls.Add(this.panel1);
            this.tabGame.Controls.Add(this.cbKeepScore);
            this.tabGame.Controls.Add(this.panel3);
            this.tabGame.Controls.Add(this.cbAutoPlay);
            this.tabGame.Location = new System.Drawing.Point(0, 0);
            this.tabGame.Name = "tabGame";
            this.tabGame.Size = new System.Drawing.Size(240, 245);
            this.tabGame.Text = "Game";
            // 
            // lblRegister
            // 
            this.lblRegister.Location = new System.Drawing.Point(14, 160);
            this.lblRegister.Name = "lblRegister";
            this.lblRegister.Size = new System.Drawing.Size(203, 34);
            this.lblRegister.Text = "Some features are available only after the program is activated.";
            // 
            // cbEnableKeyboard
            // 
            this.cbEnableKeyboard.Location = new System.Drawing.Point(120, 115);
            this.cbEnableKeyboard.Name = "cbEnableKeyboard";
            this.cbEnableKeyboard.Size = new System.Drawing.Size(114, 20);
            this.cbEnableKeyboard.TabIndex = 19;
            this.cbEnableKeyboard.Text = "Keypad Control";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rbKlondike);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.rbYukon);
            this.panel1.Location = new System.Drawing.Point(14, 14);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(106, 95);
            // 
            // rbKlondike
            // 
            this.rbKlondike.Location = new System.Drawing.Point(0, 0);
            this.rbKlondike.Name = "rbKlondike";
            this.rbKlondike.Size = new System.Drawing.Size(72, 20);
            this.rbKlondike.TabIndex = 0;
            this.rbKlondike.TabStop = false;
            this.rbKlondike.Text = "Klondike";
            this.rbKlondike.CheckedChanged += new System.EventHandler(this.rbKlondike_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.rbDraw1);
            this.panel2.Controls.Add(this.rbDraw3);
            this.panel2.Location = new System.Drawing.Point(14, 22);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(92, 42);
            // 
            // rbDraw1
            // 
            this.rbDraw1.Enabled = false;
            this.rbDraw1.Location = new System.Drawing.Point(0, 0);
            this.rbDraw1.Name = "rbDraw1";
            this.rbDraw1.Size = new System.Drawing.Size(87, 20);
            this.rbDraw1.TabIndex = 2;
            this.rbDraw1.TabStop = false;
            this.rbDraw1.Text = "Draw One";
            // 
            // rbDraw3
            // 
            this.rbDraw3.Enabled = false;
            this.rbDraw3.Location = new System.Drawing.Point(0, 20);
            this.rbDraw3.Name = "rbDraw3";
            this.rbDraw3.Size = new System.Drawing.Size(87, 20);
            this.rbDraw3.TabIndex = 3;
            this.rbDraw3.TabStop = false;
            this.rbDraw3.Text = "Draw Three";
            // 
            // rbYukon
            // 
            this.rbYukon.Location = new System.Drawing.Point(0, 68);
            this.rbYukon.Name = "rbYukon";
            this.rbYukon.Size = new System.Drawing.Size(72, 20);
            this.rbYukon.TabIndex = 1;
            this.rbYukon.TabStop = false;
            this.rbYukon.Text = "Yukon";
            // 
            // cbKeepScore
            // 
            this.cbKeepScore.Checked = true;
            this.cbKeepScore.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbKeepScore.Location = new System.Drawing.Point(120, 14);
            this.cbKeepScore.Name = "cbKeepScore";
            this.cbKeepScore.Size = new System.Drawing.Size(97, 20);
            this.cbKeepScore.TabIndex = 14;
            this.cbKeepScore.Text = "Keep Score";
            this.cbKeepScore.CheckStateChanged += new System.EventHandler(this.cbKeepScore_CheckStateChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.rbBestTime);
            this.panel3.Controls.Add(this.rbTimeAttack);
            this.panel3.Location = new System.Drawing.Point(134, 36);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(100, 42);
            // 
            // rbBestTime
            // 
            this.rbBestTime.Location = new System.Drawing.Point(0, 0);
            this.rbBestTime.Name = "rbBestTime";
            this.rbBestTime.Size = new System.Drawing.Size(94, 20);
            this.rbBestTime.TabIndex = 5;
            this.rbBestTime.TabStop = false;
            this.rbBestTime.Text = "Best Time";
            // 
            // rbTimeAttack
            // 
            this.rbTimeAttack.Location = new System.Drawing.Point(0, 20);
            this.rbTimeAttack.Name = "rbTimeAttack";
            this.rbTimeAttack.Size = new System.Drawing.Size(94, 20);
            this.rbTimeAttack.TabIndex = 6;
            this.rbTimeAttack.TabStop = false;
            this.rbTimeAttack.Text = "Time Attack!";
            // 
            // cbAutoPlay
            // 
            this.cbAutoPlay.Checked = true;
            this.cbAutoPlay.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAutoPlay.Location = new System.Drawing.Point(14, 115);
            this.cbAutoPlay.Name = "cbAutoPlay";
            this.cbAutoPlay.Size = new System.Drawing.Size(100, 20);
            this.cbAutoPlay.TabIndex = 7;
            this.cbAutoPlay.Text = "Auto Play";
            // 
            // tabDeck
            // 
            this.tabDeck.AutoScroll = true;
            this.tabDeck.Controls.Add(this.lblRegister2);
            this.tabDeck.Controls.Add(this.label2);
            this.tabDeck.Controls.Add(this.lblCardBacks);
            this.tabDeck.Controls.Add(this.trkCardBackImage);
            this.tabDeck.Controls.Add(this.imgCardBackImage);
            this.tabDeck.Controls.Add(this.pnlCardFace);
            this.tabDeck.Location = new System.Drawing.Point(0, 0);
            this.tabDeck.Name = "tabDeck";
            this.tabDeck.Size = new System.Drawing.Size(240, 245);
            this.tabDeck.Text = "Deck";
            // 
            // lblRegister2
            // 
            this.lblRegister2.Location = new System.Drawing.Point(14, 160);
            this.lblRegister2.Name = "lblRegister2";
            this.lblRegister2.Size = new System.Drawing.Size(203, 34);
            this.lblRegister2.Text = "Some features are available only after the program is activated.";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 20);
            this.label2.Text = "Card Faces";
            // 
            // lblCardBacks
            // 
            this.lblCardBacks.Location = new System.Drawing.Point(16, 83);
            this.lblCardBacks.Name = "lblCardBacks";
            this.lblCardBacks.Size = new System.Drawing.Size(75, 20);
            this.lblCardBacks.Text = "Card Backs";
            // 
            // trkCardBackImage
            // 
            this.trkCardBackImage.Location = new System.Drawing.Point(51, 104);
            this.trkCardBackImage.Maximum = 21;
            this.trkCardBackImage.Name = "trkCardBackImage";
            this.trkCardBackImage.Size = new System.Drawing.Size(157, 35);
            this.trkCardBackImage.TabIndex = 19;
            this.trkCardBackImage.TickFrequency = 2;
            this.trkCardBackImage.ValueChanged += new System.EventHandler(this.trkCardBackImage_ValueChanged);
            // 
            // imgCardBackImage
            // 
            this.imgCardBackImage.Location = new System.Drawing.Point(19, 104);
            this.imgCardBackImage.Name = "imgCardBackImage";
            this.imgCardBackImage.Size = new System.Drawing.Size(26, 35);
            this.imgCardBackImage.Click += new System.EventHandler(this.imgCardBackImage_Click);
            this.imgCardBackImage.DoubleClick += new System.EventHandler(this.imgCardBackImage_Click);
            // 
            // pnlCardFace
            // 
            this.pnlCardFace.Controls.Add(this.imgSkinnedCardFace);
            this.pnlCardFace.Controls.Add(this.imgSimpleCardFace);
            this.pnlCardFace.Controls.Add(this.rbSkinnedCardFace);
            this.pnlCardFace.Controls.Add(this.rbSimpleCardFace);
            this.pnlCardFace.Location = new System.Drawing.Point(16, 35);
            this.pnlCardFace.Name = "pnlCardFace";
            this.pnlCardFace.Size = new System.Drawing.Size(192, 45);
            // 
            // imgSkinnedCardFace
            // 
            this.imgSkinnedCardFace.Location = new System.Drawing.Point(125, 0);
            this.imgSkinnedCardFace.Name = "imgSkinnedCardFace";
            this.imgSkinnedCardFace.Size = new System.Drawing.Size(26, 35);
            this.imgSkinnedCardFace.Click += new System.EventHandler(this.imgSkinnedCardFace_Click);
            // 
            // imgSimpleCardFace
            // 
            this.imgSimpleCardFace.Location = new System.Drawing.Point(26, 0);
            this.imgSimpleCardFace.Name = "imgSimpleCardFace";
            this.imgSimpleCardFace.Size = new System.Drawing.Size(26, 35);
            this.imgSimpleCardFace.Click += new System.EventHandler(this.imgSimpleCardFace_Click);
            // 
            // rbSkinnedCardFace
            // 
            this.rbSkinnedCardFace.Location = new System.Drawing.Point(99, 0);
            this.rbSkinnedCardFace.Name = "rbSkinnedCardFace";
            this.rbSkinnedCardFace.Size = new System.Drawing.Size(20, 20);
            this.rbSkinnedCardFace.TabIndex = 1;
            // 
            // rbSimpleCardFace
            // 
            this.rbSimpleCardFace.Location = new System.Drawing.Point(0, 0);
            this.rbSimpleCardFace.Name = "rbSimpleCardFace";
            this.rbSimpleCardFace.Size = new System.Drawing.Size(20, 20);
            this.rbSimpleCardFace.TabIndex = 0;
            // 
            // tabDisplay
            // 
            this.tabDisplay.AutoScroll = true;
            this.tabDisplay.Controls.Add(this.panel5);
            this.tabDisplay.Controls.Add(this.label1);
            this.tabDisplay.Controls.Add(this.panel4);
            this.tabDisplay.Location = new System.Drawing.Point(0, 0);
            this.tabDisplay.Name = "tabDisplay";
            this.tabDisplay.Size = new System.Drawing.Size(240, 245);
            this.tabDisplay.Text = "Display";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.rbFoundationsLeft);
            this.panel5.Controls.Add(this.rbFoundationsRight);
            this.panel5.Location = new System.Drawing.Point(16, 14);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(153, 45);
            // 
            // rbFoundationsLeft
            // 
            this.rbFoundationsLeft.Location = new System.Drawing.Point(0, 0);
            this.rbFoundationsLeft.Name = "rbFoundationsLeft";
            this.rbFoundationsLeft.Size = new System.Drawing.Size(147, 20);
            this.rbFoundationsLeft.TabIndex = 10;
            this.rbFoundationsLeft.TabStop = false;
            this.rbFoundationsLeft.Text = "Foundations On Left";
            // 
            // rbFoundationsRight
            // 
            this.rbFoundationsRight.Location = new System.Drawing.Point(0, 20);
            this.rbFoundationsRight.Name = "rbFoundationsRight";
            this.rbFoundationsRight.Size = new System.Drawing.Size(147, 20);
            this.rbFoundationsRight.TabIndex = 11;
            this.rbFoundationsRight.TabStop = false;
            this.rbFoundationsRight.Text = "Foundations On Right";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 66);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(125, 17);
            this.label1.Text = "In Landscape Mode";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.rbButtonsRight);
            this.panel4.Controls.Add(this.rbButtonsLeft);
            this.panel4.Location = new System.Drawing.Point(16, 87);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(153, 45);
            // 
            // rbButtonsRight
            // 
            this.rbButtonsRight.Location = new System.Drawing.Point(0, 20);
            this.rbButtonsRight.Name = "rbButtonsRight";
            this.rbButtonsRight.Size = new System.Drawing.Size(147, 20);
            this.rbButtonsRight.TabIndex = 13;
            this.rbButtonsRight.TabStop = false;
            this.rbButtonsRight.Text = "Buttons On Right";
            // 
            // rbButtonsLeft
            // 
            this.rbButtonsLeft.Location = new System.Drawing.Point(0, 0);
            this.rbButtonsLeft.Name = "rbButtonsLeft";
            this.rbButtonsLeft.Size = new System.Drawing.Size(147, 20);
            this.rbButtonsLeft.TabIndex = 12;
            this.rbButtonsLeft.TabStop = false;
            this.rbButtonsLeft.Text = "Buttons On Left";
            // 
            // cardBackImageList
            // 
            this.cardBackImageList.ImageSize = new System.Drawing.Size(26, 35);
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.tabSettings);
            this.Menu = this.mainMenu1;
            this.Name = "SettingsForm";
            this.Text = "Settings";
            this.Closed += new System.EventHandler(this.SettingsForm_Closed);
            this.tabSettings.ResumeLayout(false);
            this.tabGame.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tabDeck.ResumeLayout(false);
            this.pnlCardFace.ResumeLayout(false);
            this.tabDisplay.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		public SettingsForm()
		{
			InitializeComponent();

			rbKlondike.Checked = (Settings.gameType == GameType.Klondike);
			rbYukon.Checked = (Settings.gameType == GameType.Yukon);
			rbDraw1.Checked = (Settings.klondikeStockCards == 1);
			// Any stored stock count other than 1 shows as Draw Three, and OK saves only 1 or 3.
			rbDraw3.Checked = (Settings.klondikeStockCards != 1);
			// The draw options are enabled only for Klondike on a registered copy;
			// rbKlondike_CheckedChanged reapplies this rule when the game type changes.
			rbDraw1.Enabled = ((Settings.gameType == GameType.Klondike) && YukonForm.validRegistration);
			rbDraw3.Enabled = ((Settings.gameType == GameType.Klondike) && YukonForm.validRegistration);
			cbKeepScore.Checked = Settings.keepScore;
			cbKeepScore.Enabled = YukonForm.validRegistration;
			rbBestTime.Checked = (Settings.scoreType == ScoreType.BestTime);
			rbTimeAttack.Checked = (Settings.scoreType == ScoreType.TimeAttack);
			rbBestTime.Enabled = Settings.keepScore && YukonForm.validRegistration;
			rbTimeAttack.Enabled = Settings.keepScore && YukonForm.validRegistration;
			cbAutoPlay.Checked = Settings.autoPlay;
			cbAutoPlay.Enabled = YukonForm.validRegistration;
			cbEnableKeyboard.Checked = Settings.enableKeyboard;
			lblRegister.Visible = !YukonForm.validRegistration;

			rbSimpleCardFace.Checked = (Settings.cardType == CardType.Simple);
			rbSkinnedCardFace.Checked = (Settings.cardType == CardType.Skinned);
			rbSimpleCardFace.Enabled = YukonForm.validRegistration;
			rbSkinnedCardFace.Enabled = YukonForm.validRegistration;
			imgSimpleCardFace.Enabled = YukonForm.validRegistration;
			imgSkinnedCardFace.Enabled = YukonForm.validRegistration;
			// The fallback preview size is one of seven columns across the workspace, minus 5 px,
			// at roughly 3:4. For example, width 240 gives 240/7=34, so 29 wide and 38 tall. A
			// loaded face sheet overrides this with one cell of its 13-by-4 grid.
			int width = ((YukonForm.workspaceWidth / 7) - 5);
			int height = (int)(((YukonForm.workspaceWidth / 7) - 5) * 1.3333);
			if (Card.cardFaceImages != null)
			{
				width = Card.cardFaceImages.Width / 13;
				height = Card.cardFaceImages.Height / 4;
			}
			// The bitmap is 2 px larger than the card, and the card rect is the bitmap size minus
			// 1, so the card's right and bottom edges land inside the image.
			Bitmap bmp = new Bitmap(width + 2, height + 2);
			Graphics g = Graphics.FromImage(bmp);
			// Card.Draw reads the global Settings.cardType, so each preview is drawn with the
			// setting switched temporarily, and the player's choice is restored after the second one.
			CardType ct = Settings.cardType;
			Settings.cardType = CardType.Skinned;
			Card card = new Card(Suit.Spades, Rank.Queen, true);
			card.rect.Width = bmp.Width - 1;
			card.rect.Height = bmp.Height - 1;
			card.Draw(g, 0, 0, true);
			g.Dispose();
			imgSkinnedCardFace.Image = bmp;
			imgSkinnedCardFace.Size = new Size(bmp.Width, bmp.Height);
			// The panel is fitted to the preview's real height, and the Card Backs label is moved
			// 12 px below it, so the controls below follow the rendered size.
			pnlCardFace.Size = new Size(pnlCardFace.Width, imgSkinnedCardFace.Bottom);
			lblCardBacks.Location = new Point(lblCardBacks.Location.X, pnlCardFace.Bottom + 12);

			bmp = new Bitmap(width + 2, height + 2);
			g = Graphics.FromImage(bmp);
			Settings.cardType = CardType.Simple;
			card.Draw(g, 0, 0, true);
			Settings.cardType = ct;
			g.Dispose();
			imgSimpleCardFace.Image = bmp;
			imgSimpleCardFace.Size = new Size(bmp.Width, bmp.Height);

			int n = 0;
			Bitmap icon;
			if (Card.cardBackImages != null)
			{
				// The list size is set before any image is added, so every back icon comes out at
				// card-preview size.
				cardBackImageList.ImageSize = new Size(width, height);
				// The back strip is cut into cardBackWidth-wide tiles left to right, and integer
				// division drops a partial last tile. A 260 px strip with 26 px backs gives 10
				// icons, and n ends at 10, so Maximum is 9.
				for (n = 0; n < (Card.cardBackImages.Width / Card.cardBackWidth); n++)
				{
					icon = new Bitmap(Card.cardBackWidth, Card.cardBackImages.Height);
					g = Graphics.FromImage(icon);
					g.DrawImage(Card.cardBackImages,
						new Rectangle(0, 0, Card.cardBackWidth, Card.cardBackImages.Height),
						new Rectangle(Card.cardBackWidth * n, 0, Card.cardBackWidth, Card.cardBackImages.Height),
						GraphicsUnit.Pixel);
					g.Dispose();
					cardBackImageList.Images.Add(icon);
				}
				trkCardBackImage.Maximum = n - 1;
			}
			else
			{
				// With no back images the track bar can only hold 0.
				trkCardBackImage.Maximum = 0;
			}
			trkCardBackImage.Minimum = 0;
			// The saved index is clamped into range, so 25 becomes 9 when Maximum is 9, and a
			// negative value becomes 0.
			trkCardBackImage.Value = Math.Max(0, Math.Min(trkCardBackImage.Maximum, Settings.cardBackImageIndex));
			if (Card.cardBackImages != null)
			{
				if (imgCardBackImage.Image != null)
				{ imgCardBackImage.Image.Dispose(); }
				imgCardBackImage.Image = cardBackImageList.Images[trkCardBackImage.Value];
			}
			// With no back images this stays at the designer's 26x35.
			imgCardBackImage.Size = cardBackImageList.ImageSize;
			imgCardBackImage.Location = new Point(imgCardBackImage.Location.X, lblCardBacks.Bottom);
			// The track bar sits 8 px right of the preview and stretches to the face panel's right
			// edge.
			trkCardBackImage.Location = new Point(imgCardBackImage.Right + 8, imgCardBackImage.Location.Y);
			trkCardBackImage.Size = new Size(pnlCardFace.Right - trkCardBackImage.Left, trkCardBackImage.Height);
			imgCardBackImage.Enabled = YukonForm.validRegistration;
			trkCardBackImage.Enabled = YukonForm.validRegistration;
			lblRegister2.Visible = !YukonForm.validRegistration;

			rbFoundationsLeft.Checked = (Settings.foundationSide == FoundationSide.Left);
			rbFoundationsRight.Checked = (Settings.foundationSide == FoundationSide.Right);
			rbButtonsLeft.Checked = (Settings.buttonSide == ButtonSide.Left);
			rbButtonsRight.Checked = (Settings.buttonSide == ButtonSide.Right);
		}

		/// <summary>
		/// Frees the bitmaps built in the constructor; both OK and Cancel reach this through Close.
		/// </summary>
		private void SettingsForm_Closed(object sender, System.EventArgs e)
		{
			imgSimpleCardFace.Image.Dispose();
			imgSkinnedCardFace.Image.Dispose();
			foreach (Image icon in cardBackImageList.Images)
			{ icon.Dispose(); }
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			Settings.gameType = rbKlondike.Checked ? GameType.Klondike : GameType.Yukon;
			Settings.klondikeStockCards = rbDraw1.Checked ? 1 : 3;
			Settings.keepScore = cbKeepScore.Checked;
			Settings.scoreType = rbBestTime.Checked ? ScoreType.BestTime : ScoreType.TimeAttack;
			Settings.autoPlay = cbAutoPlay.Checked;
			Settings.enableKeyboard = cbEnableKeyboard.Checked;
			// Only the Simple button is tested, so if neither face button is checked, Skinned is
			// saved.
			Settings.cardType = rbSimpleCardFace.Checked ? CardType.Simple : CardType.Skinned;
			// Saves the track bar position, which is 0 when no back images were loaded.
			Settings.cardBackImageIndex = trkCardBackImage.Value;
			Settings.foundationSide = rbFoundationsLeft.Checked ? FoundationSide.Left : FoundationSide.Right;
			Settings.buttonSide = rbButtonsLeft.Checked ? ButtonSide.Left : ButtonSide.Right;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Runs whenever the Klondike button's state flips, which includes when Yukon is picked.
		/// </summary>
		private void rbKlondike_CheckedChanged(object sender, EventArgs e)
		{
			rbDraw1.Enabled = rbKlondike.Checked && YukonForm.validRegistration;
			rbDraw3.Enabled = rbKlondike.Checked && YukonForm.validRegistration;
		}

		/// <summary>
		/// The two score modes are enabled only while Keep Score is checked.
		/// </summary>
		private void cbKeepScore_CheckStateChanged(object sender, EventArgs e)
		{
			rbBestTime.Enabled = cbKeepScore.Checked;
			rbTimeAttack.Enabled = cbKeepScore.Checked;
		}

		/// <summary>
		/// Clicking a face preview selects its radio button, and the panel's grouping clears the
		/// other.
		/// </summary>
		private void imgSimpleCardFace_Click(object sender, EventArgs e)
		{
			rbSimpleCardFace.Checked = true;
		}

		private void imgSkinnedCardFace_Click(object sender, EventArgs e)
		{
			rbSkinnedCardFace.Checked = true;
		}

		/// <summary>
		/// Each click, or double-click, moves to the next back and wraps to the first. With Maximum
		/// 9, value 9 goes to 0; with Maximum 0, the value stays 0.
		/// </summary>
		private void imgCardBackImage_Click(object sender, EventArgs e)
		{
			if (trkCardBackImage.Value < trkCardBackImage.Maximum)
			{
				trkCardBackImage.Value++;
			}
			else
			{
				trkCardBackImage.Value = trkCardBackImage.Minimum;
			}
		}

		/// <summary>
		/// This is skipped when no back images exist, because the image list is then empty and
		/// indexing it would fail.
		/// </summary>
		private void trkCardBackImage_ValueChanged(object sender, EventArgs e)
		{
			if (Card.cardBackImages != null)
			{ imgCardBackImage.Image = cardBackImageList.Images[trkCardBackImage.Value]; }
		}
	}
}
