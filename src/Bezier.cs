using UnityEngine;

/// <summary>
/// 贝塞尔曲线: a cubic curve from p0 to p3. p1 and p2 are handles relative to their end points:
/// the control points are p0 + p1 and p3 + p2.
/// </summary>
public class Bezier
{
	private Vector3 _P0;
	private Vector3 _C1;
	private Vector3 _C2;
	private Vector3 _P3;

	public Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		_P0 = p0;
		_C1 = p0 + p1;
		_C2 = p3 + p2;
		_P3 = p3;
	}

	/// <summary>
	/// The point at t, with t clamped to 0..1 (0 = p0, 1 = p3).
	/// </summary>
	public Vector3 GetPointAtTime(float t)
	{
		if (t < 0f)
		{
			t = 0f;
		}
		else if (t > 1f)
		{
			t = 1f;
		}
		float u = 1f - t;
		float a = u * u * u;
		float b = 3f * u * u * t;
		float c = 3f * u * t * t;
		float d = t * t * t;
		return _P0 * a + _C1 * b + _C2 * c + _P3 * d;
	}
}
