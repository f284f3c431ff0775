/*
 * Holds a chain of cubic Bezier curves in one flat control-point array, where neighbouring curves
 * share an anchor, and keeps two caches and one constraint current as points change. Each anchor
 * has a mode, and EnforceMode uses it to bend the handle on the far side of the anchor to match
 * the one just edited. Recount measures every curve and stores each curve's arc length and its
 * share of the whole. GetPoint and GetVelocity use those shares to map one t from 0 to 1 over the
 * whole spline onto a single curve. SetControlPoint, SetControlPointMode and AddCurve rerun these
 * steps. When looping is on, the last anchor is kept equal to the first.
 */
using System;
using UnityEngine;

public class BezierSpline : MonoBehaviour
{
	/// <summary>
	/// Anchors sit at indices 0, 3, 6 and so on, with two handles between each pair of anchors, so
	/// a spline of n curves has 3n + 1 points. Points 0 to 3 form curve 0 and points 3 to 6 form
	/// curve 1.
	/// </summary>
	[SerializeField]
	private Vector3[] points;

	/// <summary>
	/// Each curve's fraction of the total arc length, one entry per curve, written by Recount;
	/// together they add up to 1 and drive the t lookup.
	/// </summary>
	[SerializeField]
	private float[] distances;

	/// <summary>
	/// Arc length of each curve, one entry per curve, written by Recount.
	/// </summary>
	[SerializeField]
	private float[] lengths;

	/// <summary>
	/// One mode per anchor, so there are CurveCount + 1 entries; a point at index i uses modes[(i +
	/// 1) / 3].
	/// </summary>
	[SerializeField]
	private BezierControlPointMode[] modes;

	[SerializeField]
	private bool loop;

	/// <summary>
	/// Recount writes each curve's length into this field in turn, so after it runs the field holds
	/// the length of the final curve.
	/// </summary>
	[SerializeField]
	private float length;

	public bool Loop
	{
		get
		{
			return loop;
		}
		set
		{
			// When looping is turned on, the first anchor's mode is copied to the last. Point 0 is
			// then set to itself: the delta is zero, so no handle moves, but with loop now set,
			// SetControlPoint copies point 0 over the last point so the two ends meet.
			loop = value;
			if (value)
			{
				modes[modes.Length - 1] = modes[0];
				SetControlPoint(0, points[0]);
			}
		}
	}

	public int ControlPointCount
	{
		get
		{
			return points.Length;
		}
	}

	public float Length
	{
		get
		{
			return length;
		}
		set
		{
			length = value;
		}
	}

	public Vector3 GetControlPoint(int index)
	{
		return points[index];
	}

	public void SetControlPoint(int index, Vector3 point)
	{
		// Only anchors drag their handles. A handle is stored as given and then constrained by
		// EnforceMode.
		if (index % 3 == 0)
		{
			Vector3 delta = point - points[index];
			if (loop)
			{
				// In a loop, anchor 0 and the last anchor are the same point. Moving either one
				// also moves handle 1 and the handle just before the end, and copies the position
				// to the other end.
				if (index == 0)
				{
					points[1] += delta;
					points[points.Length - 2] += delta;
					points[points.Length - 1] = point;
				}
				else if (index == points.Length - 1)
				{
					points[0] = point;
					points[1] += delta;
					points[index - 1] += delta;
				}
				else
				{
					points[index - 1] += delta;
					points[index + 1] += delta;
				}
			}
			else
			{
				// The end anchors of an open spline have only one handle each, so these bounds
				// checks skip the missing neighbour.
				if (index > 0)
				{
					points[index - 1] += delta;
				}
				if (index + 1 < points.Length)
				{
					points[index + 1] += delta;
				}
			}
		}
		// Recount runs after the new point is stored, so the cached lengths reflect the new
		// position; EnforceMode runs Recount again when it moves a handle.
		points[index] = point;
		Recount();
		EnforceMode(index);
	}

	public BezierControlPointMode GetControlPointMode(int index)
	{
		// For example, indices 2, 3 and 4 all give (i + 1) / 3 = 1, so an anchor and the handles
		// on both sides of it share one mode.
		return modes[(index + 1) / 3];
	}

	public void SetControlPointMode(int index, BezierControlPointMode mode)
	{
		int modeIndex = (index + 1) / 3;
		modes[modeIndex] = mode;
		// In a loop, the first and last modes describe the same anchor, so changing either one
		// sets both.
		if (loop)
		{
			if (modeIndex == 0)
			{
				modes[modes.Length - 1] = mode;
			}
			else if (modeIndex == modes.Length - 1)
			{
				modes[0] = mode;
			}
		}
		EnforceMode(index);
	}

