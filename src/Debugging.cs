/*
 * Static debugging helpers. The Assert overloads pass the condition to
 * System.Diagnostics.Debug.Assert and also log a Unity error when it is false, Log joins its
 * arguments into one console line, and the Draw methods build shapes from Debug.DrawLine and
 * DrawRay. Most shapes are sampled from a parametric curve through the DrawGraph chain, whose
 * overloads fill in defaults of 20 steps, zero duration and solid lines.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public static class Debugging
{
	static void TriggerAssert(string message)
	{
		TriggerAssert(message, null);
	}

	static void TriggerAssert(string message, GameObject gameObject)
	{
		UnityEngine.Debug.LogError(message, gameObject);
	}
	#region Asserts

	public static void Assert(UnityEngine.Object o)
	{
		// ReferenceEquals catches a true null, and Equals(null) also catches a destroyed Unity
		// object, which Unity's equality treats as null.
		if (ReferenceEquals(o, null) ||
			o.Equals(null)) {
			TriggerAssert("Unity object is null");
		}
	}

	public static void Assert(bool condition)
	{
		Assert(condition, "Assertion failed");
	}

	public static void Assert(bool condition, string message)
	{
		// Debug.Assert only runs in builds with DEBUG defined, so the Unity error below reports
		// the failure in every build.
		System.Diagnostics.Debug.Assert(condition, message);
		if (condition == false) {
			TriggerAssert(message);
		}
	}

	public static void Assert(bool condition, string message, GameObject go)
	{
		System.Diagnostics.Debug.Assert(condition, message);
		if (condition == false) {
			TriggerAssert(message, go);
		}
	}

	#endregion

	#region Log
	public static void Log(params object[] param)
	{
		string log = "";
		foreach (var item in param) {
			// Each item is followed by a space, so Log(1, "a") gives "1 a ", and a null item shows as null.
			log += (item ?? "null") + " ";
		}
		UnityEngine.Debug.Log(log);
	}
	#endregion

	#region Draw

	public static Vector3 ScreenCenter()
	{
		// Integer division picks the middle pixel, e.g. width 1920 gives 960; z is reset so the
		// point lies on the z 0 plane.
		Vector3 center = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2));
		center.z = 0;
		return center;
	}

	public static void DrawX(Vector3 pos, float size, Color color)
	{
		DrawX(pos, size, color, 0);
	}
	public static void DrawX(Vector3 pos, float size, Color color, float time)
	{
		Vector3 a = new Vector3(size, size, 0);
		Vector3 b = new Vector3(size, -size, 0);
		// Each diagonal runs from pos plus a to pos minus a, so the cross spans twice size per
		// side; depth testing is off.
		UnityEngine.Debug.DrawLine(pos + a, pos - a, color, time, false);
		UnityEngine.Debug.DrawLine(pos + b, pos - b, color, time, false);
	}

	#region Graph

	// ==========
	//  DRAWS
	// ==========
	public static void DrawGraph(Func<float, Vector4> graph, Matrix4x4 m, Color color)
	{
		// The matrix result is cut to x, y and z, dropping w.
		DrawGraph((float t) => (Vector3)(m * graph(t)), color);
	}
	public static void DrawGraph(Func<float, Vector4> graph, Matrix4x4 m, Color color, int steps)
	{
		DrawGraph((float t) => (Vector3)(m * graph(t)), color, steps);
	}

	public static void DrawGraph(Func<float, Vector3> graph, Color color)
	{
		DrawGraph(graph, color, 20);
	}
	public static void DrawGraph(Func<float, Vector3> graph, Color color, int steps)
	{
		DrawGraph(graph, color, steps, 0);
	}
	public static void DrawGraph(Func<float, Vector3> graph, Color color, int steps, float time)
	{
		DrawGraph(graph, color, steps, time, false);
	}
	public static void DrawGraph(Func<float, Vector3> graph, Color color, int steps, float time, bool dashed)
	{
		// Example with steps 4: the loop draws 0 to 0.25, 0.25 to 0.5 and 0.5 to 0.75, and the
		// last call closes 0.75 to 1.
		float stepSize = 1.0f / steps;
		float t = stepSize;
		Vector3 lastPos = graph(0);
		for (int i = 1; i < steps; i++) {
			Vector3 nextPos = graph(t);
			// Dashed mode draws only odd-numbered segments; the closing segment below is always
			// drawn.
			if (dashed == false || i % 2 == 1) {
				UnityEngine.Debug.DrawLine(lastPos, nextPos, color, time, false);
			}

			lastPos = nextPos;
			t += stepSize;
		}
		// Ends exactly on graph(1) rather than on the accumulated t, which float rounding can move
		// away from 1.
		UnityEngine.Debug.DrawLine(lastPos, graph(1), color, time, false);
	}
	#endregion

	public static void DrawCircle(Color c, Vector3 pos, float rad)
	{
		// Starts at +x and runs counter-clockwise in the XY plane with 40 segments.
		DrawGraph((float t) => pos + rad * new Vector3(Mathf.Cos(2 * Mathf.PI * t), Mathf.Sin(2 * Mathf.PI * t)), c, 40);
	}

	public static void DrawCircle(Color c, Vector3 pos, float rad, float from, float to)
	{
		DrawGraph((float t) => {
			// from and to are in turns; with sin for x and cos for y the arc starts at +y and runs
			// clockwise, so 0 to 0.25 draws top to right, and samples outside the range collapse
			// onto the endpoints.
			t = Mathf.Clamp(t, from, to);
			return pos + rad * new Vector3(Mathf.Sin(2 * Mathf.PI * t), Mathf.Cos(2 * Mathf.PI * t));
		}, c, 40);
	}

	public static void DrawRectangle(Color color, Vector2 center, float width, float height)
	{
		DrawRectangle(color, center, width, height, 0);
	}

	public static void DrawRectangle(Color color, Vector2 center, float width, float height, float time)
	{
		float hWidth = width / 2;
		float hHeight = height / 2;
		// Corners a to d go top-right, top-left, bottom-left, bottom-right and are drawn at z 0
		// with Unity's default depth test.
		Vector2 a = center + new Vector2(hWidth, hHeight);
		Vector2 b = center + new Vector2(-hWidth, hHeight);
		Vector2 c = center + new Vector2(-hWidth, -hHeight);
		Vector2 d = center + new Vector2(hWidth, -hHeight);

		UnityEngine.Debug.DrawLine(a, b, color, time);
		UnityEngine.Debug.DrawLine(b, c, color, time);
		UnityEngine.Debug.DrawLine(c, d, color, time);
		UnityEngine.Debug.DrawLine(d, a, color, time);
	}

	public static void DrawHeart(Vector3 p, float size)
	{
		DrawHeart(p, size, Color.red);
	}
	public static void DrawHeart(Vector3 p, float size, Color color)
	{
		DrawGraph((float i) => {
			float a = 2 * Mathf.PI * i;
			float sin = Mathf.Sin(a);
			// Before scaling, x spans -16 to 16, so size 0.1 gives a heart about 3.2 units wide.
			float x = 16 * sin * sin * sin;
			float y = 13 * Mathf.Cos(a) - 5 * Mathf.Cos(2 * a) - 2 * Mathf.Cos(3 * a) - Mathf.Cos(4 * a);
			Vector3 vec = new Vector3(x, y);
			return p + size * vec;
		}, color, 30);
	}

	public static void DrawArrow(Vector3 position, Vector3 dir, float length, Color color)
	{
		DrawArrow(position, dir, length, color, 0);
	}
	public static void DrawArrow(Vector3 position, Vector3 dir, float length, Color color, float duration)
	{
		// The head length of about 5.2 and half-width of 4 are fixed world units and do not scale
		// with length.
		float headLength = 3 * Mathf.Sqrt(3);

		float ArrowWidth = 4;
		Vector3 tip = position + dir * length;
		// Normalized shaft direction; across is its perpendicular in the XY plane, used to spread
		// the two head lines.
		Vector3 along = (tip - position) / (tip - position).magnitude;
		Vector3 across = new Vector3(-along.y, along.x);
		Vector3 headLeft = tip - headLength * along + ArrowWidth * across;
		Vector3 headRight = tip - headLength * along - ArrowWidth * across;

		UnityEngine.Debug.DrawRay(position, dir * length, color, duration, false);
		UnityEngine.Debug.DrawLine(tip, headLeft, color, duration, false);
		UnityEngine.Debug.DrawLine(tip, headRight, color, duration, false);
	}
	#endregion

}
