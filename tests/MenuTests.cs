using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Yukon.Tests.Board;

namespace Yukon.Tests
{
    public class MenuTests
    {
        [Fact]
        public void HelpHandsTheViewerThePageAtItsMainContents()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string viewer = Path.Combine(dir, "viewer"), seen = Path.Combine(dir, "seen");
            // The script writes its first argument to a part file and then renames it, so the poll
            // below never reads a half-written file.
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > " + seen + ".part && mv " + seen + ".part " + seen + "\n");
            Process.Start("chmod", "+x " + viewer).WaitForExit();
            // The test expects Help to start the program named in this variable, with the page as
            // its argument.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            using (Board board = new Board())
            {
                board.Menu("miHelp");
                // Waits up to 100 times 50 ms, five seconds, for the script to run.
                for (int i = 0; i < 100 && !File.Exists(seen); i++) { Thread.Sleep(50); }
                string page = File.ReadAllText(seen).Trim();
                Assert.Equal("/Windows/Yukon-Help.htm#Main_Contents", page);
                // The help file beside the assembly must hold the anchor that the page names.
                string file = Path.Combine(Path.GetDirectoryName(typeof(YukonForm).Assembly.Location), Path.GetFileName(page.Split('#')[0]));
                Assert.Contains("<a name=\"Main_Contents\">", File.ReadAllText(file));
            }
        }

        [Fact]
        public void HighScoresListsTheFiveBestTimesOfEachGame()
        {
            using (Board board = new Board(true, () => { Settings.klondikeHighScores[0] = "01:02.3"; Settings.yukonHighScores[1] = "04:05.6"; }))
            {
                string shown = null;
                board.OnDialog = f => { shown = string.Join("|", f.Controls.Cast<Control>().Select(c => c.Text)); Field<MenuItem>(f, "miOK").PerformClick(); };
                board.Menu("miHighScores");
                // Control texts in the order they were added: each game's heading and then its
                // five lines, with filled places only at Klondike 1 and Yukon 2.
                Assert.Equal("Klondike|1. 01:02.3\r\n2. \r\n3. \r\n4. \r\n5. \r\n|Yukon|1. \r\n2. 04:05.6\r\n3. \r\n4. \r\n5. \r\n", shown);
            }
        }

        /// <summary>
        /// Picks Klondike, draw one and foundations on the right, then presses the given menu item.
        /// </summary>
        static Action<Form> Choose(string button)
        {
            return f =>
            {
                Field<RadioButton>(f, "rbKlondike").Checked = true;
                Field<RadioButton>(f, "rbDraw1").Checked = true;
                Field<RadioButton>(f, "rbFoundationsRight").Checked = true;
                Field<MenuItem>(f, button).PerformClick();
            };
        }

        [Fact]
        public void SettingsOkAppliesAndDealsAgainAndCancelChangesNothing()
        {
            using (Board board = new Board())
            {
                Card top = board.Tableaus[6].cards.Last();
                board.OnDialog = Choose("miCancel");
                board.Menu("miSettings");
                Assert.Equal(GameType.Yukon, Settings.gameType);
                Assert.Same(top, board.Tableaus[6].cards.Last());

                board.OnDialog = Choose("miOK");
                board.Menu("miSettings");
                Assert.Equal(GameType.Klondike, Settings.gameType);
                Assert.Equal(1, Settings.klondikeStockCards);
                // A Klondike deal leaves 24 of the 52 cards in the stock, and the foundations now
                // lie to the right of it.
                Assert.Equal(24, board.Stock.cards.Count);
                Assert.True(board.Foundations[0].rect.X > board.Stock.rect.X);
            }
        }

        [Fact]
        public void InTheTrialWhatNeedsActivationIsDisabledInSettings()
        {
            using (Board board = new Board(false))
            {
                string[] controls = { "cbKeepScore", "cbAutoPlay", "rbDraw1", "rbSkinnedCardFace", "trkCardBackImage", "rbKlondike", "cbEnableKeyboard" };
                bool[] enabled = null;
                board.OnDialog = f => { enabled = controls.Select(c => Field<Control>(f, c).Enabled).ToArray(); Field<MenuItem>(f, "miCancel").PerformClick(); };
                board.Menu("miSettings");
                // Only the game choice and the keyboard option stay enabled in the trial.
                Assert.Equal(new[] { false, false, false, false, false, true, true }, enabled);
            }
        }

        [Fact]
        public void AboutShowsTheNameVersionAndCopyright()
        {
            using (Board board = new Board())
            {
                board.Menu("miAbout");
                Assert.StartsWith("Yukon 1.0.0.0\r\n\r\nCopyright © 2009\r\n", board.Messages.Single());
            }
        }
    }
}
