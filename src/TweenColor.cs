/*
 * Tweens the color of this object's Graphic, and optionally of every Graphic below it and of
 * Shadow effects, with the same timing, delay, curve, loop and ping-pong rules as Tween. In
 * alphaOnly mode only alpha changes: the own graphic takes the from color's RGB, children keep
 * their own RGB, and shadows keep their own color. Play or PlayReverse sets the endpoints and
 * snaps the own graphic to the start color; Update then advances the blend, and OnFinish fires at
 * every end.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[System.Serializable]
public class TweenColor : MonoBehaviour
{
    public Action OnFinish = () => { };
    public Color from = Color.white;
    public Color to = Color.white;
    public bool fromCurrent;
    public bool toCurrent;
    public float delay;
    public PlayOnStart playOnStart;
    public Effect effect;
    public bool applyOnChildren;
    public bool alphaOnly;
    protected bool mStarted;
    protected Color mfrom;
    protected Color mto;
    protected bool _isForward;
    protected bool _isReverse;
    public bool isPlaying
    {
        get
        {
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
    protected float lerp = -1;
    protected float startTime;

    protected RectTransform rt;
    protected bool init;
    protected Graphic graphic;
    protected Graphic[] childrenGraphics;

    protected Shadow[] shadowsEffects;

    void Awake()
    {
        InitG();
    }

    void InitG()
    {
        if (init) return;
        init = true;
        rt = GetComponent<RectTransform>();
        graphic = GetComponent<Graphic>();
        // Shadow lists are built once; with applyOnChildren they hold this object's shadows
        // followed by those from GetComponentsInChildren, which also returns components on this
        // object itself.
        shadowsEffects = GetComponents<Shadow>();
        if (applyOnChildren)
        {
            childrenGraphics = GetComponentsInChildren<Graphic>();

            var shadowsBelow = GetComponentsInChildren<Shadow>();
            Shadow[] ownShadows = shadowsEffects;
            shadowsEffects = new Shadow[shadowsEffects.Length + shadowsBelow.Length];
            for (int i = 0; i < ownShadows.Length; i++)
                shadowsEffects[i] = ownShadows[i];
            for (int i = 0; i < shadowsBelow.Length; i++)
                shadowsEffects[i+ownShadows.Length] = shadowsBelow[i];
        }
        // fromCurrent and toCurrent read the graphic's color, so they need a Graphic on this
        // object.
        if (fromCurrent)
        {
            from = graphic.color;
        }
        if (toCurrent)
        {
            to = graphic.color;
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
            // The delay is measured from the first Update after a start.
            if (!mStarted && lerp == 0)
            {
                mStarted = true;
                startTime = Time.time + delay;
            }
            if (Time.time < startTime) return;

            // Colors blend per channel: with a linear curve, time 0.5 and alpha going from 1 to 0,
            // alpha is 0.5 after 0.25 seconds.
            lerp += 1 / time * Time.deltaTime;
            lerp = Mathf.Clamp01(lerp);
            if (alphaOnly)
            {
                var evalColor = mfrom + (mto - mfrom) * curve.Evaluate(lerp);
                // Keeps mfrom's RGB so only transparency changes on the own graphic.
                if (graphic != null) graphic.color = new Color(mfrom.r, mfrom.g, mfrom.b, evalColor.a);
                foreach (var s in shadowsEffects)
                {
                    s.effectColor = new Color(s.effectColor.r, s.effectColor.g, s.effectColor.b, evalColor.a);
                }
            }
            else if (graphic != null)
                graphic.color = mfrom + (mto - mfrom) * curve.Evaluate(lerp);
            // Children are set on every frame, but unlike the own graphic they are not snapped to
            // the start color in Play.
            if (applyOnChildren)
            {
                
                foreach (var g in childrenGraphics)
                {
                    if (alphaOnly)
                    {
                        var evalColor = mfrom + (mto - mfrom) * curve.Evaluate(lerp);
                        g.color = new Color(g.color.r, g.color.g, g.color.b, evalColor.a);
                        // Shadow alpha is written again for every child, with the same value each
                        // time.
                        foreach (var s in shadowsEffects)
                        {
                            s.effectColor = new Color(s.effectColor.r, s.effectColor.g, s.effectColor.b, evalColor.a);
                        }
                    }
                    else
                        g.color = mfrom + (mto - mfrom) * curve.Evaluate(lerp);
                }
            }
            if (lerp >= 1)
            {
                OnFinish();
                lerp = -1;
                mStarted = false;
                // Loop repeats in the same direction; Pong flips direction at each end.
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
        // Snaps to the start color at once, even while a delay is still pending.
        if (graphic != null) graphic.color = mfrom;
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
        if (graphic != null) graphic.color = mfrom;
        startTime = Time.time;
        lerp = 0;
        mStarted = false;
        _isForward = false;
        _isReverse = true;
    }
}
