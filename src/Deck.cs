/*
 * Builds an ordered 52-card deck, Ace to King in each of four suits, and can reorder it at random.
 * The constructor fills cards suit by suit, so before Shuffle the first card is the ace of spades
 * and the last the king of diamonds. Shuffle replaces the list rather than permuting it in place,
 * so anything holding the old list no longer sees the deck.
 */
using System;
using System.Collections.Generic;

namespace Yukon
{
	public class Deck
	{
		/// <summary>
		/// Index 0 holds the first card added; after Shuffle this field refers to a new list.
		/// </summary>
		public List<Card> cards;
		
		public Deck()
		{
			cards = new List<Card>();
			// Spades
			cards.Add(new Card(Suit.Spades, Rank.Ace));
			cards.Add(new Card(Suit.Spades, Rank.Two));
			cards.Add(new Card(Suit.Spades, Rank.Three));
			cards.Add(new Card(Suit.Spades, Rank.Four));
			cards.Add(new Card(Suit.Spades, Rank.Five));
			cards.Add(new Card(Suit.Spades, Rank.Six));
			cards.Add(new Card(Suit.Spades, Rank.Seven));
			cards.Add(new Card(Suit.Spades, Rank.Eight));
			cards.Add(new Card(Suit.Spades, Rank.Nine));
			cards.Add(new Card(Suit.Spades, Rank.Ten));
			cards.Add(new Card(Suit.Spades, Rank.Jack));
			cards.Add(new Card(Suit.Spades, Rank.Queen));
			cards.Add(new Card(Suit.Spades, Rank.King));
			// Clubs
			cards.Add(new Card(Suit.Clubs, Rank.Ace));
			cards.Add(new Card(Suit.Clubs, Rank.Two));
			cards.Add(new Card(Suit.Clubs, Rank.Three));
			cards.Add(new Card(Suit.Clubs, Rank.Four));
			cards.Add(new Card(Suit.Clubs, Rank.Five));
			cards.Add(new Card(Suit.Clubs, Rank.Six));
			cards.Add(new Card(Suit.Clubs, Rank.Seven));
			cards.Add(new Card(Suit.Clubs, Rank.Eight));
			cards.Add(new Card(Suit.Clubs, Rank.Nine));
			cards.Add(new Card(Suit.Clubs, Rank.Ten));
			cards.Add(new Card(Suit.Clubs, Rank.Jack));
			cards.Add(new Card(Suit.Clubs, Rank.Queen));
			cards.Add(new Card(Suit.Clubs, Rank.King));
			// Hearts
			cards.Add(new Card(Suit.Hearts, Rank.Ace));
			cards.Add(new Card(Suit.Hearts, Rank.Two));
			cards.Add(new Card(Suit.Hearts, Rank.Three));
			cards.Add(new Card(Suit.Hearts, Rank.Four));
			cards.Add(new Card(Suit.Hearts, Rank.Five));
			cards.Add(new Card(Suit.Hearts, Rank.Six));
			cards.Add(new Card(Suit.Hearts, Rank.Seven));
			cards.Add(new Card(Suit.Hearts, Rank.Eight));
			cards.Add(new Card(Suit.Hearts, Rank.Nine));
			cards.Add(new Card(Suit.Hearts, Rank.Ten));
			cards.Add(new Card(Suit.Hearts, Rank.Jack));
			cards.Add(new Card(Suit.Hearts, Rank.Queen));
			cards.Add(new Card(Suit.Hearts, Rank.King));
			// Diamonds
			cards.Add(new Card(Suit.Diamonds, Rank.Ace));
			cards.Add(new Card(Suit.Diamonds, Rank.Two));
			cards.Add(new Card(Suit.Diamonds, Rank.Three));
			cards.Add(new Card(Suit.Diamonds, Rank.Four));
			cards.Add(new Card(Suit.Diamonds, Rank.Five));
			cards.Add(new Card(Suit.Diamonds, Rank.Six));
			cards.Add(new Card(Suit.Diamonds, Rank.Seven));
			cards.Add(new Card(Suit.Diamonds, Rank.Eight));
			cards.Add(new Card(Suit.Diamonds, Rank.Nine));
			cards.Add(new Card(Suit.Diamonds, Rank.Ten));
			cards.Add(new Card(Suit.Diamonds, Rank.Jack));
			cards.Add(new Card(Suit.Diamonds, Rank.Queen));
			cards.Add(new Card(Suit.Diamonds, Rank.King));
		}

		public void Shuffle()
		{
			// Each pass draws a random index among the cards still left and moves that card to the
			// end of newDeck, so every order of the 52 cards can come out.
			List<Card> newDeck = new List<Card>();
			Random rand = new Random();
			while (cards.Count > 0)
			{
				// Next(n) returns 0 to n-1; with 52 cards left the range is 0 to 51, and with one
				// left it is always 0, which ends the loop.
				int i = rand.Next(cards.Count);
				newDeck.Add(cards[i]);
				cards.RemoveAt(i);
			}
			// The emptied old list is dropped and the new one becomes the deck.
			cards = newDeck;
		}
	}
}
