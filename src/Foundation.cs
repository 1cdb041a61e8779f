/*
 * One foundation pile, placed in a fixed column and drawn as its top card, or as a green outline
 * while empty. The column comes from position and is shifted three columns right when
 * Settings.foundationSide is Right; Draw recomputes it when asked to reorient. On redo from a
 * tableau, MoveCards also turns over the card the move left on top of the source pile.
 */
using System.Drawing;

namespace Yukon
{
    public class Foundation : CardBase
    {
        public Foundation(int position)
        {
            this.position = position;
            SetLocationAndSize();
        }

        public void Add(Card card)
        {
            // Any card placed here is turned face up.
            card.faceUp = true;
            cards.Add(card);
        }

        public override void SetLocationAndSize()
        {
            int posAdj = 0;
            if (Settings.foundationSide == FoundationSide.Right)
                posAdj = 3;

            // With workspaceWidth 240 the column pitch is Math.Round(237 / 7.0) = 34, so position
            // 1 sits at xOfs + 37 on the left side and at xOfs + 139 on the right.
            rect.X = YukonForm.xOfs + 3 + (position + posAdj) * (int)System.Math.Round((YukonForm.workspaceWidth - 3) / 7.0);
            rect.Y = 6;
            rect.Width = YukonForm.workspaceWidth / 7 - 5;
            rect.Height = (int)(rect.Width * 1.3333);

            foreach (Card card in cards)
            {
                card.SetLocationAndSize();
            }
        }

        public override void Draw(Graphics g, bool reorient)
        {
            if (reorient)
                SetLocationAndSize();

            if (cards.Count == 0)
                g.DrawRectangle(greenPen, rect.X, YukonForm.yOfs + rect.Y, rect.Width, rect.Height);
            else
                cards[cards.Count - 1].Draw(g, rect.X, rect.Y, true);

            base.Draw(g, reorient);
        }

        public override void MoveCards(UndoOp op, CardBase fromPile, int cardsToMove, bool flipTopCard)
        {
            base.MoveCards(op, fromPile, cardsToMove, flipTopCard);

            // On redo from a tableau with flipTopCard set, the card the move uncovered on fromPile
            // is toggled after the base move.
            if (op == UndoOp.Redo)
            {
                if (fromPile is Tableau)
                {
                    if (flipTopCard)
                    {
                        fromPile.cards[fromPile.cards.Count - 1].faceUp = !fromPile.cards[fromPile.cards.Count - 1].faceUp;
                    }
                }
            }
        }
    }
}
