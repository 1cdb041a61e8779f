/*
 * The waste pile shows only its top card at a fixed spot in the top row and offers that card for
 * moves to a tableau column or a foundation. Any selection picks the top card, and each move
 * records a one-card UndoItem with no flip. Undo goes through MoveCards, which returns cards to
 * the waste one at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Yukon
{
	public class Waste : CardBase
	{
		public Waste()
		{
			SetLocationAndSize();
		}

		public void Add(Card card)
		{
			card.faceUp = true;
			cards.Add(card);
		}
		
		public override int Select(bool select, int x, int y)
		{
			Select(select);
			if (select)
			{
				// A click anywhere on the pile selects the top card; on an empty waste the index
				// becomes -1.
				selectedCardIndex = cards.Count - 1;
			}
			return selectedCardIndex;
		}

		public override void SetLocationAndSize()
		{
			// Sits beside the stock: column 5, or column 1 when foundations are on the right.
			int spotOfs = 5;
			if (Settings.foundationSide == FoundationSide.Right)
			{
				spotOfs = 1;
			}
			// With workspaceWidth 703 the step is 100, so column 5 starts at xOfs + 503 and column
			// 1 at xOfs + 103.
			rect.X = 3 + YukonForm.xOfs + spotOfs * (int)(Math.Round((YukonForm.workspaceWidth - 3) / 7d));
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
			{
				// An empty waste is shown as a green outline.
				g.DrawRectangle(greenPen, rect.X, YukonForm.yOfs + rect.Y, rect.Width, rect.Height);
			}
			else
			{
				cards[cards.Count - 1].Draw(g, rect.X, rect.Y, true);
			}
			if (selected)
			{
				g.DrawRectangle(yellowPen, rect.X, YukonForm.yOfs + rect.Y, rect.Width, rect.Height);
			}

			// The base draws the keyboard focus outline over the pile.
			base.Draw(g, reorient);
		}
		
		public override bool MoveStack(Tableau toTableau, List<UndoItem> undoStack)
		{
			bool moved = false;
			Card toCard = null;

			if (toTableau.cards.Count > 0)
				toCard = toTableau.cards[toTableau.cards.Count - 1];
			// Only the top card can move, and only while the waste is selected; the selection is
			// then cleared through the field directly.
			if (selected && cards[cards.Count - 1].CanMoveTo(toCard))
			{
				toTableau.cards.Add(cards[cards.Count - 1]);
				cards.RemoveAt(cards.Count - 1);
				// The waste never turns a card over, so its flip flag is false.
				undoStack.Add(new UndoItem(this, toTableau, 1, false));
				selected = false;
				moved = true;
			}

			return moved;
		}

		public override bool MoveCardToFoundation(Foundation toFoundation, List<UndoItem> undoStack)
		{
			bool moved = false;
			Card toCard = null;

			if (toFoundation.cards.Count > 0)
				toCard = toFoundation.cards[toFoundation.cards.Count - 1];
			if (selected && cards[cards.Count - 1].CanMoveToFoundation(toCard))
			{
				toFoundation.cards.Add(cards[cards.Count - 1]);
				cards.RemoveAt(cards.Count - 1);
				undoStack.Add(new UndoItem(this, toFoundation, 1, false));
				selected = false;
				moved = true;
			}

			return moved;
		}

		/// <summary>
		/// Undo: takes cards back off fromPile's top one at a time; Add turns each face up.
		/// </summary>
		public override void MoveCards(UndoOp op, CardBase fromPile, int cardsToMove, bool flipTopCard)
		{
			for (int i = 0; i < cardsToMove; i++)
			{
				Add(fromPile.cards[fromPile.cards.Count - 1]);
				fromPile.cards.RemoveAt(fromPile.cards.Count - 1);
			}
		}
	}
}
