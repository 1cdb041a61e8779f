/*
 * Tests keypad play with the keyboard setting on: arrows move the focus between piles and cards,
 * Enter selects and then moves as a tap would, and digit and function keys press toolbar buttons
 * and scroll the board.
 */
using System.Windows.Forms;
using Xunit;
using static Yukon.Tests.Board;

namespace Yukon.Tests
{
    public class KeyboardTests
    {
        static void Keypad() { Settings.enableKeyboard = true; }

        [Fact]
        public void EnterTwiceSendsAFocusedAceToAFoundation()
        {
            using (Board board = new Board(true, Keypad))
            {
                Tableau column = board.Tableaus[0];
                // The Ace of Hearts lies on the Two of Clubs; two Enters on the focused Ace send
                // it to the first foundation and leave the focus on the Two at index 0.
                board.Lay(column, new Card(Suit.Clubs, Rank.Two), new Card(Suit.Hearts, Rank.Ace));
                board.Key(Keys.Down);
                board.Key(Keys.Return);
                board.Key(Keys.Return);
                Assert.Equal(Rank.Ace, board.Foundations[0].cards[0].rank);
                Assert.Same(column, board.Get<CardBase>("focusedBase"));
                Assert.Equal(0, column.focusedCardIndex);

                // After the undo, the same keys move the Ace again; the foundation holds one card
                // and the fresh move leaves Redo disabled.
                board.Press("btnUndo");
                board.Key(Keys.Down);
                board.Key(Keys.Down);
                board.Key(Keys.Return);
                board.Key(Keys.Return);
                Assert.Single(board.Foundations[0].cards);
                Assert.False(board.Get<Control>("btnRedo").Enabled);
            }
        }

        [Fact]
        public void ArrowsMoveTheFocusEnterActsAsATapAndTheNumberKeysPressTheButtonsAndScroll()
        {
            using (Board board = new Board(true, () => { Keypad(); Settings.gameType = GameType.Klondike; }))
            {
                Tableau[] t = board.Tableaus;
                Card nine = C(Rank.Nine, Suit.Hearts);
                board.Lay(t[0], nine);
                board.Lay(t[1], C(Rank.Ten, Suit.Spades));
                board.Key(Keys.Return);
                board.Key(Keys.Right);
                board.Key(Keys.Return);
                Assert.Same(nine, t[1].cards[1]);
                Assert.False(t[1].selected);

                // From the second column, two Lefts wrap round to the last column, and Up from
                // there reaches the stock.
                board.Key(Keys.Left);
                board.Key(Keys.Left);
                Assert.Same(t[6], board.Get<CardBase>("focusedBase"));
                board.Key(Keys.Up);
                Assert.Same(board.Stock, board.Get<CardBase>("focusedBase"));
                board.Key(Keys.Return);
                Assert.Equal(3, board.Waste.cards.Count);
                board.Key(Keys.Left);
                board.Key(Keys.Down);
                Assert.Same(t[5], board.Get<CardBase>("focusedBase"));

                // The digits press the toolbar in order: 2 undoes the stock turn, 3 redoes it, 4
                // shows a hint and 1 deals again, focusing the first column.
                board.Key(Keys.D2);
                Assert.Empty(board.Waste.cards);
                board.Key(Keys.D3);
                Assert.Equal(3, board.Waste.cards.Count);
                board.Key(Keys.D4);
                Assert.True(board.Get<TextBox>("txtHint").Visible);
                // 9 and F2 scroll the board by two card-back widths; 6, F1 and 6 bring it back to
                // the top.
                board.Key(Keys.D9);
                board.Key(Keys.F2);
                Assert.Equal(-2 * Card.cardBackWidth, YukonForm.yOfs);
                board.Key(Keys.D6);
                board.Key(Keys.F1);
                board.Key(Keys.D6);
                Assert.Equal(0, YukonForm.yOfs);
                board.Key(Keys.D1);
                Assert.Empty(board.Waste.cards);
                Assert.Same(t[0], board.Get<CardBase>("focusedBase"));
            }
        }
    }
}
