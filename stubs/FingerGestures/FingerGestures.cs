// Stand-in for the FingerGestures plug-in (its static finger events); not the real FingerGestures.
// The host's touch input raises the events through the Raise* calls.
using UnityEngine;

public abstract class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection
	{
		Up,
		Down
	}

	public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);

	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);

	public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);

	public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);

	public static event FingerDragBeginEventHandler OnFingerDragBegin;

	public static event FingerDragMoveEventHandler OnFingerDragMove;

	public static event FingerDragEndEventHandler OnFingerDragEnd;

	public static event FingerTapEventHandler OnFingerTap;

	/// <summary>
	/// A drag starts: the finger is at fingerPos, having moved from startPos where it touched down.
	/// </summary>
	public static void RaiseFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		if (OnFingerDragBegin != null)
		{
			OnFingerDragBegin(fingerIndex, fingerPos, startPos);
		}
	}

	/// <summary>
	/// The dragging finger moved by delta (pixels) to fingerPos.
	/// </summary>
	public static void RaiseFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (OnFingerDragMove != null)
		{
			OnFingerDragMove(fingerIndex, fingerPos, delta);
		}
	}

	public static void RaiseFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if (OnFingerDragEnd != null)
		{
			OnFingerDragEnd(fingerIndex, fingerPos);
		}
	}

	public static void RaiseFingerTap(int fingerIndex, Vector2 fingerPos)
	{
		if (OnFingerTap != null)
		{
			OnFingerTap(fingerIndex, fingerPos);
		}
	}
}
