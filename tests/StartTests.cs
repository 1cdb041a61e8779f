using System.Linq;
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
                Assert.Equal(new[] { 1, 6, 7, 8, 9, 10, 11 }, board.Tableaus.Select(t => t.cards.Count));
                Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, board.Tableaus.Select(t => t.cards.Count(c => !c.faceUp)));
                Assert.All(board.Tableaus, t => Assert.All(t.cards.Skip(t.position), c => Assert.True(c.faceUp)));
            }
        }
    }
}
