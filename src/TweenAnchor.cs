/*
 * Moves a RectTransform's anchors between two stored min/max pairs over duration seconds, forward
 * with Play and back with PlayReverse.
 */
using UnityEngine;

public class TweenAnchor : MonoBehaviour {

    public Vector2 from_AnchorMin;
    public Vector2 from_AnchorMax;

    public Vector2 to_AnchorMin;
    public Vector2 to_AnchorMax;

    public float duration;    
    public float delay;

    bool Lerping;
    bool Reverse;

    float startAnim;

    RectTransform rt;

    
	// Use this for initialization
	void Start ()
    {
        rt = GetComponent<RectTransform>();
	}

    public void Play()
    {
        // startAnim is the lerp position: 0 at the from anchors and 1 at the to anchors.
        startAnim = 0;
        Reverse = false;
        Lerping = true;
    }

    public void PlayReverse()
    {
        startAnim = 1;
        Reverse = true;
        Lerping = true;
    }

    public void SetAnchor(Vector2[] from, Vector2[] to)
    {
        // Index 0 of each array is the anchor minimum and index 1 the maximum; other sizes are
        // rejected without change. Only the endpoints change, and the current anchors stay as they
        // are until the next play.
        if(from.Length != 2 || to.Length != 2)
        {
            Debug.LogError("SetAnchor : Invalid Array Size");
            return;
        }

        from_AnchorMin = from[0];
        from_AnchorMax = from[1];

        to_AnchorMin = to[0];
        to_AnchorMax = to[1];
    }

	// Update is called once per frame
	void Update ()
    {
        if (!Lerping)
            return;

        if (!Reverse)
        {
            // Vector2.Lerp clamps its factor, so overshooting past 1 on the last frame still lands
            // on the target, and a duration of 0 ends on the first frame.
            startAnim += Time.deltaTime / duration;
            rt.anchorMin = Vector2.Lerp(from_AnchorMin, to_AnchorMin, startAnim);
            rt.anchorMax = Vector2.Lerp(from_AnchorMax, to_AnchorMax, startAnim);

            if (startAnim >= 1)
            {
                Lerping = false;
                return;
            }
        }

        if(Reverse)
        {
            startAnim -= Time.deltaTime / duration;
            rt.anchorMin = Vector2.Lerp(from_AnchorMin, to_AnchorMin, startAnim);
            rt.anchorMax = Vector2.Lerp(from_AnchorMax, to_AnchorMax, startAnim);

            if (startAnim <= 0)
            {
                Lerping = false;
                return;
            }
        } 
	}
}
