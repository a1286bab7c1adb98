/*
 * Tweens a RectTransform's anchoredPosition; the z of the Vector3 is dropped when assigned.
 */
using UnityEngine;

public class TweenPosition : Tween
{
	protected override Vector3 Current()
	{
		return rt.anchoredPosition;
	}
	protected override void UpdateMe(Vector3 v)
	{
		rt.anchoredPosition = v;
	}
	
	protected override void Init(Vector3 v)
	{
		rt.anchoredPosition = v;
	}
}
