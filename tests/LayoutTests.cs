/*
 * Tests where piles are laid out: the Klondike waste beside the stock on either foundation side,
 * scrolling by dragging the empty board, and the toolbar's place in portrait and landscape.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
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
                // The waste sits one column pitch from the stock, and the stock lies on the side
                // away from the foundations.
                int pitch = board.Tableaus[1].rect.X - board.Tableaus[0].rect.X;
                Assert.Equal(pitch, Math.Abs(board.Waste.rect.X - board.Stock.rect.X));
                int[] foundations = board.Foundations.Select(f => f.rect.X).ToArray();
                Assert.True(side == FoundationSide.Left ? board.Stock.rect.X > foundations.Max() : board.Stock.rect.X < foundations.Min());
            }
        }

        [Fact]
        public void DraggingAnEmptyPartScrollsTheBoardNeverPastItsTop()
        {
            using (Board board = new Board())
            {
                // Dragging up from 260 to 200 scrolls by 60; moving back down to 300 would give
                // +40, but the offset stops at 0, the top.
                board.Mouse("OnMouseDown", 120, 260);
                board.Mouse("OnMouseMove", 120, 245);
                board.Mouse("OnMouseMove", 120, 200);
                Assert.Equal(-60, YukonForm.yOfs);
                board.Mouse("OnMouseMove", 120, 300);
                Assert.Equal(0, YukonForm.yOfs);
                board.Mouse("OnMouseUp", 120, 300);

                // A drag that starts on a card does not scroll.
                Card card = board.Tableaus[3].cards.Last();
                board.Mouse("OnMouseDown", card.rect.X + 3, card.rect.Y + 3);
                board.Mouse("OnMouseMove", card.rect.X + 3, card.rect.Y - 40);
                board.Mouse("OnMouseMove", card.rect.X + 3, card.rect.Y - 80);
                Assert.Equal(0, YukonForm.yOfs);
            }
        }

        [Theory]
        [InlineData(ButtonSide.Left)]
        [InlineData(ButtonSide.Right)]
        public void PortraitPutsTheToolbarBelowAndAResizeToLandscapePutsItAtTheChosenSide(ButtonSide side)
        {
            using (Board board = new Board(true, () => Settings.buttonSide = side))
            {
                Control bar = board.Get<Control>("bb");
                // In the 240-pixel-wide portrait window, the 38-pixel toolbar fills the bottom
                // strip from y 282 to 320.
                Assert.Equal(new Rectangle(0, 282, 240, 38), bar.Bounds);
                board.Form.Size = new Size(320, 240);
                board.Paint();
                Assert.False(YukonForm.portrait);
                // In a 320 by 240 window it becomes a full-height strip at x 0 or x 282, and no
                // column or foundation overlaps it.
                Assert.Equal(new Rectangle(side == ButtonSide.Left ? 0 : 320 - 38, 0, 38, 240), bar.Bounds);
                Assert.All(board.Tableaus.Concat<CardBase>(board.Foundations), p => Assert.False(p.rect.IntersectsWith(bar.Bounds)));
            }
        }
    }
}
