using System.Windows.Forms;
using Xunit;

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
                board.Lay(column, new Card(Suit.Clubs, Rank.Two), new Card(Suit.Hearts, Rank.Ace));
                board.Key(Keys.Down);
                board.Key(Keys.Return);
                board.Key(Keys.Return);
                Assert.Equal(Rank.Ace, board.Foundations[0].cards[0].rank);
                Assert.Same(column, board.Get<CardBase>("focusedBase"));
                Assert.Equal(0, column.focusedCardIndex);
            }
        }
    }
}
