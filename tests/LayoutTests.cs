using System;
using System.Linq;
using Xunit;

namespace Yukon.Tests
{
    public class LayoutTests
    {
        [Theory]
        [InlineData(FoundationSide.Left)]
        [InlineData(FoundationSide.Right)]
        public void TheKlondikeWasteLiesBesideTheStockClearOfTheFoundations(FoundationSide side)
        {
            using (Board board = new Board(true, () => { Settings.gameType = GameType.Klondike; Settings.foundationSide = side; }))
            {
                board.Tap(board.Stock);
                Assert.Equal(3, board.Waste.cards.Count);
                Assert.All(board.Foundations, f => Assert.False(f.rect.IntersectsWith(board.Waste.rect)));
                int pitch = board.Tableaus[1].rect.X - board.Tableaus[0].rect.X;
                Assert.Equal(pitch, Math.Abs(board.Waste.rect.X - board.Stock.rect.X));
            }
        }
    }
}
