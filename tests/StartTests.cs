/*
 * Exercises the Yukon game window through the Board test harness: the opening deal, the trial
 * banner's timing and activation notice, taps while the banner shows, the Deal button's reset, and
 * the trial's exit on a second deal. Each test builds a Board, drives it with taps, button presses
 * or keys, then checks tableaus, named members read through Get, and recorded messages.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Yukon.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheWindowDealsAYukonBoard()
        {
            using (Board board = new Board())
            {
                // A Yukon deal gives the first tableau one card and the other six tableaus six to
                // eleven cards.
                Assert.Equal(new[] { 1, 6, 7, 8, 9, 10, 11 }, board.Tableaus.Select(t => t.cards.Count));
                // Tableau i holds i face-down cards, so 0 through 6 across the row.
                Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, board.Tableaus.Select(t => t.cards.Count(c => !c.faceUp)));
                // Every card from each tableau's position onward must be face up.
                Assert.All(board.Tableaus, t => Assert.All(t.cards.Skip(t.position), c => Assert.True(c.faceUp)));
            }
        }

        [Fact]
        public void TheTrialBannerGoesAfterFiveSecondsWithTheActivationNotice()
        {
            Stopwatch clock = Stopwatch.StartNew();
            using (Board board = new Board(false, null, false))
            {
                Assert.NotNull(board.Get<IImage>("splashImage"));
                // DoEvents pumps the message loop so the banner's timer can fire; the 8000 ms cap
                // makes a stuck banner fail the range check instead of hanging.
                while (board.Get<IImage>("splashImage") != null && clock.ElapsedMilliseconds < 8000) { Application.DoEvents(); }
                Assert.InRange(clock.ElapsedMilliseconds, 5000, 8000);
                Assert.Equal(new[] { "Some features are available only after the program is activated." }, board.Messages);
            }
        }

        [Fact]
        public void WhenActivatedATapEndsTheBannerAndDoesNothingElse()
        {
            using (Board board = new Board(true, null, false))
            {
                Card card = board.Tableaus[0].cards[0];
                // The first tap only dismisses the banner, so nothing is selected until the second
                // tap.
                board.Tap(card);
                Assert.Null(board.Get<IImage>("splashImage"));
                Assert.False(board.Tableaus[0].selected);
                board.Tap(card);
                Assert.True(board.Tableaus[0].selected);
            }
        }

        [Fact]
        public void DealStartsANewGameResettingTheClockHintsUndoAndRedo()
        {
            using (Board board = new Board())
            {
                Settings.keepScore = true;
                // Placing an ace and tapping it twice gives undo, redo and the foundations some
                // state for Deal to clear.
                board.Lay(board.Tableaus[0], Board.C(Rank.Ace, Suit.Clubs));
                board.Tap(board.Tableaus[0].cards[0]);
                board.Tap(board.Tableaus[0].cards[0]);
                board.Press("btnUndo");
                board.Press("btnHint");
                board.Press("btnDeal");
                Assert.Equal(new[] { 1, 6, 7, 8, 9, 10, 11 }, board.Tableaus.Select(t => t.cards.Count));
                Assert.Empty(board.Foundations[1].cards);
                Assert.Empty(board.UndoStack);
                Assert.False(board.Get<Control>("btnRedo").Enabled);
                Assert.False(board.Get<TextBox>("txtHint").Visible);
                Assert.False(board.Get<bool>("hintsUsed"));
                Assert.False(board.Get<Timer>("gameTimer").Enabled);
            }
        }

        [Fact]
        public void InTheTrialASecondDealClosesTheProgram()
        {
            using (Board board = new Board(false, () => Settings.enableKeyboard = true))
            {
                // The window has already dealt once, so this key's deal is the second one.
                board.Key(Keys.D1);
                Assert.True(board.Form.IsDisposed);
                Assert.Equal("Thank you for trying Yukon Gold.", board.Messages.Last());
            }
        }
    }
}