	/// <summary>
	/// Moves the handle opposite the one given, across their shared anchor. Aligned keeps that
	/// handle's own distance from the anchor but gives it the reflected direction. Any other mode
	/// except Free sets it to the exact reflection of the fixed handle.
	/// </summary>
	private void EnforceMode(int index)
	{
		int modeIndex = (index + 1) / 3;
		BezierControlPointMode mode = modes[modeIndex];
		// Free anchors are left unchanged. So are the two end anchors of an open spline, which
		// have only one handle.
		if (mode == BezierControlPointMode.Free || (!loop && (modeIndex == 0 || modeIndex == modes.Length - 1)))
		{
			return;
		}
		int middleIndex = modeIndex * 3;
		int fixedIndex;
		int enforcedIndex;
		// Editing the anchor or the handle before it keeps that handle and moves the handle after
		// it; editing the handle after the anchor swaps these roles. The wraps to Length - 2 and
		// to 1 can only happen in a loop, where the handle across the shared end anchor lies at
		// the other end of the array.
		if (index <= middleIndex)
		{
			fixedIndex = middleIndex - 1;
			if (fixedIndex < 0)
			{
				fixedIndex = points.Length - 2;
			}
			enforcedIndex = middleIndex + 1;
			if (enforcedIndex >= points.Length)
			{
				enforcedIndex = 1;
			}
		}
		else
		{
			fixedIndex = middleIndex + 1;
			if (fixedIndex >= points.Length)
			{
				fixedIndex = 1;
			}
			enforcedIndex = middleIndex - 1;
			if (enforcedIndex < 0)
			{
				enforcedIndex = points.Length - 2;
			}
		}
		Vector3 middle = points[middleIndex];
		// Example: anchor (0,0,0), fixed handle (-1,0,0), enforced handle (0,2,0). The tangent is
		// (1,0,0), so Mirrored puts the enforced handle at (1,0,0), while Aligned scales the
		// tangent to length 2 and puts it at (2,0,0).
		Vector3 enforcedTangent = middle - points[fixedIndex];
		if (mode == BezierControlPointMode.Aligned)
		{
			enforcedTangent = enforcedTangent.normalized * Vector3.Distance(middle, points[enforcedIndex]);
		}
		points[enforcedIndex] = middle + enforcedTangent;
		// Moving a handle changes the curve's arc length, so the cached lengths and shares are
		// rebuilt.
		Recount();
	}

	public int CurveCount
	{
		get
		{
			// For example, 4 points give 1 curve and 7 points give 2.
			return (points.Length - 1) / 3;
		}
	}

	/// <summary>
	/// t is a fraction of the total length; the leftover t is divided by the curve's share, so it
	/// is local to that curve.
	/// </summary>
	public Vector3 GetPoint(float t)
	{
		// A t of 1 or more goes straight to the end of the last curve, with local t = 1.
		int firstPointIndex;
		if (t >= 1f)
		{
			t = 1f;
			firstPointIndex = points.Length - 4;
		}
		else
		{
			int curveIndex = 0;
			float curveShare = distances[curveIndex];
			// Subtracts each curve's share until the remainder fits, then divides by that share to
			// get a local t. Example: shares [0.25, 0.75] and t = 0.5 leave 0.25 in curve 1,
			// giving local t = 0.25 / 0.75 ≈ 0.333 on points 3 to 6.
			while (t - curveShare > 0f)
			{
				t -= curveShare;
				curveIndex++;
				if (curveIndex >= distances.Length)
				{
					break;
				}
				curveShare = distances[curveIndex];
			}
			firstPointIndex = curveIndex * 3;
			t /= curveShare;
		}
		// The Bezier point is computed in the spline's local space, and TransformPoint converts it
		// to world space.
		return base.transform.TransformPoint(Bezier.GetPoint(points[firstPointIndex], points[firstPointIndex + 1], points[firstPointIndex + 2], points[firstPointIndex + 3], t));
	}

	/// <summary>
	/// Does the same lookup and evaluation as GetPoint.
	/// </summary>
	public Vector3 GetPointRuntime(float t)
	{
		int firstPointIndex;
		if (t >= 1f)
		{
			t = 1f;
			firstPointIndex = points.Length - 4;
		}
		else
		{
			int curveIndex = 0;
			float curveShare = distances[curveIndex];
			while (t - curveShare > 0f)
			{
				t -= curveShare;
				curveIndex++;
				if (curveIndex >= distances.Length)
				{
					break;
				}
				curveShare = distances[curveIndex];
			}
			firstPointIndex = curveIndex * 3;
			t /= curveShare;
		}
		return base.transform.TransformPoint(Bezier.GetPoint(points[firstPointIndex], points[firstPointIndex + 1], points[firstPointIndex + 2], points[firstPointIndex + 3], t));
	}

