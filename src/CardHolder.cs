/*
 * Creates five card slots and fills only the first with three points at (1,1), (2,3) and (3,5);
 * the other four slots stay null.
 */
using UnityEngine;

class CardHolder {


	public Card[] cards;
	public CardHolder()
	{
		cards = new Card[5];

		cards [0] = new Card();
		CardPoint point01 = new CardPoint (new Vector2 (1, 1), new Vector2[1]{new Vector2(2,3)});
		CardPoint point02 = new CardPoint (new Vector2 (2, 3), new Vector2[1]{new Vector2(3,5)});
		CardPoint point03 = new CardPoint (new Vector2 (3, 5), new Vector2[1]{new Vector2(5,4)});

		cards [0].AddCardPoint (point01);
		cards [0].AddCardPoint (point02);
		cards [0].AddCardPoint (point03);
	}





}
