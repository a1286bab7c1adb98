using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Game screen's texts and panels: the score, a message shown for a while, and the colour-hint
/// panel.
/// </summary>
public class InGameUIHandler : MonoBehaviour {

    public static InGameUIHandler Instance;

    public Text scoreText;
    public Text messageText;
    public float messageTime = 2;

    int _score;
    float messageEnd;
    GameObject colorUI;

    public int score
    {
        get { return _score; }
        set
        {
            _score = value;
            scoreText.text = "Score: " + value;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (messageText.gameObject.activeSelf && Time.time >= messageEnd)
            messageText.gameObject.SetActive(false);
    }

    public void DisplayText(string text)
    {
        messageText.text = text;
        messageText.gameObject.SetActive(true);
        messageEnd = Time.time + messageTime;
    }

    /// <summary>Opens a copy of the panel prefab on this screen, inside the given anchors.</summary>
    public void CreateColorUI(GameObject prefab, Vector2 anchorMin, Vector2 anchorMax)
    {
        colorUI = Instantiate(prefab);
        colorUI.transform.SetParent(transform, false);
        RectTransform _rt = colorUI.GetComponent<RectTransform>();
        _rt.anchorMin = anchorMin;
        _rt.anchorMax = anchorMax;
    }

    public void DestroyColorUI()
    {
        if (colorUI == null) return;
        // Hidden at once: the panel opened next is then the only one found by name.
        colorUI.SetActive(false);
        Destroy(colorUI);
    }
}
