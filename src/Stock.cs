using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Yukon
{
    /// <summary>
    /// This class represents the deck of cards the player can draw additional cards from.
    /// </summary>
    public class Stock : CardBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Stock ()
		{
			SetLocationAndSize ();
		}

		/// <summary>
		/// Adds a card to the stock.
		/// </summary>
		/// <param name="card"></param>
		/// <remarks>
		/// When a player is playing Klondike, a subset of cards is dealt from the stock.
		/// Any cards left in the stock are added back to the stock, which results in
		/// those cards being face down.  This method handles that face down action.
		/// </remarks>
        public void Add(Card card)
        {
            // Every path into the stock goes through here, so cards recycled from the waste or
            // restored by undo always end face down.
            card.faceUp = false;
            cards.Add(card);
        }

		/// <summary>
		/// Sets the location and size.
		/// </summary>
        public override void SetLocationAndSize()
        {
			int ofs = 0;
			// With the foundations on the left the stock sits in the seventh column (index 6);
			// otherwise it is in the first.
			if (Settings.foundationSide == FoundationSide.Left) {
				ofs = 6;
			}
			
			// Column pitch example: workspaceWidth 240 gives round(237 / 7.0) = 34, so with ofs 6
			// the stock is at xOfs + 3 + 204.
			rect.X = YukonForm.xOfs + 3 + ofs * (int) Math.Round ((YukonForm.workspaceWidth - 3) / 7.0);
			rect.Y = 6;
			// With workspaceWidth 240 the card is 240 / 7 - 5 = 29 wide and (int)(29 * 1.3333) =
			// 38 high, a 3:4 ratio.
			rect.Width = YukonForm.workspaceWidth / 7 - 5;
			rect.Height = (int) (rect.Width * 1.3333);
			foreach (Card card in cards) {
				card.SetLocationAndSize ();
			}
		}

		/// <summary>
		/// Draws this instance.
		/// </summary>
		/// <param name="g">The graphics object used to draw the cards.</param>
		/// <param name="reorient">If set to <c>true</c> recalculate the card locations.</param>
		public override void Draw(Graphics g, bool reorient)
		{
			if (reorient)
				SetLocationAndSize ();
			// An empty stock is drawn as an outline only, so the player still has a target to tap
			// for recycling the waste.
			if (cards.Count == 0)
				g.DrawRectangle (greenPen, rect.X, YukonForm.yOfs + rect.Y, rect.Width, rect.Height);
			else {
				// Only the top card is drawn, since the stock is shown as one face-down stack.
				Card card = cards [cards.Count - 1];
				card.Draw (g, rect.X, rect.Y, true);
			}

			base.Draw (g, reorient);
		}

		/// <summary>
		/// Moves the cards to waste from the stock to the waste pile.
		/// </summary>
		/// <param name="waste">The waste pile.</param>
		/// <param name="undoStack">The undo/redo commands.</param>
		public void MoveCardsToWaste(Waste waste, List<UndoItem> undoStack)
		{
			// If we still have cards in the stock, move the cards from the stock pile to
			// the waste pile.
			if (cards.Count > 0) {
				int cardsToMove = 0;
				// Stops early when the stock runs out, so cardsToMove records the number actually
				// moved, which may be fewer than the setting.
				for (; cardsToMove < Settings.klondikeStockCards && cards.Count > 0; cardsToMove++) {
					// The right-most card is the "top card" in the stock.
					waste.Add (cards [cards.Count - 1]);

					// Remove the card from the stock.
					cards.RemoveAt (cards.Count - 1);
				}

				// Save information in the undo list about how many cards to put back
				// when it's time to undo this move.
				undoStack.Add (new UndoItem (this, waste, cardsToMove, false));
			}
			else {
				// If we get here, there are no more cards in the stock, but there may
				// still be cards in the waste we should put back to the stock.
				int orig = waste.cards.Count;

				// Go through the entire waste pile in reverse, moving the top card back
				// to the stock pile first.
				while (waste.cards.Count > 0) {
					// Taking from the waste's end and appending here reverses the order, so the
					// first card dealt is again on top of the stock.
					Add (waste.cards [waste.cards.Count - 1]);
					waste.cards.RemoveAt (waste.cards.Count - 1);
				}

				// Save information in the undo list about how many cards to put back
				// when it's time to undo this move.
				undoStack.Add (new UndoItem (waste, this, orig, false));
			}
		}

		/// <summary>
		/// Moves the cards.
		/// </summary>
		/// <param name="op">The move operation to perform.</param>
		/// <param name="fromPile">The pile the cards are taken from.</param>
		/// <param name="cardsToMove">Number of cards to move.</param>
		/// <param name="flipTopCard">If set to <c>true</c> when done moving cards, flip the new last card.</param>
		public override void MoveCards(UndoOp op, CardBase fromPile, int cardsToMove, bool flipTopCard)
		{
			// Undo path: pulls cardsToMove cards off the end of fromPile back onto this stock;
			// fromPile must hold at least that many cards. Add turns them face down, and flipTopCard
			// is not used.
			for (int i = 0; i < cardsToMove; i++) {
				Add (fromPile.cards [fromPile.cards.Count - 1]);
				fromPile.cards.RemoveAt (fromPile.cards.Count - 1);
			}
		}
    }
}
