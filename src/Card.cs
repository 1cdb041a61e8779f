/*
 * Represents one playing card, its placement rules and its drawing. The first Card built loads
 * three sprite sheets from YukonForm.resDll into static fields that every card shares, so resDll
 * and YukonForm.workspaceWidth must be set before any card exists. Draw paints either a face cell
 * chosen by Settings.cardType or a back cell chosen by Settings.cardBackImageIndex, then a gray
 * outline.
 */
using System;
using System.Drawing;
using System.IO;

namespace Yukon
{
	/// <summary>
	/// The declared order is the face sheet's row index, so reordering these would draw faces from
	/// the wrong row.
	/// </summary>
	public enum Suit
	{
		Spades,
		Clubs,
		Hearts,
		Diamonds
	}

	/// <summary>
	/// Ace is 0 and King 12. This value is the sheet column, and the move rules add or subtract one
	/// from it, so the order must stay ascending.
	/// </summary>
	public enum Rank
	{
		Ace,
		Two,
		Three,
		Four,
		Five,
		Six,
		Seven,
		Eight,
		Nine,
		Ten,
		Jack,
		Queen,
		King
	}

    public class Card
	{
        public static Bitmap cardBackImages = null;
        public static Bitmap cardFaceImages = null;
        public static Bitmap cardFaceSimpleImages = null;
        /// <summary>
        /// Width of one back, taken as 0.757 of the back strip's height: a strip 100 px high gives
        /// Math.Round(75.7) = 76.
        /// </summary>
        public static int cardBackWidth;

        public Suit suit;
        public Rank rank;
        public bool faceUp;
        public Rectangle rect = new Rectangle();
        private static Pen grayPen = new Pen(Color.FromArgb(160, 160, 160));

        public float fallingOfs;
        public float fallingAngle;
        public Point fallingOrigin;

		public Card(Suit suit, Rank rank)
		{
			Init(suit, rank, true);
		}

		public Card(Suit suit, Rank rank, bool faceUp)
		{
			Init(suit, rank, faceUp);
		}

		private void Init(Suit suit, Rank rank, bool faceUp)
		{
            // Each sheet is loaded once and kept. A missing resource leaves its field null, so the
            // next constructor tries again.
            if (cardBackImages == null)
            {
                Stream imagesStream = YukonForm.resDll.GetManifestResourceStream("Res.Resources.card_back_images.png");
                if (imagesStream != null)
                {
                    cardBackImages = new Bitmap(imagesStream);
                    cardBackWidth = (int)Math.Round(cardBackImages.Height * 0.757);
                }
            }
            if (cardFaceImages == null)
            {
                Stream imagesStream = YukonForm.resDll.GetManifestResourceStream("Res.Resources.card_face_images.png");
                if (imagesStream != null)
                {
                    cardFaceImages = new Bitmap(imagesStream);
                }
            }
            if (cardFaceSimpleImages == null)
            {
                Stream imagesStream = YukonForm.resDll.GetManifestResourceStream("Res.Resources.card_face_simple_images.png");
                if (imagesStream != null)
                {
                    cardFaceSimpleImages = new Bitmap(imagesStream);
                }
            }

            this.suit = suit;
			this.rank = rank;
            this.faceUp = faceUp;

            SetLocationAndSize();
		}

        public void SetLocationAndSize()
        {
            rect.X = 0;
            rect.Y = 0;
            // The workspace is split into seven columns with 5 px left between cards. A 240 px
            // workspace gives cards 29 wide and 38 high.
            rect.Width = YukonForm.workspaceWidth / 7 - 5;
            rect.Height = (int)(rect.Width * 1.3333);
        }

        public bool CanMoveTo(Card toCard)
		{
            if (rank == Rank.King && toCard == null && faceUp)
                return true;

            if (toCard != null && faceUp && toCard.faceUp)
            {
                // Both cards must be face up and of opposite colours, with this card one rank
                // lower: a red Nine (8) goes on a black Ten (9) because 8 == 9 - 1.
                if (((suit == Suit.Spades || suit == Suit.Clubs) && (toCard.suit == Suit.Hearts || toCard.suit == Suit.Diamonds)) ||
                     ((suit == Suit.Hearts || suit == Suit.Diamonds) && (toCard.suit == Suit.Spades || toCard.suit == Suit.Clubs)))
                    return (rank == (toCard.rank - 1));
            }

            return false;
		}

        public bool CanMoveToFoundation(Card toCard)
		{
            // An Ace opens an empty foundation. Any other card needs a face-up top card of the
            // same suit one rank below, so the Three of Hearts goes on the Two of Hearts.
            return (rank == Rank.Ace && toCard == null && faceUp) || 
                   (toCard != null && faceUp && toCard.faceUp && suit == toCard.suit && rank == (toCard.rank + 1));
        }

        public void Draw(Graphics g, int x, int y, bool topMost)
        {
			rect.X = x; rect.Y = y;
			if (faceUp)
				DrawCardFace(g, x, y, Settings.cardType == CardType.Simple);
			else
				DrawCardBack(g, x, y);

            g.DrawRectangle(grayPen, rect.X, YukonForm.yOfs + rect.Y, rect.Width, rect.Height);
        }

        private void DrawCardFace(Graphics g, int x, int y, bool simple)
        {
            Bitmap images;

            if (simple)
                images = cardFaceSimpleImages;
            else
                images = cardFaceImages;

            // The sheet is 13 columns by 4 rows: in a 1300 by 400 sheet the Queen of Hearts starts
            // at x = 11 * 100 = 1100, y = 2 * 100 = 200. The one-pixel inset keeps the gray border
            // drawn afterwards visible.
            g.DrawImage(images,
                        new Rectangle(x+1, YukonForm.yOfs + y+1, rect.Width-1, rect.Height-1),
                        new Rectangle((int)rank * (images.Width / 13), (int)suit * (images.Height / 4), images.Width / 13, images.Height / 4),
                        GraphicsUnit.Pixel
                       );
        }
		
		private void DrawCardBack(Graphics g, int x, int y)
		{
            // Backs sit side by side in one row, so index 2 with 76 px cells reads from x = 152
            // over the strip's full height.
            g.DrawImage(cardBackImages, 
                        new Rectangle(x + 1, YukonForm.yOfs + y + 1, rect.Width - 1, rect.Height - 1), 
                        new Rectangle(Settings.cardBackImageIndex * cardBackWidth, 0, cardBackWidth, cardBackImages.Height), 
                        GraphicsUnit.Pixel
                       );
		}
	}
}
