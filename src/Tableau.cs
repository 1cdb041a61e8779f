/*
 * One of seven tableau columns. It lays itself out from its position, fans its cards downward when
 * drawing and, on a click, picks the topmost face-up card under the point. It can move a selected
 * run to another column or the top card to a foundation. Each move appends an UndoItem whose count
 * and flip flag MoveCards later uses to reverse or replay it. Draw recomputes rect.Height from the
 * last card, so the outlines span from a chosen card to the bottom of the column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;


namespace Yukon
{
	public class Tableau : CardBase
	{
		public Tableau(int position)
		{
			this.position = position;
			SetLocationAndSize();
		}

		public void Add(Card card)
		{
			card.faceUp = true;
			cards.Add(card);
			SetLocationAndSize();
		}

		public void Add(Card card, bool faceUp)
		{
			// A card dealt face down still lands face up if the card below it is face up, so this
			// method never places a face-down card onto a face-up one.
			card.faceUp = faceUp || (cards.Count > 0 && cards[cards.Count - 1].faceUp);
			cards.Add(card);
			SetLocationAndSize();
		}

		public override void Clear()
		{
			selectedCardIndex = -1;
			base.Clear();
		}

		public override void SetLocationAndSize()
		{
			// Columns are spaced by a seventh of the workspace width minus 3; with workspaceWidth
			// 703 the step is 100, so position 2 starts at xOfs + 203.
			rect.X = 3 + YukonForm.xOfs + position * (int)(Math.Round((YukonForm.workspaceWidth - 3) / 7d));
			// With workspaceWidth 703 a card is 95 wide and 126 tall, and the column starts at Y
			// 138, below the top row of piles.
			rect.Y = (int)(((YukonForm.workspaceWidth / 7) - 5) * 1.3333) + 12;
			rect.Width = YukonForm.workspaceWidth / 7 - 5;
			rect.Height = (int)(rect.Width * 1.3333);
			foreach (Card card in cards)
			{
				card.SetLocationAndSize();
			}
		}

		public override int Select(bool select, int x, int y)
		{
			Select(select);
			// Select(true) copied the focused index, but a click picks by position, so the index
			// is reset before the search.
			selectedCardIndex = -1;
			if (select)
			{
				// The search runs from the top card down, so overlapping cards resolve to the one
				// drawn last, which lies on top; face-down cards are never picked.
				for (int i = cards.Count - 1; i >= 0; i--)
				{
					if (cards[i].faceUp && cards[i].rect.Contains(x, y))
					{
						selectedCardIndex = i;
						break;
					}
				}
			}
			return selectedCardIndex;
		}

		public override void Draw(Graphics g, bool reorient)
		{
			if (reorient)
				SetLocationAndSize();

			int y = rect.Y;

			for (int i = 0; i < cards.Count; i++)
			{
				cards[i].Draw(g, rect.X, y, i == cards.Count - 1);
				if (cards[i].faceUp)
				{
					if (Settings.enableKeyboard)
					{
						// Face-up cards show half a card width with keyboard play on, or two
						// thirds with it off; face-down cards show a third.
						y += (int)(rect.Width * 0.5);
					}
					else
					{
						y += (int)(rect.Width * 0.6667);
					}
				}
				else
				{
					y += (int)(rect.Width * 0.3333);
				}
			}
			if (cards.Count > 0)
			{
				// Height reaches the last card's bottom, using that card's rect after its Draw
				// call above, so outlines and click tests cover the whole fanned column.
				rect.Height = cards[cards.Count - 1].rect.Bottom - rect.Y;
			}
			else
			{
				rect.Height = (int)(rect.Width * 1.3333);
			}
			if (selected && selectedCardIndex >= 0 && selectedCardIndex < cards.Count)
			{
				// The outline runs from the selected card down to the column's bottom, covering
				// the run that would move.
				g.DrawRectangle(yellowPen, cards[selectedCardIndex].rect.X, YukonForm.yOfs + cards[selectedCardIndex].rect.Y,
					rect.Width, rect.Height - (cards[selectedCardIndex].rect.Y - rect.Y));
			}
			if (Settings.enableKeyboard && focused)
			{
				if (focusedCardIndex >= 0 && focusedCardIndex < cards.Count)
				{
					g.DrawRectangle(focusPen, cards[focusedCardIndex].rect.X, YukonForm.yOfs + cards[focusedCardIndex].rect.Y,
						rect.Width, rect.Height - (cards[focusedCardIndex].rect.Y - rect.Y));
				}
				else
				{
					g.DrawRectangle(focusPen, rect);
				}
			}
		}

		public override bool MoveStack(Tableau toTableau, List<UndoItem> undoStack)
		{
			bool moved = false;
			Card toCard = null;

			if (toTableau.cards.Count > 0)
				toCard = toTableau.cards[toTableau.cards.Count - 1];
			// toCard stays null for an empty target column, and CanMoveTo then decides whether the
			// card may start it.
			if (selectedCardIndex >= 0 &&
				cards[selectedCardIndex].CanMoveTo(toCard))
			{
				int cardIndex = cards.Count;
				// Each pass removes at selectedCardIndex, so the cards above slide down and the
				// run arrives in its original order.
				for (int i = selectedCardIndex; i < cardIndex; i++)
				{
					toTableau.cards.Add(cards[selectedCardIndex]);
					cards.RemoveAt(selectedCardIndex);
				}
				// The count is the run's length: 7 cards with index 4 give 3. FlipTopCard turns
				// over the newly exposed card, and its result is stored so undo can turn it back.
				undoStack.Add(new UndoItem(this, toTableau, cardIndex - selectedCardIndex, FlipTopCard()));
				Select(false);
				Focus(false);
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
			if (selectedCardIndex >= 0 && selectedCardIndex == cards.Count - 1 && // only top card can move
				cards[selectedCardIndex].CanMoveToFoundation(toCard))
			{
				int cardIndex = cards.Count;
				for (int i = selectedCardIndex; i < cardIndex; i++)
				{
					toFoundation.cards.Add(cards[selectedCardIndex]);
					cards.RemoveAt(selectedCardIndex);
				}
				undoStack.Add(new UndoItem(this, toFoundation, cardIndex - selectedCardIndex, FlipTopCard()));
				Select(false);
				// The column is now shorter, so a focus index past the new top card is pulled back
				// to it.
				if (Settings.enableKeyboard && focusedCardIndex > (cards.Count - 1))
				{
					focusedCardIndex = cards.Count - 1;
				}
				moved = true;
			}

			return moved;
		}

		/// <summary>
		/// On undo this pile gets its cards back from fromPile; on redo it takes them off fromPile
		/// again.
		/// </summary>
		public override void MoveCards(UndoOp op, CardBase fromPile, int cardsToMove, bool flipTopCard)
		{
			if (op == UndoOp.Undo)
			{
				if (flipTopCard)
				{
					// Undo first turns back this pile's top card, the one the original move
					// revealed, before the run is put back on top of it.
					cards[cards.Count - 1].faceUp = !cards[cards.Count - 1].faceUp;
				}
			}

			base.MoveCards(op, fromPile, cardsToMove, flipTopCard);

			if (op == UndoOp.Redo)
			{
				// On redo the moved cards leave fromPile, exposing the card the move revealed,
				// which is turned again.
				if (fromPile is Tableau)
				{
					if (flipTopCard)
					{
						fromPile.cards[fromPile.cards.Count - 1].faceUp = !fromPile.cards[fromPile.cards.Count - 1].faceUp;
					}
				}
			}

			// Selection and focus are cleared after every replay so no index points past the
			// changed pile.
			Select(false);
			Focus(false);
		}

		private bool FlipTopCard()
		{
			bool flipped = false;

			// Only a face-down top card is turned; an empty pile or a face-up top card returns
			// false, so undo flips nothing.
			if (cards.Count > 0 && !cards[cards.Count - 1].faceUp)
			{
				cards[cards.Count - 1].faceUp = true;
				flipped = true;
			}

			return flipped;
		}
	}
}
