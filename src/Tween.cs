/*
 * Abstract base for tweening one RectTransform vector: subclasses say how to read, first set and
 * update the value, and this class handles timing, delay, the easing curve and loop or ping-pong
 * repeats. Play or PlayReverse sets the endpoints and resets lerp to 0, Update advances it each
 * frame, and OnFinish fires at each end before any repeat.
 */
using UnityEngine;
using System;

[System.Serializable]
abstract public class Tween : MonoBehaviour
{
	public Vector3 from;
	public bool fromCurrent;
	public Vector3 to;
	public bool toCurrent;
	public Action OnFinish = ()=>{};
	public float delay;
	public PlayOnStart playOnStart;
	public Effect effect;
	protected bool mStarted;
	protected Vector3 mfrom;
	protected Vector3 mto;
	protected bool _isForward;
	protected bool _isReverse;
	public bool isPlaying {
		get {
			return _isForward || _isReverse; 
		}
	}
	
	[SerializeField]
	public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
	[SerializeField]
	public enum PlayOnStart
	{
		None,
		Play,
		PlayReverse
	}
	
	[SerializeField]
	public enum Effect
	{
		None,
		Loop,
		Pong
	}
	
	public float time = 1;
	/// <summary>
	/// -1 means not running; Update only advances while lerp is not -1.
	/// </summary>
	protected float lerp = -1;
	protected float startTime;
	
	protected RectTransform rt;
	protected bool init;
	
	
	
	protected abstract void UpdateMe(Vector3 v);
	protected abstract void Init (Vector3 v);
	protected abstract Vector3 Current();
	
	
	
	void Awake()
	{
		InitG();
	}
	
	void InitG()
	{
		if (init) return;
		init = true;
		rt = GetComponent<RectTransform>();
		// Captured only on the first InitG; later Play calls reuse the stored value.
		if (fromCurrent)
		{
			from = Current(); 
		}
		if (toCurrent)
		{
			to = Current(); 
		}
	}
	
	void Start()
	{
		if (playOnStart == PlayOnStart.Play) 
		{
			Play(); 
		}
		else if (playOnStart == PlayOnStart.PlayReverse) 
		{
			PlayReverse(); 
		}
	}
	
	void Update()
	{
		if (isPlaying && lerp != -1)
		{	
			// The delay counts from the first Update after a start, not from the Play call.
			if (!mStarted && lerp == 0)
			{
				mStarted = true;
				startTime = Time.time+delay;
			}
			if (Time.time < startTime) return;
			
			// For time 2, lerp grows by 0.5 per second and the tween ends two seconds after the
			// delay.
			lerp += 1/time * Time.deltaTime;
			lerp = Mathf.Clamp01(lerp);
			UpdateMe(mfrom + (mto - mfrom) * curve.Evaluate(lerp));
			if(lerp >= 1)
			{
				OnFinish();
				lerp = -1;
				mStarted = false;
				if (effect != Effect.None) RestartWithEffect();
				else Stop();
			}

		}
	}
	
	void RestartWithEffect()
	{
		if (effect == Effect.Loop) 
		{
			if (_isReverse) PlayReverse();
			else Play();
		}
		else if (effect == Effect.Pong) 
		{
			// Pong reverses direction each time an end is reached, so it runs forward and back
			// until stopped.
			if (_isForward) 
			{
				_isForward = false;
				PlayReverse();
			}
			else if (_isReverse) 
			{
				_isReverse = false;
				Play();
			}
		}
	}
	
	public void Stop()
	{
		_isForward = false;
		_isReverse = false;
	}
	
	public void Play()
	{
		InitG();
		mfrom = from;
		mto = to;
		Init(mfrom);
		startTime = Time.time;
		lerp = 0;
		mStarted = false;
		_isReverse = false;
		_isForward = true;
	}
	
	public void PlayReverse()
	{
		InitG();
		mfrom = to;
		mto = from;
		Init(mfrom);
		startTime = Time.time;
		lerp = 0;
		mStarted = false;
		_isForward = false;
		_isReverse = true;
	}
}
