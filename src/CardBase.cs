/*
 * Base class for the solitaire piles: it holds a pile's cards, its screen rectangle, and its
 * selection and focus state. It also shares the pens used to outline selected, focused and empty
 * piles. Derived piles must override layout, click selection and the move methods, because the
 * base versions throw. Moves append UndoItems, and MoveCards later replays or reverses them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Yukon
{
	public class CardBase
	{
		public bool selected;
		public bool focused;
		public int position;
		/// <summary>
		/// -1 means no card is selected; Select(true) copies the focused index, so a keyboard
		/// selection picks the card that has focus.
		/// </summary>
		public int selectedCardIndex = -1;
		public int focusedCardIndex = -1;
		public List<Card> cards = new List<Card>();
		public Rectangle rect = new Rectangle();
		public static Pen greenPen = new Pen(Color.Green);
		public static Pen yellowPen = new Pen(Color.FromArgb(0xFF, 0xC2, 0x26), 3);
		public static Pen focusPen = new Pen(Color.Cyan, 3);

		public CardBase()
		{
		}

		public virtual void Clear()
		{
			cards.Clear();
			selected = false;
			// Clear calls the virtual layout method, so on a plain CardBase it throws; only
			// derived piles can be cleared.
			SetLocationAndSize();
		}

		public virtual void SetLocationAndSize()
		{
			throw new Exception("SetLocationAndSize() must be implemented in derived classes");
		}

		public virtual int Select(bool select)
		{
			selected = select;
			if (select)
			{
				selectedCardIndex = focusedCardIndex;
			}
			else
			{
				selectedCardIndex = -1;
			}
			return selectedCardIndex;
		}

		public virtual int Select(bool select, int x, int y)
		{
			throw new Exception("Select() must be implemented in derived classes");
		}

		public virtual void Focus(bool focused)
		{
			this.focused = focused;
			if (!focused)
			{
				focusedCardIndex = -1;
			}
		}

		public virtual void Draw(Graphics g, bool reorient)
		{
			// The focus outline is drawn only when keyboard play is on; yOfs shifts the pile's
			// stored Y onto the drawing surface.
			if (Settings.enableKeyboard && focused)
			{
				g.DrawRectangle(focusPen, rect.X, YukonForm.yOfs + rect.Y, rect.Width, rect.Height);
			}
		}

		public virtual bool MoveStack(Tableau toTableau, List<UndoItem> undoStack)
		{
			throw new Exception("MoveStack() must be implemented in derived classes");
		}

		public virtual bool MoveCardToFoundation(Foundation toFoundation, List<UndoItem> undoStack)
		{
			throw new Exception("MoveCardToFoundation() must be implemented in derived classes");
		}

		/// <summary>
		/// Takes the top cardsToMove cards off fromPile onto this pile in their order. Each pass
		/// removes at the same index, so the next card slides into it. With 7 cards and 3 to move,
		/// indices 4, 5 and 6 are taken.
		/// </summary>
		public virtual void MoveCards(UndoOp op, CardBase fromPile, int cardsToMove, bool flipTopCard)
		{
			int index = fromPile.cards.Count;
			for (int i = index - cardsToMove; i < index; i++)
			{
				cards.Add(fromPile.cards[index - cardsToMove]);
				fromPile.cards.RemoveAt(index - cardsToMove);
			}
		}
	}
}
