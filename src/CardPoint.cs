/*
 * Holds a point's grid coordinate; the constructor stores only the coordinate, so neighbours stays
 * null and the state is Locked.
 */
using UnityEngine;

public class CardPoint {

	private enum state {Locked,Unlocked, Solved};
	public Vector2 coordinate;
	public Vector2[] neighbours;
	private state pointState;
	private string LevelToLoad;
	private int id;

	public CardPoint(Vector2 _coord, Vector2[] _neighbours)
	{
		coordinate = _coord;


	}



}