	public Vector3 GetVelocity(float t)
	{
		int firstPointIndex;
		if (t >= 1f)
		{
			t = 1f;
			firstPointIndex = points.Length - 4;
		}
		else
		{
			int curveIndex = 0;
			float curveShare = distances[curveIndex];
			while (t - curveShare > 0f)
			{
				t -= curveShare;
				curveIndex++;
				if (curveIndex >= distances.Length)
				{
					break;
				}
				curveShare = distances[curveIndex];
			}
			firstPointIndex = curveIndex * 3;
			t /= curveShare;
		}
		// Subtracting transform.position from the transformed derivative cancels the translation
		// and keeps only rotation and scale, which turns a local direction into a world direction.
		return base.transform.TransformPoint(Bezier.GetFirstDerivative(points[firstPointIndex], points[firstPointIndex + 1], points[firstPointIndex + 2], points[firstPointIndex + 3], t)) - base.transform.position;
	}

	public Vector3 GetDirection(float t)
	{
		// Unity's normalized returns a zero vector for a near-zero velocity.
		return GetVelocity(t).normalized;
	}

	public void AddCurve()
	{
		// The new curve starts as a straight line: three points spaced one unit apart along x from
		// the old end anchor, giving it length 3. The new anchor copies the previous end anchor's
		// mode.
		Vector3 point = points[points.Length - 1];
		Array.Resize(ref points, points.Length + 3);
		point.x += 1f;
		points[points.Length - 3] = point;
		point.x += 1f;
		points[points.Length - 2] = point;
		point.x += 1f;
		points[points.Length - 1] = point;
		Array.Resize(ref distances, distances.Length + 1);
		// A temporary share for the new curve; the Recount call below replaces every share.
		distances[distances.Length - 1] = 3f / (length + 3f);
		Array.Resize(ref lengths, lengths.Length + 1);
		lengths[lengths.Length - 1] = 3f;
		Array.Resize(ref modes, modes.Length + 1);
		modes[modes.Length - 1] = modes[modes.Length - 2];
		// Index Length - 4 is now the old end anchor. Enforcing there keeps the handle before that
		// anchor fixed and moves the new first handle to match the anchor's mode.
		EnforceMode(points.Length - 4);
		Recount();
		// In a loop, the new end anchor is snapped onto point 0 and takes its mode. EnforceMode(0)
		// then resets handle 1 against the handle just before the end.
		if (loop)
		{
			points[points.Length - 1] = points[0];
			modes[modes.Length - 1] = modes[0];
			EnforceMode(0);
		}
	}

	public void Recount()
	{
		// Makes two passes over the curves, each measured by Utilss.bezLength3 from its four
		// points. The first pass only adds up the total. The second stores each curve's length and
		// its length divided by the total. Before the second pass, the cache arrays are resized to
		// CurveCount.
		Vector3 point = points[0];
		float totalLength = 0f;
		for (int i = 1; i < points.Length; i += 3)
		{
			Vector3 handle1 = points[i];
			Vector3 handle2 = points[i + 1];
			Vector3 endPoint = points[i + 2];
			length = Utilss.bezLength3(new Vector3[]
			{
				point,
				handle1,
				handle2,
				endPoint
			});
			totalLength += length;
			point = endPoint;
		}
		if (distances.Length != CurveCount)
		{
			Array.Resize(ref distances, CurveCount);
		}
		if (lengths.Length != CurveCount)
		{
			Array.Resize(ref lengths, CurveCount);
		}
		int curveIndex = 0;
		point = points[0];
		for (int j = 1; j < points.Length; j += 3)
		{
			Vector3 handle1 = points[j];
			Vector3 handle2 = points[j + 1];
			Vector3 endPoint = points[j + 2];
			length = Utilss.bezLength3(new Vector3[]
			{
				point,
				handle1,
				handle2,
				endPoint
			});
			lengths[curveIndex] = length;
			distances[curveIndex] = length / totalLength;
			curveIndex++;
			point = endPoint;
		}
	}

	public void RemoveCurve()
	{
		// Drops the last three control points, which removes the final curve.
		Array.Resize(ref points, points.Length - 3);
	}

	public void Reset()
	{
		// Unity calls Reset when the component is added or reset in the editor. This builds one
		// straight curve from x = 1 to x = 4, with share 1 and length 3. Both modes take the
		// enum's default value.
		points = new Vector3[]
		{
			new Vector3(1f, 0f, 0f),
			new Vector3(2f, 0f, 0f),
			new Vector3(3f, 0f, 0f),
			new Vector3(4f, 0f, 0f)
		};
		distances = new float[]
		{
			1f
		};
		lengths = new float[]
		{
			3f
		};
		modes = new BezierControlPointMode[2];
	}
}
