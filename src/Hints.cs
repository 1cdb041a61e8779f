/*
 * Records one suggested move as a pair of cards plus the count in cardsUnder, set once at
 * construction.
 */
namespace Yukon
{
    class Hints
    {
        public Card fromCard;
        public Card toCard;
        public int cardsUnder;

        public Hints(Card fromCard, Card toCard, int cardsUnder)
        {
            this.fromCard = fromCard;
            this.toCard = toCard;
            this.cardsUnder = cardsUnder;
        }
    }
}
