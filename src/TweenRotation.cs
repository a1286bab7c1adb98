/*
 * Tweens local rotation through Euler angles, interpolating the angles directly rather than the
 * rotation.
 */
using UnityEngine;

public class TweenRotation : Tween
{
	protected override Vector3 Current()
	{
		return rt.localRotation.eulerAngles; 
	}
	
	protected override void UpdateMe(Vector3 v)
	{
		rt.localRotation = Quaternion.Euler(v);
	}
	
	protected override void Init(Vector3 v)
	{
		rt.localRotation = Quaternion.Euler(v);
	}
}
