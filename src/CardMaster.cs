/*
 * On start, takes the card at cardIndex from a new CardHolder and spawns one level node per point
 * at its x and y, numbering the levels upward from levelId.
 */
using UnityEngine;

public class CardMaster : MonoBehaviour {


	public LevelSelectNode cardDots;

	private int cardIndex;
	private int levelId;
	private void Start()
	{
		CardHolder holder = new CardHolder ();
		Card card = holder.cards [cardIndex];
		InitCard (card);

	}


	void InitCard(Card _card)
	{
		// With levelId 5 and three points, the nodes load levels 5, 6 and 7, in the order the
		// points were added.
		int counter = levelId;
		for (int i = 0; i < _card.cardPoints.Length; i++) {

			Vector3 coord = new Vector3(_card.cardPoints [i].coordinate.x, _card.cardPoints [i].coordinate.y, 0);


			LevelSelectNode newDot = Instantiate (cardDots, coord, Quaternion.identity);
			newDot.SetLevelToLoad (counter);
			counter++;
		}
	}

}
