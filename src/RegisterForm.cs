/*
 * Activation dialog that checks an owner name and a numeric key against a value computed by
 * Registration.SolveRpnFor from YukonForm.bdrc and the name. IsRegistered runs the same check on
 * the stored Settings values without any UI. The form fills its fields from Settings, falling back
 * to the device owner name. On a matching key it saves both values, sets
 * YukonForm.validRegistration and enables the main form's buttons. Three wrong keys, or cancelling
 * while unregistered, close the main form as well.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Status;


namespace Yukon
{
	public class RegisterForm : System.Windows.Forms.Form
	{
		YukonForm mainForm;
		/// <summary>
		/// Wrong-key attempts left. Each failure in miRegister_Click decrements it, and reaching 0
		/// wipes the stored name and key and closes both forms.
		/// </summary>
		int tries = 3;


		/// <summary>
		/// The is registered.
		/// </summary>
		/// <returns><c>true</c>, if registered was ised, <c>false</c> otherwise.</returns>
		public static bool IsRegistered ()
		{
			// Starts at -1 so a missing or non-numeric key, whose parse exception is swallowed,
			// fails the key >= 0 test.
			int key = -1;
			try {
				key = int.Parse (Settings.regKey);
			} catch {
			}
			return key >= 0 && key == new Registration ().SolveRpnFor (YukonForm.bdrc, Settings.ownerName);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Keeps the main form so a successful activation can enable its buttons and a failed or
		/// cancelled one can close it.
		/// </summary>
		public RegisterForm (YukonForm mainForm)
		{
			InitializeComponent ();

			this.mainForm = mainForm;

			// This only replaces the field with an empty MainMenu; the form's Menu property still
			// refers to the menu set in InitializeComponent, which holds Activate and Cancel.
			mainMenu = new MainMenu ();

			// The designer hides these controls, and they are shown here, while lblActivate stays
			// hidden.
			lblOwnerName.Visible = true;
			txtOwnerName.Visible = true;

			lblKey.Visible = true;
			txtKey.Visible = true;

			// An empty stored name is replaced by the device owner name from SystemState, and that
			// value is written back to Settings before the form is shown.
			if (Settings.ownerName == "")
				Settings.ownerName = SystemState.OwnerName;

			txtOwnerName.Text = Settings.ownerName;
			txtKey.Text = Settings.regKey;
		}

		private void miRegister_Click (object sender, EventArgs e)
		{
			// Because both values are trimmed here, the saved name and key are the trimmed
			// strings, so a later IsRegistered check sees the same text that was validated.
			string nm = txtOwnerName.Text.Trim ();
			string ky = txtKey.Text.Trim ();

			Registration reg = new Registration ();
			int ks1 = reg.SolveRpnFor (YukonForm.bdrc, nm);
			int ks2 = -1;
			try {
				ks2 = int.Parse (ky);
			} catch {
			}

			// A key is valid only when it parses to a non-negative int equal to the computed
			// value; for example, the text "abc" leaves ks2 at -1 and fails even if ks1 were -1.
			YukonForm.validRegistration = (ks2 >= 0 && ks2 == ks1);
			if (YukonForm.validRegistration) {
				Settings.ownerName = nm;
				Settings.regKey = ky;
				mainForm.EnableButtons (true);
				MessageBox.Show ("Thank you for activating!", YukonForm.caption);

				Close ();
			} else {
				tries--;
				// Builds the remaining-count message with singular or plural: 2 gives "2 tries
				// left", 1 gives "1 try left" and 0 gives "0 tries left".
				MessageBox.Show ("That activation key is incorrect.\r\n\r\n" + tries.ToString () + " tr" + (tries == 1 ? "y" : "ies") + " left", YukonForm.caption);
				if (tries > 0)
					txtKey.Focus ();
				else {
					// After the last failed try the stored name and key are erased, so
					// IsRegistered cannot pass on them until new values are entered.
					Settings.ownerName = "";
					Settings.regKey = "";

					Close ();
					mainForm.Close ();
				}
			}
		}

		private void miCancel_Click (object sender, EventArgs e)
		{
			Close ();
			// Cancelling closes the main form only when no valid registration exists, so an
			// already activated user can dismiss this dialog and keep the main form open.
			if (YukonForm.validRegistration == false) {
				mainForm.Close ();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		IContainer components;
		Panel pnlRegister;
		Label label4;
		TextBox txtKey;
		Label lblKey;
		TextBox txtOwnerName;
		Label lblOwnerName;
		Label lblActivate;
		MainMenu mainMenu;
		MenuItem miRegister;
		MenuItem miCancel;

		void InitializeComponent ()
		{
			this.pnlRegister = new System.Windows.Forms.Panel ();
			this.label4 = new System.Windows.Forms.Label ();
			this.txtKey = new System.Windows.Forms.TextBox ();
			this.lblKey = new System.Windows.Forms.Label ();
			this.txtOwnerName = new System.Windows.Forms.TextBox ();
			this.lblOwnerName = new System.Windows.Forms.Label ();
			this.lblActivate = new System.Windows.Forms.Label ();
			this.mainMenu = new System.Windows.Forms.MainMenu ();
			this.miRegister = new System.Windows.Forms.MenuItem ();
			this.miCancel = new System.Windows.Forms.MenuItem ();
			this.pnlRegister.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// pnlRegister
			// 
			this.pnlRegister.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlRegister.Controls.Add (this.label4);
			this.pnlRegister.Controls.Add (this.txtKey);
			this.pnlRegister.Controls.Add (this.lblKey);
			this.pnlRegister.Controls.Add (this.txtOwnerName);
			this.pnlRegister.Controls.Add (this.lblOwnerName);
			this.pnlRegister.Controls.Add (this.lblActivate);
			this.pnlRegister.Location = new System.Drawing.Point (24, 24);
			this.pnlRegister.Name = "pnlRegister";
			this.pnlRegister.Size = new System.Drawing.Size (190, 218);
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font ("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label4.Location = new System.Drawing.Point (0, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size (170, 20);
			this.label4.Text = "Activate Yukon Gold";
			// 
			// txtKey
			// 
			this.txtKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txtKey.Location = new System.Drawing.Point (0, 95);
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new System.Drawing.Size (169, 21);
			this.txtKey.TabIndex = 8;
			this.txtKey.Visible = false;
			// 
			// lblKey
			// 
			this.lblKey.Location = new System.Drawing.Point (0, 77);
			this.lblKey.Name = "lblKey";
			this.lblKey.Size = new System.Drawing.Size (118, 20);
			this.lblKey.Text = "Activation Key";
			this.lblKey.Visible = false;
			// 
			// txtOwnerName
			// 
			this.txtOwnerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txtOwnerName.Location = new System.Drawing.Point (0, 42);
			this.txtOwnerName.Name = "txtOwnerName";
			this.txtOwnerName.Size = new System.Drawing.Size (169, 21);
			this.txtOwnerName.TabIndex = 7;
			this.txtOwnerName.Visible = false;
			// 
			// lblOwnerName
			// 
			this.lblOwnerName.Location = new System.Drawing.Point (0, 24);
			this.lblOwnerName.Name = "lblOwnerName";
			this.lblOwnerName.Size = new System.Drawing.Size (95, 20);
			this.lblOwnerName.Text = "Owner Name";
			this.lblOwnerName.Visible = false;
			// 
			// lblActivate
			// 
			this.lblActivate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblActivate.Location = new System.Drawing.Point (0, 24);
			this.lblActivate.Name = "lblActivate";
			this.lblActivate.Size = new System.Drawing.Size (169, 122);
			this.lblActivate.Text = "Yukon Gold must connect to the Internet in order to activate your purchase. If t" + 
			"his is okay, press Activate below.";
			this.lblActivate.Visible = false;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add (this.miRegister);
			this.mainMenu.MenuItems.Add (this.miCancel);
			// 
			// miRegister
			// 
			this.miRegister.Text = "Activate";
			this.miRegister.Click += new System.EventHandler (this.miRegister_Click);
			// 
			// miCancel
			// 
			this.miCancel.Text = "Cancel";
			this.miCancel.Click += new System.EventHandler (this.miCancel_Click);
			// 
			// RegisterForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size (240, 268);
			this.ControlBox = false;
			this.Controls.Add (this.pnlRegister);
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "RegisterForm";
			this.Text = "Activate";
			this.pnlRegister.ResumeLayout (false);
			this.ResumeLayout (false);
		}

		#endregion
	}
}
