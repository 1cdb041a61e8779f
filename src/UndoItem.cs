/*
 * Records one move: source and destination piles, cards moved, and whether the move turned a card
 * face up.
 */
namespace Yukon
{
	public class UndoItem
	{
		public CardBase src;
		public CardBase dest;
		public int count;
		public bool flipTopCard;

		public UndoItem(CardBase src, CardBase dest, int count, bool flipTopCard)
		{
			this.src = src;
			this.dest = dest;
			this.count = count;
			this.flipTopCard = flipTopCard;
		}
	}
}
