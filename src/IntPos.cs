/*
 * Integer grid coordinate built from ints or a rounded Vector3.
 */
using UnityEngine;

public struct IntPos {
	public int x;
	public int y;
	public int z;

	public IntPos(int _x, int _y, int _z) {
		this.x = _x;
		this.y = _y;
		this.z = _z;
	}

	public IntPos(Vector3 _pos) {
		// RoundToInt sends halves to the even neighbour, e.g. 2.5 gives 2.
		x = Mathf.RoundToInt(_pos.x);
		y = Mathf.RoundToInt(_pos.y);
		z = Mathf.RoundToInt(_pos.z);
	}
}
