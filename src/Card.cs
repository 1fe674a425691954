/*
 * Keeps a fixed 14 by 8 grid of points and also a list of the same points in the order they were
 * added.
 */
using UnityEngine;

public class Card {


	private int xSize = 14;
	private int ySize = 8;

	public CardPoint[,] map;
	public CardPoint[] cardPoints;
	public Card()
	{
		map = new CardPoint[xSize, ySize];
		cardPoints = new CardPoint[0];


	}

	public void AddCardPoint(CardPoint _point)
	{
		// Coordinates are cast to int, which drops any fraction; an x outside 0–13 or a y outside
		// 0–7 throws IndexOutOfRangeException before the list grows.
		map[(int)_point.coordinate.x, (int)_point.coordinate.y] = _point;


		CardPoint[] newArray = new CardPoint[cardPoints.Length +1];
		for(int i  =0 ; i < cardPoints.Length ; i++)
		{
			newArray [i] = cardPoints [i];

		 }
		newArray [cardPoints.Length] = _point;
		cardPoints = newArray;
	}

}
