/*
 * Tests play by taps on built boards: runs between columns, cards to foundations, the Klondike
 * stock and waste, undo and redo, hint priority, a win ranked in the high scores, and auto-play.
 * Each test lays chosen cards with Lay or Build and then checks pile contents and face-up states.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Yukon.Tests.Board;

namespace Yukon.Tests
{
    public class PlayTests
    {
        [Fact]
        public void TapsMoveARunOntoAnotherColumnOnlyWhenLegal()
        {
            using (Board board = new Board())
            {
                Tableau[] t = board.Tableaus;
                Card hidden = C(Rank.Two, Suit.Clubs, false), nine = C(Rank.Nine, Suit.Hearts), eight = C(Rank.Eight, Suit.Spades);
                Card king = C(Rank.King, Suit.Clubs), queen = C(Rank.Queen, Suit.Hearts);
                // Column 1 holds a face-down Two under the Nine of Hearts and the Eight of Spades,
                // so selecting the Nine takes the two-card run.
                board.Lay(t[1], hidden, nine, eight);
                board.Lay(t[2], C(Rank.Ten, Suit.Clubs));
                board.Lay(t[3], C(Rank.Ten, Suit.Diamonds));
                board.Lay(t[4], king);
                board.Lay(t[5], queen);
                board.Lay(t[6]);

                board.Tap(nine);
                Assert.Equal(1, t[1].selectedCardIndex);
                // A red Nine on the red Ten of Diamonds is refused: column 1 keeps its three cards
                // and the tap selects column 3 instead.
                board.Tap(t[3].cards[0]);
                Assert.Equal(3, t[1].cards.Count);
                Assert.Same(t[3], YukonForm.selectedBase);

                // On the black Ten of Clubs the run moves, and the card it uncovers turns face up.
                board.Tap(nine);
                board.Tap(t[2].cards[0]);
                Assert.Equal(new[] { nine, eight }, t[2].cards.Skip(1));
                Assert.True(hidden.faceUp);

                // Column 6 was emptied; a Queen may not go there, but a King may.
                board.Tap(queen);
                board.Tap(t[6]);
                Assert.Empty(t[6].cards);
                board.Tap(king);
                board.Tap(t[6]);
                Assert.Equal(new[] { king }, t[6].cards);
                Assert.Empty(t[4].cards);
            }
        }

        [Fact]
        public void TheSelectedTopCardGoesToAFoundationTappedOrByASecondTap()
        {
            using (Board board = new Board())
            {
                Card ace = C(Rank.Ace, Suit.Hearts), two = C(Rank.Two, Suit.Hearts), five = C(Rank.Five, Suit.Clubs);
                board.Lay(board.Tableaus[0], ace);
                board.Lay(board.Tableaus[1], five, two);

                // The Five lies under the Two, so it cannot go up, and the Two alone cannot start
                // a foundation.
                board.Tap(five);
                board.Tap(board.Foundations[0]);
                Assert.Empty(board.Foundations[0].cards);
                board.Tap(two);
                board.Tap(board.Foundations[0]);
                Assert.Empty(board.Foundations[0].cards);

                // An Ace goes to whichever empty foundation is tapped; a second tap on the
                // selected Two then sends it onto its Ace.
                board.Tap(ace);
                board.Tap(board.Foundations[2]);
                board.Tap(two);
                board.Tap(two);
                Assert.Equal(new[] { ace, two }, board.Foundations[2].cards);
                Assert.Equal(new[] { five }, board.Tableaus[1].cards);
            }
        }

        static void Klondike() { Settings.gameType = GameType.Klondike; }

        [Fact]
        public void TheStockTurnsOneOrThreeAndTheEmptyStockTakesTheWasteBack()
        {
            using (Board board = new Board(true, Klondike))
            {
                // A Klondike deal gives the columns 1 to 7 cards, with only the top one face up.
                Assert.Equal(Enumerable.Range(1, 7), board.Tableaus.Select(t => t.cards.Count));
                Assert.All(board.Tableaus, t => Assert.Equal(1, t.cards.Count(c => c.faceUp)));
                Assert.All(board.Tableaus, t => Assert.True(t.cards.Last().faceUp));
                // The first turn moves three cards; after switching to draw one, 21 stock cards
                // become 20 and the stock's top card lands face up on the waste.
                board.Tap(board.Stock);
                Assert.Equal(3, board.Waste.cards.Count);
                Settings.klondikeStockCards = 1;
                Card next = board.Stock.cards.Last();
                board.Tap(board.Stock);
                Assert.Equal(20, board.Stock.cards.Count);
                Assert.Same(next, board.Waste.cards.Last());
                Assert.True(next.faceUp);

                Card first = board.Waste.cards[0];
                // Lay with no cards empties the stock, so the next tap recycles the four waste
                // cards face down, and the waste's bottom card becomes the stock's top.
                board.Lay(board.Stock);
                board.Tap(board.Stock);
                Assert.Empty(board.Waste.cards);
                Assert.Equal(4, board.Stock.cards.Count);
                Assert.Same(first, board.Stock.cards.Last());
                Assert.All(board.Stock.cards, c => Assert.False(c.faceUp));
            }
        }

        [Fact]
        public void TheWasteTopCardPlaysToAColumnOrAFoundation()
        {
            using (Board board = new Board(true, Klondike))
            {
                Card nine = C(Rank.Nine, Suit.Hearts), ace = C(Rank.Ace, Suit.Clubs);
                board.Lay(board.Waste, nine, ace);
                board.Lay(board.Tableaus[0], C(Rank.Ten, Suit.Spades));
                // The Ace on top of the waste goes to a foundation first, then the Nine under it
                // goes onto the Ten of Spades.
                board.Tap(board.Waste);
                board.Tap(board.Foundations[1]);
                board.Tap(board.Waste);
                board.Tap(board.Tableaus[0].cards[0]);
                Assert.Equal(new[] { ace }, board.Foundations[1].cards);
                Assert.Same(nine, board.Tableaus[0].cards.Last());
                Assert.Empty(board.Waste.cards);
            }
        }

        [Fact]
        public void UndoAndRedoColumnMovesTurningTheUncoveredCardBack()
        {
            using (Board board = new Board())
            {
                Tableau[] t = board.Tableaus;
                Card hidden = C(Rank.Two, Suit.Clubs, false), nine = C(Rank.Nine, Suit.Hearts), under = C(Rank.Four, Suit.Spades, false), ace = C(Rank.Ace, Suit.Hearts);
                board.Lay(t[1], hidden, nine);
                board.Lay(t[2], C(Rank.Ten, Suit.Clubs));
                board.Lay(t[3], under, ace);
                // Two moves: the Nine onto the Ten of Clubs uncovers the hidden Two, and a double
                // tap sends the Ace to a foundation, uncovering the Four.
                board.Tap(nine);
                board.Tap(t[2].cards[0]);
                board.Tap(ace);
                board.Tap(ace);
                Assert.True(hidden.faceUp && under.faceUp);

                // Each undo puts the cards back and turns the uncovered card face down again; with
                // the undo list empty, Undo is disabled.
                board.Press("btnUndo");
                Assert.Equal(new[] { under, ace }, t[3].cards);
                Assert.False(under.faceUp);
                board.Press("btnUndo");
                Assert.Equal(new[] { hidden, nine }, t[1].cards);
                Assert.False(hidden.faceUp);
                Assert.False(board.Get<Control>("btnUndo").Enabled);

                // Redo repeats the Nine's move and turns the Two back up; Redo stays enabled for
                // the Ace move it still holds, until a new move clears it.
                board.Press("btnRedo");
                Assert.Same(nine, t[2].cards.Last());
                Assert.True(hidden.faceUp);
                Assert.True(board.Get<Control>("btnRedo").Enabled);
                board.Tap(ace);
                board.Tap(ace);
                Assert.False(board.Get<Control>("btnRedo").Enabled);
                Assert.Empty(board.Get<System.Collections.Generic.List<UndoItem>>("redoStack"));
            }
        }

        [Fact]
        public void UndoAndRedoStockTurnRecycleAndWasteMoves()
        {
            using (Board board = new Board(true, Klondike))
            {
                Card nine = C(Rank.Nine, Suit.Hearts), ace = C(Rank.Ace, Suit.Clubs), king = C(Rank.King, Suit.Spades);
                // A three-card stock under a waste of King, Nine and Ace, so one turn empties the
                // stock and the next tap recycles.
                Card[] stock = { C(Rank.Two, Suit.Clubs, false), C(Rank.Three, Suit.Clubs, false), C(Rank.Four, Suit.Clubs, false) };
                board.Lay(board.Stock, stock);
                board.Lay(board.Waste, king, nine, ace);
                board.Lay(board.Tableaus[0], C(Rank.Ten, Suit.Spades));
                // Four moves: Ace to a foundation, Nine to the column, a turn onto the King, and a
                // recycle that leaves the three old stock cards with the King on top.
                board.Tap(board.Waste);
                board.Tap(board.Foundations[1]);
                board.Tap(board.Waste);
                board.Tap(board.Tableaus[0].cards[0]);
                board.Tap(board.Stock);
                Card[] waste = board.Waste.cards.ToArray();
                board.Tap(board.Stock);
                Card[] recycled = board.Stock.cards.ToArray();
                Assert.Equal(new[] { stock[0], stock[1], stock[2], king }, recycled);

                // Undoing all four restores the original stock face down and leaves the waste's
                // Ace and Nine face up.
                for (int i = 0; i < 4; i++) { board.Press("btnUndo"); }
                Assert.Equal(new[] { king, nine, ace }, board.Waste.cards);
                Assert.Equal(stock, board.Stock.cards);
                Assert.All(stock, c => Assert.False(c.faceUp));
                Assert.Single(board.Tableaus[0].cards);
                Assert.Empty(board.Foundations[1].cards);
                Assert.True(ace.faceUp && nine.faceUp);

                // Three redos rebuild the waste as it was after the turn, and the fourth repeats
                // the recycle.
                for (int i = 0; i < 3; i++) { board.Press("btnRedo"); }
                Assert.Equal(waste, board.Waste.cards);
                board.Press("btnRedo");
                Assert.Equal(recycled, board.Stock.cards);
                Assert.Equal(new[] { ace }, board.Foundations[1].cards);
                Assert.Same(nine, board.Tableaus[0].cards.Last());
            }
        }

        [Fact]
        public void HintNamesAFoundationMoveElseTheBestColumnMoveElseTheStockElseOffersADeal()
        {
            using (Board board = new Board())
            {
                // Four single piles on empty columns: the Ace can go to a foundation, and either
                // red Nine fits the Ten of Spades, but only the Nine of Hearts covers a face-down
                // card.
                foreach (Tableau t in board.Tableaus) { board.Lay(t); }
                board.Lay(board.Tableaus[0], C(Rank.Ten, Suit.Spades));
                board.Lay(board.Tableaus[1], C(Rank.Nine, Suit.Diamonds));
                board.Lay(board.Tableaus[2], C(Rank.Five, Suit.Clubs, false), C(Rank.Nine, Suit.Hearts));
                board.Lay(board.Tableaus[3], C(Rank.Ace, Suit.Clubs));
                TextBox hint = board.Get<TextBox>("txtHint");
                board.Press("btnHint");
                Assert.Equal("Move the Ace of Clubs\r\nto an empty foundation.", hint.Text);
                Assert.True(hint.Visible);
                Assert.Equal(5000, board.Get<Timer>("hintTimer").Interval);

                board.Lay(board.Tableaus[3]);
                board.Press("btnHint");
                // With the Ace gone, the test expects the Nine of Hearts, the move that uncovers a
                // card.
                Assert.Equal("Move the Nine of Hearts\r\nto the Ten of Spades.", hint.Text);

                // With no columns and one face-down stock card in Klondike, the only hint left is
                // to turn the stock.
                foreach (Tableau t in board.Tableaus) { board.Lay(t); }
                Settings.gameType = GameType.Klondike;
                board.Lay(board.Stock, C(Rank.Two, Suit.Hearts, false));
                board.Call("hintTimer_Tick", null, null);
                board.Press("btnHint");
                Assert.Equal("Turn over stock.", hint.Text);

                board.Lay(board.Stock);
                board.Call("hintTimer_Tick", null, null);
                board.Press("btnHint");
                // With no stock and no moves, a message offers a new deal; the board presses its
                // first button, and the 24-card stock shows that a Klondike deal followed.
                Assert.Equal("There are no obvious moves left.\r\n\r\nDeal again?", board.Messages.Single());
                Assert.Equal(24, board.Stock.cards.Count);
            }
        }

        static void KeepScore()
        {
            Settings.keepScore = true;
            // Five stored Yukon times, two of them empty; the first was made with hints.
            string[] times = { "00:00.0000000 w/Hints", "10:00.0000000", "20:00.0000000", "", "" };
            for (int i = 0; i < 5; i++) { Settings.yukonHighScores[i] = times[i]; }
        }

        [Fact]
        public void AllCardsOnTheFoundationsWinWithTheTimeRankedInTheHighScores()
        {
            using (Board board = new Board(true, KeepScore))
            {
                Settings.keepScore = true;
                Suit[] suits = { Suit.Spades, Suit.Clubs, Suit.Hearts, Suit.Diamonds };
                // Three foundations reach the King and Diamonds the Queen, so the King of Diamonds
                // in column 0 is the last card.
                for (int i = 0; i < 4; i++) { board.Build(board.Foundations[i], suits[i], i < 3 ? Rank.King : Rank.Queen); }
                foreach (Tableau t in board.Tableaus) { board.Lay(t); }
                Card king = C(Rank.King, Suit.Diamonds);
                board.Lay(board.Tableaus[0], king);
                // Asking for a hint marks the winning time as made with hints.
                board.Press("btnHint");
                board.Tap(king);
                board.Tap(king);
                // The winning move starts the animation timer; the test then taps the board and
                // expects the win message.
                Assert.True(board.Get<Timer>("animationTimer").Enabled);
                board.TapAt(100, 200);

                Assert.StartsWith("You win!\r\n00:00", board.Messages.Single());
                Assert.EndsWith("High score!\r\n", board.Messages.Single());
                // The new time ranks second, after the stored 00:00.0000000 it cannot beat; 10:00
                // and 20:00 move down one place and one empty place is dropped.
                Assert.Equal(new[] { "00:00.0000000 w/Hints", "10:00.0000000", "20:00.0000000", "" }, Settings.yukonHighScores.Where((s, i) => i != 1).Take(4));
                Assert.Matches(@"^00:00\.\d+ w/Hints$", Settings.yukonHighScores[1]);
                // Afterwards all 52 cards lie in the columns, a fresh Yukon deal.
                Assert.Equal(52, board.Tableaus.Sum(t => t.cards.Count));
            }
        }

        [Theory]
        [InlineData(GameType.Yukon)]
        [InlineData(GameType.Klondike)]
        public void AutoPlayFinishesABoardWhoseColumnsAreInSequence(GameType game)
        {
            using (Board board = new Board(true, () => Settings.gameType = game))
            {
                Settings.autoPlay = true;
                // Spades reach the Jack and the rest the Queen, 47 cards; the five left lie in
                // order, with the King of Clubs on the Klondike waste or in Yukon's column 5.
                foreach (Tableau t in board.Tableaus) { board.Lay(t); }
                board.Lay(board.Stock);
                board.Build(board.Foundations[0], Suit.Spades, Rank.Jack);
                board.Build(board.Foundations[1], Suit.Clubs, Rank.Queen);
                board.Build(board.Foundations[2], Suit.Hearts, Rank.Queen);
                board.Build(board.Foundations[3], Suit.Diamonds, Rank.Queen);
                board.Lay(board.Tableaus[2], C(Rank.King, Suit.Hearts), C(Rank.Queen, Suit.Spades));
                board.Lay(board.Tableaus[4], C(Rank.King, Suit.Spades));
                board.Lay(game == GameType.Klondike ? (CardBase)board.Waste : board.Tableaus[5], C(Rank.King, Suit.Clubs));
                board.Lay(board.Tableaus[6], C(Rank.King, Suit.Diamonds));
                // One tap then lets auto-play carry all 52 cards to the foundations, with the
                // animation running.
                board.TapAt(100, 250);
                Assert.Equal(52, board.Foundations.Sum(f => f.cards.Count));
                Assert.True(board.Get<Timer>("animationTimer").Enabled);
            }
        }
    }
}
