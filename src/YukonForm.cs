/*
 * Hosts a solitaire card game in a full-screen form. It deals a shuffled deck into seven tableaus
 * and four foundations, plus a stock and waste pile in the Klondike mode, then turns taps, drags
 * and key presses into moves between these piles. Each move records an UndoItem on undoStack, and
 * Undo and Redo shift items between that list and redoStack. Every input handler ends with a win
 * check, and a win starts a timer-driven animation that pops cards off the foundations before
 * EndGame reports the result and deals again. Painting goes through an off-screen bitmap, with a
 * splash image, a timed hint box, an optional clock with high scores, and registration state that
 * limits features layered on top.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Yukon {
	/// <summary>
	/// The form owns every pile and all game state. Its static fields (display sizes, offsets,
	/// selectedBase, resDll, caption, scoreFont) are reachable from other classes without a form
	/// reference.
	/// </summary>
	public class YukonForm : Form {
        #region variable definitions

        public static string bdrc = "";

        // global information about this program
        public static bool validRegistration = true;
        /// <summary>
        /// Used as the title of the form's message boxes: a leading space followed by the running
        /// assembly's name.
        /// </summary>
        public static string caption = " " + Assembly.GetExecutingAssembly().GetName().Name;

        /// <summary>
        /// Used only by LoadSplashImage, to decode the splash PNG bytes into splashImage.
        /// </summary>
        private IImagingFactory factory = new ImagingFactory();
		/// <summary>
		/// Non-null only while the splash is showing. Paint draws it on top of the board, and
		/// HideSplash clears it.
		/// </summary>
		private IImage splashImage = null;
		/// <summary>
		/// One-shot timer that hides the splash. It also serves as the "splash is showing" flag:
		/// HideSplash acts only while it is non-null, then disposes it and sets it to null.
		/// </summary>
		private System.Threading.Timer splashTimer = null;
		/// <summary>
		/// Loaded once and kept in a static field. Every card and button image is read from its
		/// manifest resources.
		/// </summary>
		public static Assembly resDll = null;

		private Deck deck = null;
		private Stock stock = null;
		private Waste waste = null;
		private Foundation[] foundations = new Foundation[4];
		private Tableau[] tableaus = new Tableau[7];
		/// <summary>
		/// The pile whose card or cards are currently selected, and so the source of the next move.
		/// It is null when nothing is selected. Every path that selects a new pile first calls
		/// Select(false) on the old one.
		/// </summary>
		public static CardBase selectedBase = null;
		/// <summary>
		/// The three animation parameters are set together in TestForGameOver, one set for each
		/// animation type. On each tick, every falling card's offset is multiplied by
		/// animationAccel and its angle is increased by animationDeltaAngle.
		/// </summary>
		private float animationAccel;
		private float animationStartAngle;
		private float animationDeltaAngle;
		/// <summary>
		/// Cards already taken off the foundations by the win animation. Each one moves relative to
		/// its own fallingOrigin.
		/// </summary>
		private List<Card> fallingCards = new List<Card>();
		private Random animationRandom = new Random();
		private AnimationType animationType = AnimationType.Swoop;
		/// <summary>
		/// Built by TestForGameOver when a win is found. It is only shown by EndGame, after the
		/// animation finishes or is cut short.
		/// </summary>
		private string winMsg = "";
		/// <summary>
		/// Used as stacks: the last element is the newest move. The pile move methods append to
		/// undoStack, Undo and Redo move items between the two lists, and Deal clears both.
		/// </summary>
		private List<UndoItem> undoStack = new List<UndoItem>();
		private List<UndoItem> redoStack = new List<UndoItem>();
		/// <summary>
		/// The keyboard cursor. It is changed only through SetFocusedBase, so that exactly one pile
		/// shows focus.
		/// </summary>
		private CardBase focusedBase = null;
		/// <summary>
		/// Off-screen bitmap the size of the form. It is recreated when the width changes (for
		/// example, on rotation), and every frame is drawn into it before being copied to the
		/// screen.
		/// </summary>
		private Bitmap bmpBuffer = null;
		/// <summary>
		/// Set when the clock starts on the first move of a game. Elapsed time is always
		/// DateTime.Now minus this value.
		/// </summary>
		private DateTime startTime;
		/// <summary>
		/// TimeAttack limit. Deal sets it from the best saved time, or 59:59 when there is none.
		/// </summary>
		private TimeSpan countdownTimer;
		/// <summary>
		/// Set by Hint and cleared by Deal. A high score earned in a game that used hints is tagged
		/// " w/Hints".
		/// </summary>
		private bool hintsUsed = false;
		/// <summary>
		/// Lets Deal run once for an unregistered copy. After that first deal, Deal closes the form
		/// instead, unless ShowSettings sets this flag back to true.
		/// </summary>
		private bool firstDeal = true;

		// system information
		public static int displayWidth = 240;
		/// <summary>
		/// Width of the card area. It equals displayWidth in portrait; in landscape it is a share
		/// of the width minus xOfs, leaving room for the toolbar.
		/// </summary>
		public static int workspaceWidth = 240;
		public static int displayHeight = 400;
		/// <summary>
		/// The toolbar sizes double (to 76 and 64) when either screen dimension is over 400 pixels;
		/// see CalcDisplaySizes.
		/// </summary>
		public static int toolbarThickness = 38;
        public static int iconSize = 32;
        public static bool portrait = true;
        /// <summary>
        /// Horizontal shift of the board, which is nonzero only in landscape.
        /// </summary>
        public static int xOfs = 0;
        /// <summary>
        /// Vertical scroll of the board, kept at 0 or below by the drag and key-up paths. Hit tests
        /// subtract it from the tap's Y to get board coordinates.
        /// </summary>
        public static int yOfs = 0;

        // screen gesturing information
        private bool scrolling = false;
        /// <summary>
        /// Becomes true only once a drag has moved more than 10 pixels. Small finger jitter after a
        /// tap therefore does not scroll the board.
        /// </summary>
        private bool startScrolling = false;
        /// <summary>
        /// The Y position of the last drag step. Each scroll step adds only the change since this
        /// point.
        /// </summary>
        private int startY;

        // toolbar and other controls
        private YukonButtonBar bb;
        private YukonButton btnDeal;
        private YukonButton btnUndo;
        private YukonButton btnRedo;
        private YukonButton btnHint;
        private YukonButton btnConfig;
        public static Font scoreFont = new Font("Tahoma", 8, FontStyle.Bold);
        private Label lblScore;

		// splash screen drawing stuff
		private int splashX, splashY, splashWidth, splashHeight;

        private System.ComponentModel.IContainer components;
        private Timer gameTimer;
        private ContextMenu settingsMenu;
        private MenuItem miSettings;
        private MenuItem miHighScores;
        private MenuItem miHelp;
        private MenuItem miAbout;
        private TextBox txtHint;
        private Timer hintTimer;
        private MenuItem menuItem1;
        private MenuItem miExit;
        private Timer animationTimer;
        private MenuItem miRegister;

		/// <summary>
		/// Lets the thread-pool timer callback run HideSplash on the UI thread through Invoke.
		/// </summary>
		private delegate bool HideSplashDelegate();
        #endregion

        public YukonForm() {
			// Must come first: the hint box, timers and menus it creates are used below.
			InitializeComponent();

            string r = "1191";
            string s = "i";
            string t = "k";
            string u = "e";
            string v = "y";
            string w = "c";
            bdrc = s + " 0 == " + r + " * " + t + u + v + " + " + w + " 5 * +";

            // try to load the resources dll containing our card and button images
            try { if (resDll == null) { resDll = Assembly.Load("Res"); } }
            catch { MessageBox.Show("The card and button images file (Res.dll) is missing.", caption); Close(); return; }

            // load from settings file
            Settings.LoadSettings();
            // Devices without a touch screen are forced into keyboard navigation. This runs after
            // LoadSettings, so it overrides the saved choice.
            if (!PlatformDetection.IsTouchScreen()) {
                Settings.enableKeyboard = true;
            }

            // validate registration
            validRegistration = RegisterForm.IsRegistered();
            // An unregistered copy loses its owner data and falls back to basic options:
            // three-card stock, no score, no auto play, simple cards and the first card back.
            if (!validRegistration) {
                Settings.ownerName = "";
                Settings.regKey = "";
                Settings.klondikeStockCards = 3;
                Settings.keepScore = false;
                Settings.autoPlay = false;
                Settings.cardType = CardType.Simple;
                Settings.cardBackImageIndex = 0;
            }

            // make the score label and calculate size of form
            lblScore = new Label();
			// The label must exist before CalcDisplaySizes, which sets its TextAlign.
			lblScore.Font = scoreFont;
			lblScore.BackColor = Color.FromArgb(0, 80, 0);
            CalcDisplaySizes();

            // tweek the hint textbox to work on bigger screens
            txtHint.TextAlign = HorizontalAlignment.Center;
            // Uses the same "over 400 pixels" test as CalcDisplaySizes, doubling the hint box to
            // match the larger toolbar.
            if (displayWidth > 400 || displayHeight > 400) {
                txtHint.Width = txtHint.Width * 2;
                txtHint.Height = txtHint.Height * 2;
            }

            // prepare the bitmaps for the buttons
            Bitmap[] bmps = new Bitmap[5];
            // The order of this array matches the five buttons created below.
            bmps[0] = new Bitmap(resDll.GetManifestResourceStream("Res.Resources.button_deal.png"));
            bmps[1] = new Bitmap(resDll.GetManifestResourceStream("Res.Resources.button_undo.png"));
            bmps[2] = new Bitmap(resDll.GetManifestResourceStream("Res.Resources.button_redo.png"));
            bmps[3] = new Bitmap(resDll.GetManifestResourceStream("Res.Resources.button_hint.png"));
            bmps[4] = new Bitmap(resDll.GetManifestResourceStream("Res.Resources.button_config.png"));

            // make the toolbar buttons
            bb = new YukonButtonBar();
            // Button labels "1" to "5" match the digit keys that KeyDown maps to the same click
            // handlers.
            btnDeal = new YukonButton("1", bmps[0]);
            btnDeal.Click += new EventHandler(btnDeal_Click);
            bb.Controls.Add(btnDeal);
            btnUndo = new YukonButton("2", bmps[1]);
            btnUndo.Click += new EventHandler(btnUndo_Click);
            bb.Controls.Add(btnUndo);
            btnRedo = new YukonButton("3", bmps[2]);
            btnRedo.Click += new EventHandler(btnRedo_Click);
            bb.Controls.Add(btnRedo);
            btnHint = new YukonButton("4", bmps[3]);
            btnHint.Click += new EventHandler(btnHint_Click);
            bb.Controls.Add(btnHint);
            btnConfig = new YukonButton("5", bmps[4]);
            btnConfig.Click += new EventHandler(btnConfig_Click);
            bb.Controls.Add(btnConfig);
            bb.Controls.Add(lblScore);

            // set the position and size of the toolbar
            Graphics graphics = CreateGraphics();
            // The layout needs a Graphics object for measuring; it is disposed right after.
            bb.SetLayout(graphics);
            graphics.Dispose();

            // add the button bar to this form
            Controls.Add(bb);

            // disable buttons if program is not registered
            btnDeal.Enabled = validRegistration;
            btnUndo.Enabled = validRegistration;
            btnRedo.Enabled = validRegistration;
            btnHint.Enabled = validRegistration;

            // create the deck
            deck = new Deck();

            // create the decks
            foundations[0] = new Foundation(0);
            // The index passed to each Tableau becomes its position, which the Left and Right keys
            // use to step between columns.
            foundations[1] = new Foundation(1);
            foundations[2] = new Foundation(2);
            foundations[3] = new Foundation(3);
            tableaus[0] = new Tableau(0);
            tableaus[1] = new Tableau(1);
            tableaus[2] = new Tableau(2);
            tableaus[3] = new Tableau(3);
            tableaus[4] = new Tableau(4);
            tableaus[5] = new Tableau(5);
            tableaus[6] = new Tableau(6);
            stock = new Stock();
            waste = new Waste();

			// The first deal always runs, because firstDeal is still true.
			Deal();
			// The board is dealt before the splash loads. The splash is then drawn on top of the
			// dealt cards until it is hidden.
			LoadSplashImage();
			int delay = 2500;
			if (!validRegistration) { delay = 5000; }
			// A period of -1 makes the timer fire once. The splash stays 2.5 seconds, or 5 seconds
			// when unregistered, unless input hides it first.
			splashTimer = new System.Threading.Timer(splashTimerCallback, null, delay, -1);

			// Must follow LoadSplashImage, because it reads the splash image's size to center it.
			PreCalculatePaintValues();
		}

		/// <summary>
		/// Releases the splash timer if the form is collected while the splash is still pending.
		/// </summary>
		~YukonForm() {
            if (splashTimer != null) { splashTimer.Dispose(); splashTimer = null; }
        }

        /// <summary>
        /// Stops all three timers before saving, so no tick runs against a closing form.
        /// </summary>
        private void YukonForm_Closing(object sender, CancelEventArgs e) {
            gameTimer.Enabled = false;
            hintTimer.Enabled = false;
            animationTimer.Enabled = false;
            Settings.SaveSettings();
            if (!validRegistration) { MessageBox.Show("Thank you for trying Yukon Gold.", caption); }
        }

        #region mouse and keyboard events

        /// <summary>
        /// The Activate item is enabled only for an unregistered copy. This handler is also hooked
        /// to the Settings item's Popup.
        /// </summary>
        private void menu_Popup(object sender, EventArgs e) {
            miRegister.Enabled = !validRegistration;
        }

        /// <summary>
        /// Handles a tap in a fixed order: tableaus as move targets, then foundations, then the
        /// stock, then the waste. It then updates the selection, the buttons, the clock and the
        /// hint box, and finally tests for a win. When the splash or win animation is showing, the
        /// tap only dismisses it.
        /// </summary>
        private void YukonForm_MouseDown(object sender, MouseEventArgs e) {
			bool moved = false;
			bool touched = false;
			CardBase turnOverBase = null;

			// check to see if splash is visible
			bool wasSplashVisible = false;
			// Only a registered copy dismisses the splash by tapping. An unregistered copy's tap
			// goes straight through to the game.
			if (validRegistration) { wasSplashVisible = HideSplash(); }
			if (wasSplashVisible || EndGameOverAnimation()) { this.Invalidate(); return; }

            // check the tableaus
            for (int i = 0; i < tableaus.Length; i++) {
				// The hit test uses board coordinates. For example, with yOfs = -40, a tap at
				// screen Y 100 tests board Y 140.
				if (tableaus[i].rect.Contains(e.X, e.Y - yOfs)) {
					touched = true;
					if (selectedBase != null) { moved = selectedBase.MoveStack(tableaus[i], undoStack); }
					// A tableau that received no move becomes the candidate for selection, if it
					// has cards.
					if (tableaus[i].cards.Count > 0 && !moved) { turnOverBase = tableaus[i];  }
					break;
				}
			}

			if (!moved) {
				for (int i = 0; i < foundations.Length; i++) {
					if (foundations[i].rect.Contains(e.X, e.Y - yOfs)) {
						touched = true;
						if (selectedBase != null) { moved = selectedBase.MoveCardToFoundation(foundations[i], undoStack); }
						break;
					}
				}
			}

            // check the stock
			if (!moved && Settings.gameType == GameType.Klondike && stock.rect.Contains(e.X, e.Y - yOfs)) {
				touched = true;
				moved = true;
				stock.MoveCardsToWaste(waste, undoStack);
				if (selectedBase != null) { selectedBase.Select(false); selectedBase = null; }
			}

            // check the waste
			if (!moved && Settings.gameType == GameType.Klondike && waste.cards.Count > 0 && waste.rect.Contains(e.X, e.Y - yOfs)) {
				touched = true;
				turnOverBase = waste;
			}

            // unselect the selected card before selecting a new card
			int prevSelectedIndex = -1;
			// Remembers which card of this pile was selected before, so a second tap on the same
			// card can be detected below.
			if (turnOverBase != null) {
				prevSelectedIndex = turnOverBase.selectedCardIndex;
                if (selectedBase != null) {
                    selectedBase.Select(false);
                    selectedBase = null;
                }
			} else if (touched && selectedBase != null) {
                selectedBase.Select(false);
                selectedBase = null;
            }

			if (turnOverBase != null) {
				// Select with coordinates returns the index of the card under the tap.
				int selectedIndex = turnOverBase.Select(true, e.X, e.Y - yOfs);
                selectedBase = turnOverBase;

                // if user tapped the top card again, auto-move the card to the foundation
				if (prevSelectedIndex == selectedIndex) {
					for (int i = 0; i < foundations.Length; i++) { if (selectedBase.MoveCardToFoundation(foundations[i], undoStack)) { moved = true; break; } }
				}
			}

            // enable and disable buttons
			btnUndo.Enabled = undoStack.Count > 0 && validRegistration;
			// Any new move makes the redo history invalid, so it is discarded.
			if (moved) {
				btnRedo.Enabled = false;
				redoStack.Clear();
			}

			// repaint the game board
			this.Invalidate();

            // if keeping score, check to see if we should start the clock
            if (Settings.keepScore && !gameTimer.Enabled) {
                gameTimer.Enabled = true;
                startTime = DateTime.Now;
            }

            // reset hints
            if (txtHint.Visible) {
				hintTimer.Enabled = false;
				txtHint.Visible = false;
			}

            // set up for screen scrolling
			scrolling = !touched;
			startScrolling = false;
			startY = e.Y;

			// see if we have won the game
			TestForGameOver();
        }

        private void YukonForm_MouseUp(object sender, MouseEventArgs e) {
            scrolling = false;
        }

		/// <summary>
		/// Scrolls only after the 10-pixel threshold is passed. For example, a press at Y 200 and a
		/// move to 215 arms scrolling without moving the board; a next move to 230 then adds 15 to
		/// yOfs. yOfs is clamped to 0, so the board cannot be pulled below its top.
		/// </summary>
		private void YukonForm_MouseMove(object sender, MouseEventArgs e) {
            if (scrolling) {
                if (startScrolling) {
                    yOfs += e.Y - startY;
                    startY = e.Y;
                    if (yOfs > 0) { yOfs = 0; }
                    Invalidate();
                } else {
                    startScrolling = Math.Abs(e.Y - startY) > 10;
                }
            }
		}

        /// <summary>
        /// Keyboard play mirrors the mouse. Arrow keys move focusedBase, Return acts like a tap on
        /// the focused pile, and digit keys act like the toolbar buttons. Unlike a tap, a key press
        /// still runs after dismissing the splash or the win animation.
        /// </summary>
        private void YukonForm_KeyDown(object sender, KeyEventArgs e) {
            if (Settings.enableKeyboard) {
                bool wasSplashVisible = HideSplash();
                EndGameOverAnimation();

                switch (e.KeyCode) {
                    // These keys are ignored on purpose, so they do nothing instead of falling
                    // through.
                    case Keys.Select:
                    case Keys.Print:
                    case Keys.Execute:
                    case Keys.Snapshot:
                    case Keys.Insert:
                    case Keys.Delete:
                    case Keys.Help:
                    case Keys.D0:
                    case Keys.D7:
                    case Keys.D8:
                        break;

                    // Undo and redo check the button state first, because Undo and Redo read the
                    // last list entry and need a non-empty list.
                    case Keys.D1: btnDeal_Click(btnDeal, new EventArgs()); break;
                    case Keys.D2:
                        if (btnUndo.Enabled) { btnUndo_Click(btnUndo, new EventArgs()); }
                        break;
                    case Keys.D3:
                        if (btnRedo.Enabled) { btnRedo_Click(btnRedo, new EventArgs()); }
                        break;
                    case Keys.D4: btnHint_Click(btnHint, new EventArgs()); break;
                    case Keys.D5: btnConfig_Click(btnConfig, new EventArgs()); break;
                    // Scrolls up by one card width, stopping at the top (yOfs 0).
                    case Keys.D6:
                    case Keys.F1:
                        yOfs += Card.cardBackWidth;
                        if (yOfs > 0) { yOfs = 0; }
                        Invalidate();
                        break;
                    // Scrolls down by one card width. No lower limit is applied here.
                    case Keys.D9:
                    case Keys.F2:
                        yOfs -= Card.cardBackWidth;
                        Invalidate();
                        break;

                    // Moves the focus up within a face-up run. From the top card or the first
                    // face-up card, it jumps (in Klondike) to whichever of the stock or waste is
                    // horizontally closer. A tie, or an empty waste, picks the stock.
                    case Keys.Up:
                        if (focusedBase is Tableau) {
                            int idx = focusedBase.focusedCardIndex - 1;
                            if (idx < 0 || !focusedBase.cards[idx].faceUp) {
                                if (Settings.gameType == GameType.Klondike) {
                                    int stockPos = Math.Abs(focusedBase.rect.X - stock.rect.X);
                                    int wastePos = Math.Abs(focusedBase.rect.X - waste.rect.X);
                                    if (stockPos <= wastePos || waste.cards.Count == 0) {
                                        SetFocusedBase(stock);
                                    } else {
                                        SetFocusedBase(waste);
                                    }
                                    Invalidate();
                                }
                            } else {
                                focusedBase.focusedCardIndex = idx;
                                Invalidate();
                            }
                        }
                        break;

                    // From the stock or waste, focus drops to the tableau column with exactly the
                    // same X. If none matches, focus stays put.
                    case Keys.Down:
                        if (focusedBase is Tableau) {
                            int idx = focusedBase.focusedCardIndex + 1;
                            if (idx < focusedBase.cards.Count) {
                                focusedBase.focusedCardIndex = idx;
                                Invalidate();
                            }
                        } else if (focusedBase is Stock || focusedBase is Waste) {
                            foreach (Tableau t in tableaus) {
                                if (t.rect.X == focusedBase.rect.X) {
                                    SetFocusedBase(t);
                                    Invalidate();
                                    break;
                                }
                            }
                        }
                        break;

                    // Wraps around, so Left from position 0 goes to the last tableau. The stock
                    // and waste just toggle, and an empty waste cannot take focus.
                    case Keys.Left:
                        if (focusedBase is Tableau) {
                            int idx = ((Tableau)focusedBase).position - 1;
                            if (idx < 0) { idx = tableaus.Length - 1; }
                            SetFocusedBase(tableaus[idx]);
                            Invalidate();
                        } else if (focusedBase is Stock) {
                            if (waste.cards.Count > 0) {
                                SetFocusedBase(waste);
                                Invalidate();
                            }
                        } else if (focusedBase is Waste) {
                            SetFocusedBase(stock);
                            Invalidate();
                        }
                        break;

                    // Wraps from the last tableau back to position 0. The stock and waste behave
                    // as they do for Left.
                    case Keys.Right:
                        if (focusedBase is Tableau) {
                            int idx = ((Tableau)focusedBase).position + 1;
                            if (idx == tableaus.Length) { idx = 0; }
                            SetFocusedBase(tableaus[idx]);
                            Invalidate();
                        } else if (focusedBase is Stock) {
                            if (waste.cards.Count > 0) {
                                SetFocusedBase(waste);
                                Invalidate();
                            }
                        } else if (focusedBase is Waste) {
                            SetFocusedBase(stock);
                            Invalidate();
                        }
                        break;

                    // Follows the same steps as a tap in MouseDown, but the target is the focused
                    // pile, and selection uses Select(true) with no coordinates.
                    case Keys.Return:
                        bool moved = false;
                        CardBase turnOverBase = null;
                        if (focusedBase is Tableau) {
                            if (selectedBase != null) {
                                moved = selectedBase.MoveStack((Tableau)focusedBase, undoStack);
                            }
                            // A focused tableau becomes the selection candidate when nothing was
                            // selected or the move onto it failed.
                            if (selectedBase == null || !moved) { turnOverBase = focusedBase; }
                        }
                        if (!moved && focusedBase is Foundation && selectedBase != null) {
                            moved = selectedBase.MoveCardToFoundation((Foundation)focusedBase, undoStack);
                        }
                        if (!moved && Settings.gameType == GameType.Klondike && focusedBase is Stock) {
                            moved = true;
                            stock.MoveCardsToWaste(waste, undoStack);
                            if (selectedBase != null) { selectedBase.Select(false); selectedBase = null; }
                        }
                        if (!moved && Settings.gameType == GameType.Klondike && focusedBase is Waste && waste.cards.Count > 0) {
                            turnOverBase = waste;
                        }

                        int prevSelectedIndex = -1;
                        if (turnOverBase != null) {
                            prevSelectedIndex = turnOverBase.selectedCardIndex;
                            if (selectedBase != null) {
                                selectedBase.Select(false);
                                selectedBase = null;
                            }
                        }

                        if (turnOverBase != null) {
                            int selectedIndex = turnOverBase.Select(true);
                            selectedBase = turnOverBase;

                            // if user tapped the top card again, auto-move the card to the foundation
                            if (prevSelectedIndex == selectedIndex) {
                                for (int i = 0; i < foundations.Length; i++) { if (selectedBase.MoveCardToFoundation(foundations[i], undoStack)) { moved = true; break; } }
                                // After an auto-move, the cursor goes back to the pile's new top
                                // card.
                                focusedBase.focusedCardIndex = selectedBase.cards.Count - 1;
                            }
                        }

                        // enable and disable buttons
                        btnUndo.Enabled = undoStack.Count > 0 && validRegistration;
                        if (moved) {
                            btnRedo.Enabled = false;
                            redoStack.Clear();
                        }

                        // repaint the game board
                        this.Invalidate();

                        // if keeping score, check to see if we should start the clock
                        if (Settings.keepScore && !gameTimer.Enabled) {
                            gameTimer.Enabled = true;
                            startTime = DateTime.Now;
                        }

                        // reset hints
                        if (txtHint.Visible) {
                            hintTimer.Enabled = false;
                            txtHint.Visible = false;
                        }

                        // see if we have won the game
                        TestForGameOver();
                        break;
                }
            }
		}
        #endregion
        #region button events

        private void btnDeal_Click(object sender, EventArgs e) {
            Deal();
        }

        private void btnUndo_Click(object sender, EventArgs e) {
            Undo();
        }

        private void btnRedo_Click(object sender, EventArgs e) {
            Redo();
        }

        private void btnHint_Click(object sender, EventArgs e) {
            Hint();
        }

        /// <summary>
        /// The button's location is relative to the button bar, so the bar's own location is added
        /// to place the menu in form coordinates.
        /// </summary>
        private void btnConfig_Click(object sender, EventArgs e) {
            Control btn = (Control)sender;
            Point menuLocation = new Point(btn.Location.X + btn.Parent.Location.X, btn.Location.Y + btn.Parent.Location.Y);
            settingsMenu.Show(this, menuLocation);
        }

        #endregion
        #region menu events

        private void miSettings_Click(object sender, EventArgs e) {
            ShowSettings();
        }

        /// <summary>
        /// Opened modelessly, with a reference to this form.
        /// </summary>
        private void miRegister_Click(object sender, EventArgs e) {
            RegisterForm rf = new RegisterForm(this);
            rf.Show();
        }

        /// <summary>
        /// Toggles only the deal and hint buttons; undo and redo follow their list counts
        /// elsewhere.
        /// </summary>
        public void EnableButtons(bool enable) {
            btnDeal.Enabled = enable;
            btnHint.Enabled = enable;
        }

        private void miHighScores_Click(object sender, EventArgs e) {
            HighScoresForm hsf = new HighScoresForm();
            hsf.ShowDialog();
        }

        private void miHelp_Click(object sender, EventArgs e) {
            Help.ShowHelp(this, "\\Windows\\Yukon-Help.htm#Main_Contents");
        }

        private void YukonForm_HelpRequested(object sender, HelpEventArgs hlpevent) {
            Help.ShowHelp(this, "\\Windows\\Yukon-Help.htm#Main_Contents");
        }

        /// <summary>
        /// The name and version come from the running assembly's metadata.
        /// </summary>
        private void miAbout_Click(object sender, EventArgs e) {
            string msg = Assembly.GetExecutingAssembly().GetName().Name + " "
                + Assembly.GetExecutingAssembly().GetName().Version + "\r\n\r\n"
                + "Copyright © 2009\r\n"
                + "Sample Cards Studio\r\n"
                + "samplecards.example";

            MessageBox.Show(msg, " About");
        }

        private void miExit_Click(object sender, EventArgs e) {
            Close();
        }

        #endregion
        #region utility methods

        /// <summary>
        /// Clears focus on the old pile before setting it on the new one. The cursor starts on the
        /// top card; for an empty pile that index becomes -1.
        /// </summary>
        private void SetFocusedBase(CardBase newBase) {
            if (focusedBase != null) { focusedBase.Focus(false); }
            focusedBase = newBase;
            focusedBase.Focus(true);
            focusedBase.focusedCardIndex = focusedBase.cards.Count - 1;
        }

        /// <summary>
        /// Derives the layout from the current form size. For a 640 x 480 screen with the buttons
        /// on the left: the toolbar is 76, xOfs is 79, and workspaceWidth is 544 - 79 = 465. With
        /// the buttons on the other side, xOfs is 3 and workspaceWidth is 480 - 3 = 477.
        /// </summary>
        private void CalcDisplaySizes() {
            displayWidth = this.Width;
            displayHeight = this.Height;

            if (displayWidth > 400 || displayHeight > 400) {
                toolbarThickness = 76;
                iconSize = 64;
            } else {
                toolbarThickness = 38;
                iconSize = 32;
            }

            // A square screen counts as portrait.
            if (displayWidth <= displayHeight) {
                portrait = true;
                xOfs = 0;
                workspaceWidth = displayWidth;
                lblScore.TextAlign = ContentAlignment.TopRight;
            } else {
                portrait = false;
                if (Settings.buttonSide == ButtonSide.Left) {
                    xOfs = toolbarThickness + 3;
                    workspaceWidth = Math.Min((int)(displayWidth * 0.85), displayWidth);
                    lblScore.TextAlign = ContentAlignment.TopRight;
                } else {
                    xOfs = 3;
                    workspaceWidth = Math.Min((int)(displayWidth * 0.75), displayWidth);
                    lblScore.TextAlign = ContentAlignment.TopLeft;
                }
                // In landscape, the offset is taken out of the share so the board never overlaps
                // the toolbar side.
                workspaceWidth -= xOfs;
            }
        }

        /// <summary>
        /// If the win animation is running, this ends it (which shows the win message and deals
        /// again) and returns true, so the caller treats the input as used up.
        /// </summary>
        private bool EndGameOverAnimation() {
            bool msgShown = false;
            if (animationTimer.Enabled) {
                EndGame();
                msgShown = true;
            }
            return msgShown;
        }

		/// <summary>
		/// After the dialog is accepted, this recomputes sizes and the toolbar layout and redeals,
		/// so the piles take their new positions.
		/// </summary>
		private void ShowSettings() {
            HideSplash();
            SettingsForm dlg = new SettingsForm();
            if (dlg.ShowDialog() == DialogResult.OK) {
                // The width check must run before CalcDisplaySizes overwrites displayWidth.
                bool repaint = this.Width != displayWidth;

                // adjust sizes of form 
                CalcDisplaySizes();

                // adjust sizes of controls
                Graphics graphics = this.CreateGraphics();
                bb.SetLayout(graphics);
                graphics.Dispose();

                if (repaint) {
                    if (bmpBuffer != null) { bmpBuffer.Dispose(); }
                    bmpBuffer = new Bitmap(this.Width, this.Height);
                }

                // deal the cards to put them in their correct locations
                firstDeal = true;
                Deal();
            }
        }

		/// <summary>
		/// Takes the newest item off undoStack and pushes it onto redoStack. It asks the item's
		/// source pile to pull the cards back from the destination. The caller must make sure
		/// undoStack is not empty; the button and key paths check Enabled, which tracks the count.
		/// </summary>
		private void Undo() {
			UndoItem item = undoStack[undoStack.Count - 1];
			redoStack.Add(item);
			undoStack.RemoveAt(undoStack.Count - 1);
			item.src.MoveCards(UndoOp.Undo, item.dest, item.count, item.flipTopCard);
			btnUndo.Enabled = undoStack.Count > 0 && validRegistration;
			btnRedo.Enabled = redoStack.Count > 0 && validRegistration;
			UnselectAll();
			Invalidate();
		}

		/// <summary>
		/// Mirrors Undo: the destination pile sends the cards to the source again, and the item
		/// goes back onto undoStack. redoStack must not be empty.
		/// </summary>
		private void Redo() {
			UndoItem item = redoStack[redoStack.Count - 1];
			undoStack.Add(item);
			redoStack.RemoveAt(redoStack.Count - 1);
			item.dest.MoveCards(UndoOp.Redo, item.src, item.count, item.flipTopCard);
			btnUndo.Enabled = undoStack.Count > 0 && validRegistration;
			btnRedo.Enabled = redoStack.Count > 0 && validRegistration;
			UnselectAll();
			Invalidate();
		}

		/// <summary>
		/// Clears every selection, because a selection made before an undo or redo may no longer
		/// point at valid cards.
		/// </summary>
		private void UnselectAll() {
			selectedBase = null;
			foreach (Tableau t in tableaus) { t.Select(false); }
			foreach (Foundation f in foundations) { f.Select(false); }
			if (Settings.gameType == GameType.Klondike) {
				stock.Select(false);
				waste.Select(false);
			}
		}

        #endregion
        #region splash screen methods

        /// <summary>
        /// Copies the PNG resource into a byte array and has the imaging factory decode it into
        /// splashImage.
        /// </summary>
        private void LoadSplashImage() {
            MemoryStream memStream = new MemoryStream();
            resDll.GetManifestResourceStream("Res.Resources.weldalix_banner.png").CopyTo(memStream);
            byte[] buffer = memStream.ToArray();
            factory.CreateImageFromBuffer(buffer, (uint)buffer.Length, BufferDisposalFlag.BufferDisposalFlagGlobalFree, out splashImage);
        }

        /// <summary>
        /// Runs on a thread-pool thread, so HideSplash is marshalled to the UI thread through
        /// Invoke.
        /// </summary>
        private void splashTimerCallback(object state) {
			this.Invoke(new HideSplashDelegate(HideSplash));
		}

		/// <summary>
		/// Returns true only on the first call while the splash is up. Later calls find splashTimer
		/// null and do nothing, so the unregistered notice appears once.
		/// </summary>
		private bool HideSplash() {
			bool retVal = false;
			if (splashTimer != null) {
				splashTimer.Dispose();
				splashTimer = null;
				splashImage = null;
				Invalidate();
				retVal = true;
				if (!validRegistration) { MessageBox.Show("Some features are available only after the program is activated.", caption); }
			}
			return retVal;
		}

		#endregion
        #region game controller methods: timers, deal, hint, autoplay, endgameanimation

        /// <summary>
        /// Runs every second while the clock is on. In BestTime mode it shows the elapsed time; in
        /// TimeAttack it shows the time left, fading from green to red, and ends the game when
        /// under one second remains.
        /// </summary>
        private void gameTimer_Tick(object sender, EventArgs e) {
            TimeSpan ts = DateTime.Now - startTime;
            TimeSpan timeLeft = new TimeSpan();

            string s;
            if (Settings.scoreType == ScoreType.BestTime) {
                // Drops the first three characters of the TimeSpan text (the hours and the colon),
                // so a 1 min 5 s span begins "01:05".
                s = ts.ToString().Substring(3);
            } else {
                timeLeft = countdownTimer - ts;
                s = timeLeft.ToString().Substring(3);
                if (timeLeft.TotalSeconds > 0 && countdownTimer.TotalSeconds > 0) {
                    // The fraction of time used is scaled to 0..510. At 25% used, red is 127 and
                    // green is capped at 255; at 50%, both are 255 (yellow); at 75%, red is capped
                    // at 255 and green is 128.
                    int red = (int)(ts.TotalSeconds / countdownTimer.TotalSeconds * 510);
                    lblScore.ForeColor = Color.FromArgb(Math.Min(255, red), Math.Min(255, 510 - red), 0);
                }
            }
            lblScore.Text = s;

            // In BestTime mode timeLeft stays zero, so the check must also require TimeAttack or
            // every tick would end the game.
            if (Settings.scoreType == ScoreType.TimeAttack && timeLeft.TotalSeconds < 1) {
                gameTimer.Enabled = false;
                string msg = "Time has expired!\r\n\r\nYou lose.";
                MessageBox.Show(msg, " Time Attack!");
                Deal();
            }
        }

		/// <summary>
		/// Hides the hint box 5 seconds after DisplayHint showed it.
		/// </summary>
		private void hintTimer_Tick(object sender, EventArgs e) {
			hintTimer.Enabled = false;
			txtHint.Visible = false;
		}

		/// <summary>
		/// Each 30 ms tick takes the top card off a random non-empty foundation and adds it to
		/// fallingCards. It then moves every falling card still on screen. Once no card is on
		/// screen, it calls EndGame.
		/// </summary>
		private void animationTimer_Tick(object sender, EventArgs e) {
			int cardcount = 0;
			foreach (Foundation f in foundations) { cardcount += f.cards.Count; }
			if (cardcount > 0) {
				bool done = false;
				while (!done) {
					// The loop retries random indices until it hits a non-empty foundation;
					// cardcount > 0 guarantees that one exists.
					int fndIndex = animationRandom.Next(foundations.Length);
					if (foundations[fndIndex].cards.Count > 0) {
						Card c = foundations[fndIndex].cards[foundations[fndIndex].cards.Count - 1];
						// Every card starts 2 pixels out from its own position, at the chosen
						// start angle.
						c.fallingOfs = 2;
						c.fallingAngle = animationStartAngle;
						c.fallingOrigin = c.rect.Location;
						fallingCards.Add(c);
						foundations[fndIndex].cards.RemoveAt(foundations[fndIndex].cards.Count - 1);
						done = true;
					}
				}
			}

			// move the falling cards
			bool onScreen = false;
			foreach (Card c in fallingCards) {
				bool movable = false;
				// A card counts as on screen while its top is above the bottom edge and its left
				// edge is left of the right edge. Cards that pass these edges stop being moved.
				if (yOfs + c.rect.Y < displayHeight && c.rect.X < displayWidth) { onScreen = true;  movable = true; }
				if (movable) {
					// The position is polar around the origin, with Y flipped for screen space.
					// For Fall (angle -pi/2, accel 1.2), the card moves straight down by 2, then
					// 2.4, then 2.88 pixels from its origin.
					c.rect.X = c.fallingOrigin.X + (int)(c.fallingOfs * (float)Math.Cos(c.fallingAngle));
					c.rect.Y = c.fallingOrigin.Y - (int)(c.fallingOfs * (float)Math.Sin(c.fallingAngle));
					c.fallingOfs *= animationAccel;
					c.fallingAngle += animationDeltaAngle;
				}
			}
			if (onScreen) {
				Invalidate();
			} else {
				EndGame();
			}
		}

		/// <summary>
		/// Stops the timer before the modal message box, so no more animation ticks run while it is
		/// open, then starts a new deal.
		/// </summary>
		private void EndGame() {
			animationTimer.Enabled = false;
			fallingCards.Clear();
			MessageBox.Show(winMsg, caption);
			Deal();
		}

		#endregion
		#region paint methods

		/// <summary>
		/// Left empty because Paint fills the whole form from bmpBuffer, so erasing first would
		/// only add flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
			// do nothing
		}

		/// <summary>
		/// Centers the splash in the client area. For example, a 200 x 100 image on a 240 x 320
		/// client gets X 20 and Y 110.
		/// </summary>
		private void PreCalculatePaintValues() {
			if (splashImage != null) {
				ImageInfo info;
				splashImage.GetImageInfo(out info);
				splashX = (this.ClientRectangle.Width - (int)info.Width) / 2;
				splashY = (this.ClientRectangle.Height - (int)info.Height) / 2;
				splashWidth = (int)info.Width; splashHeight = (int)info.Height;
			}
		}

		/// <summary>
		/// Draws everything into bmpBuffer and copies it to the screen in one call. A width change
		/// (such as a rotation) first recomputes the sizes and the toolbar, and passes repaint to
		/// each pile's Draw.
		/// </summary>
		private void YukonForm_Paint(object sender, PaintEventArgs e) {
			bool repaint = this.Width != displayWidth;
			if (repaint) {
				CalcDisplaySizes();
                bb.SetLayout(e.Graphics);
            }

			// create a buffer bitmap
			if (repaint || bmpBuffer == null) {
				if (bmpBuffer != null) { bmpBuffer.Dispose(); }
				bmpBuffer = new Bitmap(this.Width, this.Height);
			}
			Graphics bmpGraphics = Graphics.FromImage(bmpBuffer);
			bmpGraphics.Clear(Color.DarkGreen);

			// draw the decks
			foreach (Foundation f in foundations) { f.Draw(bmpGraphics, repaint); }
			if (Settings.gameType == GameType.Klondike) {
				stock.Draw(bmpGraphics, repaint);
				waste.Draw(bmpGraphics, repaint);
			}

			// During the win animation, the tableaus are not drawn. Falling cards are drawn newest
			// first, so cards taken off earlier end up on top.
			if (animationTimer.Enabled) {
				for (int i = fallingCards.Count - 1; i >= 0; i--) {
					fallingCards[i].Draw(bmpGraphics, fallingCards[i].rect.X, fallingCards[i].rect.Y, true);
				}
			} else {
				foreach (Tableau t in tableaus) { t.Draw(bmpGraphics, repaint); }
			}

			if (splashImage != null) { AlphaBlendImage.DrawWithIImage(bmpGraphics, splashImage, splashX, splashY, splashWidth, splashHeight); }

			e.Graphics.DrawImage(bmpBuffer, 0, 0);
			bmpGraphics.Dispose();
		}

		#endregion

		/// <summary>
		/// A win happens when the foundations hold all 52 cards, or when auto play can finish the
		/// board. It then paints synchronously, so the final board is visible, builds winMsg,
		/// records a high score if the clock ran, and starts a randomly chosen animation.
		/// </summary>
		private void TestForGameOver() {
            int cardcount = 0;
            foreach (Foundation f in foundations) { cardcount += f.cards.Count; }
			// AutoPlay runs only when auto play is on and the count is below 52, because || stops
			// at the first true test.
			if (cardcount == 52 || (Settings.autoPlay && AutoPlay())) {
				Graphics g = this.CreateGraphics();
				this.OnPaint(new PaintEventArgs(g, new Rectangle(0, 0, this.Width, this.Height)));
				g.Dispose();

				string msg = "You win!\r\n";

                // The clock is running only when scoring is on and a move started it, so only
                // those games can set a high score.
                if (gameTimer.Enabled) {
                    gameTimer.Enabled = false;
                    TimeSpan ts = DateTime.Now - startTime;
                    string tss = ts.ToString().Substring(3);
                    msg += tss + "\r\n";
                    List<string> scores;
                    if (Settings.gameType == GameType.Klondike) {
                        scores = Settings.klondikeHighScores;
                    } else {
                        scores = Settings.yukonHighScores;
                    }
                    // Inserts the time into a five-entry list that is sorted best first. For
                    // example, with entries "02:10", "03:00" and "", a time of "02:30" stops at
                    // index 1: the lower entries shift down one place and the last one is dropped.
                    for (int i = 0; i < 5; i++) {
                        // A plain string comparison works here because every entry begins with the
                        // same fixed-width mm:ss text. An empty entry marks a free slot.
                        if (scores[i].Length == 0 || (tss.CompareTo(scores[i]) <= 0)) {
                            for (int j = 4; j > i; j--) { scores[j] = scores[j - 1]; }
                            if (hintsUsed) { tss += " w/Hints"; }
                            if (Settings.autoPlay) { tss += " w/Auto Play"; }
                            scores[i] = tss;
                            msg += "High score!\r\n";
                            break;
                        }
                    }
                }

                winMsg = msg;
                fallingCards.Clear();
				// Picks one of the values 0 to 2 for the animation type.
				animationType = (AnimationType)animationRandom.Next(3);
				switch (animationType) {
					case AnimationType.Fall:
						animationAccel = 1.2f;
						animationStartAngle = -((float)Math.PI / 2);
						animationDeltaAngle = 0;
						break;
					case AnimationType.Swirl:
						animationAccel = 1.08f;
						animationStartAngle = (float)Math.PI;
						// Swirl turns by pi/9 radians (20 degrees) every tick, while its offset
						// grows by 8% each tick.
						animationDeltaAngle = (float)Math.PI * 40 / 360;
						break;
					case AnimationType.Swoop:
						animationAccel = 1.1f;
						animationStartAngle = (float)Math.PI;
						animationDeltaAngle = 0.05f;
						break;
				}
				animationTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Returns true when the board counts as solved. In Klondike, the stock must be empty and
		/// the waste must hold at most one card. Every tableau must be an unbroken build, where
		/// each card can legally sit on the one beneath it. When both hold, it moves cards to the
		/// foundations until a pass moves nothing.
		/// </summary>
		private bool AutoPlay() {
			bool retVal = true;

			if (Settings.gameType == GameType.Klondike) { retVal = stock.cards.Count == 0 && (waste.cards.Count <= 1); }

			if (retVal) {
				for (int i = 0; i < tableaus.Length && retVal; i++) {
					// The loop starts at index 1, comparing each card with the one under it. An
					// empty or one-card tableau passes without a check.
					for (int j = 1; j < tableaus[i].cards.Count && retVal; j++) {
						retVal = tableaus[i].cards[j].CanMoveTo(tableaus[i].cards[j - 1]);
					}
				}
			}

			if (retVal) {
				bool moved;
				do {
					moved = false;
					foreach (Tableau t in tableaus) {
						// Selects the top card so MoveCardToFoundation has something to move, and
						// resets the index afterwards.
						t.selectedCardIndex = t.cards.Count - 1;
						foreach (Foundation f in foundations) {
							// Because of the || short-circuit, once one move succeeds in a pass,
							// the rest of that pass makes no calls. Each pass therefore moves at
							// most one card, and the do-while repeats until a pass moves none.
							moved = moved || t.MoveCardToFoundation(f, undoStack);
							if (Settings.gameType == GameType.Klondike && waste.cards.Count > 0) {
                                // The waste moves only a selected card, so it is selected too.
                                waste.selected = true;
                                moved = moved || waste.MoveCardToFoundation(f, undoStack);
                            }
						}
						t.selectedCardIndex = -1;
					}
				} while (moved);
			}

			return retVal;
		}

		/// <summary>
		/// Looks for a move in priority order and shows the first match: the waste top to a
		/// foundation, then any tableau top card to a foundation. Otherwise, it collects moves from
		/// the waste or a tableau onto another tableau and shows the highest-weighted one. Failing
		/// that, it suggests turning the stock over, or offers a new deal.
		/// </summary>
		private void Hint() {
            hintsUsed = true;

			bool found = false;
			string msg = "";
			List<Hints> hints = new List<Hints>();

			// check stock pile for foundation moves
			if (Settings.gameType == GameType.Klondike && waste.cards.Count > 0) {
				for (int i = 0; i < foundations.Length && !found; i++) {
					Card destCard = null;
					if (foundations[i].cards.Count > 0) { destCard = foundations[i].cards[foundations[i].cards.Count - 1]; }
					found = waste.cards[waste.cards.Count - 1].CanMoveToFoundation(destCard);
					if (found) {
						string destination;
						if (destCard == null) {
							destination = "an empty foundation";
						} else {
							destination = "the " + destCard.suit + " foundation";
						}
						msg = "Move the " + waste.cards[waste.cards.Count - 1].rank + " of "
							+ waste.cards[waste.cards.Count - 1].suit + "\r\nto " + destination + ".";
					}
				}
				// A waste-to-tableau move gets weight 0, so any tableau-to-tableau move with a
				// hidden card under it outranks it.
				if (!found) {   // check to see if we can move it to a tableau
					bool tableauLegal = false;
					for (int i = 0; i < tableaus.Length && !tableauLegal; i++) {
						Card destCard = null;
						if (tableaus[i].cards.Count > 0) { destCard = tableaus[i].cards[tableaus[i].cards.Count - 1]; }
						tableauLegal = waste.cards[waste.cards.Count - 1].CanMoveTo(destCard);
						if (tableauLegal) { hints.Add(new Hints(waste.cards[waste.cards.Count - 1], destCard, 0)); }
					}
				}
			}

			// check tableau for foundation moves
			if (!found) {
				for (int i = 0; i < tableaus.Length && !found; i++) {
					for (int j = 0; j < tableaus[i].cards.Count && !found; j++) {
						// Only the last card of a column can go to a foundation.
						if (j == tableaus[i].cards.Count - 1) {
							for (int k = 0; k < foundations.Length && !found; k++) {
								Card destCard = null;
								if (foundations[k].cards.Count > 0) { destCard = foundations[k].cards[foundations[k].cards.Count - 1]; }
								found = tableaus[i].cards[j].CanMoveToFoundation(destCard);
								if (found) {
									string destination;
									if (destCard == null) {
										destination = "an empty foundation";
									} else {
										destination = "the " + destCard.suit + " foundation";
									}
									msg = "Move the " + tableaus[i].cards[j].rank + " of "
										+ tableaus[i].cards[j].suit + "\r\nto " + destination + ".";
								}
							}
						}
						if (!found) {   // check to see if we can move tableau to another tableau
							bool tableauLegal = false;
							for (int k = 0; k < tableaus.Length && !tableauLegal; k++) {
								if (tableaus[k] != tableaus[i]) {
									Card destCard = null;
									if (tableaus[k].cards.Count > 0) { destCard = tableaus[k].cards[tableaus[k].cards.Count - 1]; }
									Card fromPrevCard = null;
									if (j > 0) { fromPrevCard = tableaus[i].cards[j - 1]; }
									// A card already sitting on a legal predecessor is skipped, so
									// the hint never suggests splitting a built run. Each card
									// records at most one hint: the first tableau that accepts it.
									tableauLegal = (!tableaus[i].cards[j].CanMoveTo(fromPrevCard) && tableaus[i].cards[j].CanMoveTo(destCard));
									if (tableauLegal) {
										// The weight favours moves that reveal hidden cards. A
										// card at index 3 over a face-down card scores 2 + 52 =
										// 54, while a card at index 5 over a face-up card scores
										// 4.
										int cardsUnder = j - 1;
										if (fromPrevCard != null && !fromPrevCard.faceUp) { cardsUnder += 52; }
										hints.Add(new Hints(tableaus[i].cards[j], destCard, cardsUnder));
									}
								}
							}
						}
					}
				}
			}

			if (found) {
				DisplayHint(msg);
			} else {
				// pick the best hint we have from our hints list
				if (hints.Count > 0) {
					// The first hint with the highest weight wins, because only a strictly greater
					// weight replaces it.
					Hints hint = hints[0];
					for (int i = 1; i < hints.Count; i++) { if (hints[i].cardsUnder > hint.cardsUnder) { hint = hints[i]; } }
					string destination;
					if (hint.toCard == null) {
						destination = "an empty space";
					} else {
						destination = "the " + hint.toCard.rank + " of " + hint.toCard.suit;
					}
					msg = "Move the " + hint.fromCard.rank + " of " + hint.fromCard.suit + "\r\nto " + destination + ".";
					DisplayHint(msg);
				} else {    // no hints found, check the stock pile for turning over cards
					if (Settings.gameType == GameType.Klondike) { 
						if (stock.cards.Count > 0 || waste.cards.Count > 0) {
							msg = "Turn over stock.";
							DisplayHint(msg);
						}
					}
				}
			}

			// no moves detected
			if (!hintTimer.Enabled) {
				msg = "There are no obvious moves left.\r\n\r\nDeal again?";
				if (MessageBox.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
					Deal();
				}
			}
		}

		/// <summary>
		/// Centers the hint box in the card area, 16 pixels above the bottom. In portrait it also
		/// clears the toolbar's height; in landscape it is shifted by xOfs.
		/// </summary>
		private void DisplayHint(string message) {
            if (portrait) {
                txtHint.Location = new Point((workspaceWidth - txtHint.Width) / 2, displayHeight - txtHint.Height - bb.Height - 16);
            } else {
                txtHint.Location = new Point( xOfs + (workspaceWidth - txtHint.Width) / 2, displayHeight - txtHint.Height - 16);
            }
			txtHint.Text = message;
			txtHint.Visible = true;
			hintTimer.Enabled = true;
		}

		/// <summary>
		/// Starts a new game. It resets the scroll, hints, clock, label and undo history, clears
		/// and refills every pile from a fresh shuffle, and puts the keyboard cursor on the first
		/// tableau.
		/// </summary>
		private void Deal() {
			// An unregistered copy gets one deal; a later request closes the form.
			if (!validRegistration && !firstDeal) { Close(); return; }
			firstDeal = false;

            // The new board always starts scrolled to the top.
            yOfs = 0;

            // reset hint stuff
            hintTimer.Enabled = false;
			txtHint.Visible = false;
            hintsUsed = false;

            // show score
            gameTimer.Enabled = false;
            if (Settings.scoreType == ScoreType.BestTime) {
                lblScore.Text = "00:00";
                lblScore.ForeColor = Color.White;
            } else {
                // determine countdown timer
                string txt = "";
                // The TimeAttack limit is the first five characters of the best saved time. For
                // example, "03:07 w/Hints" gives "03:07", then minutes 3 and seconds 7, which
                // makes a 3 min 7 s countdown. A missing or too-short entry throws, is caught, and
                // leaves txt empty.
                try {
                    if (Settings.gameType == GameType.Klondike) {
                        txt = Settings.klondikeHighScores[0].Substring(0, 5);
                    } else {
                        txt = Settings.yukonHighScores[0].Substring(0, 5);
                    }
                } catch { }
                // With no usable best time, the limit is 59:59.
                if (txt.Length == 0) { txt = "59:59"; }
                lblScore.Text = txt;

                string minutes = txt.Substring(0, 2);
                if (minutes.StartsWith("0")) { minutes = minutes.Substring(1); }
                string seconds = txt.Substring(3, 2);
                if (seconds.StartsWith("0")) { seconds = seconds.Substring(1); }
                int mm = Int32.Parse(minutes);
                int ss = Int32.Parse(seconds);
                countdownTimer = new TimeSpan(0, mm, ss);
                lblScore.ForeColor = Color.FromArgb(0, 255, 0);
            }
            // The label is shown only when scoring is on, though its text is set either way.
            lblScore.Visible = Settings.keepScore;

            // clear the undo and redo stacks
            undoStack.Clear();
            btnUndo.Enabled = false;
            redoStack.Clear();
            btnRedo.Enabled = false;

            // clear all the decks
            foreach (Foundation f in foundations) { f.Clear(); }
            foreach (Tableau t in tableaus) { t.Clear(); }
            stock.Clear();
            waste.Clear();

			// shuffle
			deck.Shuffle();

			// deal
			if (Settings.gameType == GameType.Klondike) {
				// The deck is dealt differently for each game type.
				DealKlondike();
			} else {
				DealYukon();
			}


			// hilite the top left card
			if (Settings.enableKeyboard) { SetFocusedBase(tableaus[0]); }

			// show the display
			Invalidate();
		}

		/// <summary>
		/// Deals row by row across the columns, so column k gets k + 1 cards (28 in all). The
		/// single-argument Add is used for the last card each column receives; the others use the
		/// false argument.
		/// </summary>
		private void DealKlondike() {
			int i = 0;
			tableaus[0].Add(deck.cards[i++]);
			tableaus[1].Add(deck.cards[i++], false);
			tableaus[2].Add(deck.cards[i++], false);
			tableaus[3].Add(deck.cards[i++], false);
			tableaus[4].Add(deck.cards[i++], false);
			tableaus[5].Add(deck.cards[i++], false);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[1].Add(deck.cards[i++]);
			tableaus[2].Add(deck.cards[i++], false);
			tableaus[3].Add(deck.cards[i++], false);
			tableaus[4].Add(deck.cards[i++], false);
			tableaus[5].Add(deck.cards[i++], false);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[2].Add(deck.cards[i++]);
			tableaus[3].Add(deck.cards[i++], false);
			tableaus[4].Add(deck.cards[i++], false);
			tableaus[5].Add(deck.cards[i++], false);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[3].Add(deck.cards[i++]);
			tableaus[4].Add(deck.cards[i++], false);
			tableaus[5].Add(deck.cards[i++], false);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[4].Add(deck.cards[i++]);
			tableaus[5].Add(deck.cards[i++], false);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[5].Add(deck.cards[i++]);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[6].Add(deck.cards[i++]);
			// The remaining 24 cards (indices 28 to 51) go to the stock.
			while (i < 52) {
				stock.Add(deck.cards[i++]);
			}
		}

		/// <summary>
		/// Uses the whole deck and leaves no stock. Column 0 gets 1 card. Each later column k gets
		/// k cards added with false, then five with the single-argument Add, giving 1 + 6 + 7 + 8 +
		/// 9 + 10 + 11 = 52.
		/// </summary>
		private void DealYukon() {
			int i = 0;
			tableaus[0].Add(deck.cards[i++]);
			tableaus[1].Add(deck.cards[i++], false);
			tableaus[2].Add(deck.cards[i++], false);
			tableaus[3].Add(deck.cards[i++], false);
			tableaus[4].Add(deck.cards[i++], false);
			tableaus[5].Add(deck.cards[i++], false);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[1].Add(deck.cards[i++]);
			tableaus[2].Add(deck.cards[i++], false);
			tableaus[3].Add(deck.cards[i++], false);
			tableaus[4].Add(deck.cards[i++], false);
			tableaus[5].Add(deck.cards[i++], false);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[1].Add(deck.cards[i++]);
			tableaus[2].Add(deck.cards[i++]);
			tableaus[3].Add(deck.cards[i++], false);
			tableaus[4].Add(deck.cards[i++], false);
			tableaus[5].Add(deck.cards[i++], false);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[1].Add(deck.cards[i++]);
			tableaus[2].Add(deck.cards[i++]);
			tableaus[3].Add(deck.cards[i++]);
			tableaus[4].Add(deck.cards[i++], false);
			tableaus[5].Add(deck.cards[i++], false);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[1].Add(deck.cards[i++]);
			tableaus[2].Add(deck.cards[i++]);
			tableaus[3].Add(deck.cards[i++]);
			tableaus[4].Add(deck.cards[i++]);
			tableaus[5].Add(deck.cards[i++], false);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[1].Add(deck.cards[i++]);
			tableaus[2].Add(deck.cards[i++]);
			tableaus[3].Add(deck.cards[i++]);
			tableaus[4].Add(deck.cards[i++]);
			tableaus[5].Add(deck.cards[i++]);
			tableaus[6].Add(deck.cards[i++], false);
			tableaus[2].Add(deck.cards[i++]);
			tableaus[3].Add(deck.cards[i++]);
			tableaus[4].Add(deck.cards[i++]);
			tableaus[5].Add(deck.cards[i++]);
			tableaus[6].Add(deck.cards[i++]);
			tableaus[3].Add(deck.cards[i++]);
			tableaus[4].Add(deck.cards[i++]);
			tableaus[5].Add(deck.cards[i++]);
			tableaus[6].Add(deck.cards[i++]);
			tableaus[4].Add(deck.cards[i++]);
			tableaus[5].Add(deck.cards[i++]);
			tableaus[6].Add(deck.cards[i++]);
			tableaus[5].Add(deck.cards[i++]);
			tableaus[6].Add(deck.cards[i++]);
			tableaus[6].Add(deck.cards[i++]);
		}

        #region form designer stuff

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Disposes the designer components container, which is non-null only if the designer
            // created one.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.settingsMenu = new System.Windows.Forms.ContextMenu();
            this.miSettings = new System.Windows.Forms.MenuItem();
            this.miRegister = new System.Windows.Forms.MenuItem();
            this.miHighScores = new System.Windows.Forms.MenuItem();
            this.miHelp = new System.Windows.Forms.MenuItem();
            this.miAbout = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.gameTimer = new System.Windows.Forms.Timer();
            this.txtHint = new System.Windows.Forms.TextBox();
            this.hintTimer = new System.Windows.Forms.Timer();
            this.animationTimer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // settingsMenu
            // 
            this.settingsMenu.MenuItems.Add(this.miSettings);
            this.settingsMenu.MenuItems.Add(this.miRegister);
            this.settingsMenu.MenuItems.Add(this.miHighScores);
            this.settingsMenu.MenuItems.Add(this.miHelp);
            this.settingsMenu.MenuItems.Add(this.miAbout);
            this.settingsMenu.MenuItems.Add(this.menuItem1);
            this.settingsMenu.MenuItems.Add(this.miExit);
            this.settingsMenu.Popup += new System.EventHandler(this.menu_Popup);
            // 
            // miSettings
            // 
            this.miSettings.Text = "Settings";
            this.miSettings.Popup += new System.EventHandler(this.menu_Popup);
            this.miSettings.Click += new System.EventHandler(this.miSettings_Click);
            // 
            // miRegister
            // 
            this.miRegister.Text = "Activate";
            this.miRegister.Click += new System.EventHandler(this.miRegister_Click);
            // 
            // miHighScores
            // 
            this.miHighScores.Text = "High Scores";
            this.miHighScores.Click += new System.EventHandler(this.miHighScores_Click);
            // 
            // miHelp
            // 
            this.miHelp.Text = "Help";
            this.miHelp.Click += new System.EventHandler(this.miHelp_Click);
            // 
            // miAbout
            // 
            this.miAbout.Text = "About";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // miExit
            // 
            this.miExit.Text = "Exit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // gameTimer
            // 
            this.gameTimer.Interval = 1000;
            this.gameTimer.Tick += new System.EventHandler(this.gameTimer_Tick);
            // 
            // txtHint
            // 
            this.txtHint.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.txtHint.Location = new System.Drawing.Point(34, 226);
            this.txtHint.Multiline = true;
            this.txtHint.Name = "txtHint";
            this.txtHint.ReadOnly = true;
            this.txtHint.Size = new System.Drawing.Size(174, 38);
            this.txtHint.TabIndex = 1;
            this.txtHint.TabStop = false;
            this.txtHint.Visible = false;
            // 
            // hintTimer
            // 
            this.hintTimer.Interval = 5000;
            this.hintTimer.Tick += new System.EventHandler(this.hintTimer_Tick);
            // 
            // animationTimer
            // 
            this.animationTimer.Interval = 30;
            this.animationTimer.Tick += new System.EventHandler(this.animationTimer_Tick);
            // 
            // YukonForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.txtHint);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "YukonForm";
            this.Text = "Yukon Gold";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.YukonForm_MouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.YukonForm_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.YukonForm_MouseDown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.YukonForm_Closing);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.YukonForm_MouseMove);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.YukonForm_HelpRequested);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.YukonForm_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
