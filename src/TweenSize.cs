/*
 * Tweens a RectTransform's sizeDelta; the z of the tweened vector is ignored.
 */
using UnityEngine;

public class TweenSize : Tween
{
	protected override Vector3 Current()
	{
		return rt.sizeDelta; 
	}
	protected override void UpdateMe(Vector3 v)
	{
		rt.sizeDelta = v;
	}
	
	protected override void Init(Vector3 v)
	{
		rt.sizeDelta = v;
	}
}
