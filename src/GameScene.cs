using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Game screen, built in code: the board, the score and message, the buttons that deal,
/// hint, show the colours and restart, the Dropdown of runs already finished, the sound, and the
/// prefabs of the card, the deck and the colour-hint panel.
/// </summary>
public static class GameScene {

    public static void Build()
    {
        Globals G = Globals.Instance;

        // Prefabs lie under an inactive object: their copies are made active, they are not.
        GameObject _prefabs = new GameObject("Prefabs");
        _prefabs.SetActive(false);
        GameObject _card = Views.Make("Card", _prefabs.transform);
        _card.AddComponent<Image>();
        _card.AddComponent<CardScript>().label = _card.AddComponent<Text>();
        GameObject _deck = Views.Make("Deck", _prefabs.transform);
        _deck.AddComponent<Image>();
        GameObject _colorHint = ColorHint(_prefabs.transform);

        GameObject _sound = new GameObject("Sound");
        AudioCollection _clips = _sound.AddComponent<AudioCollection>();
        _clips.sfx_menu_clic = AudioClip.Create("sfx_menu_clic", 1, 1, 44100, false);
        _clips.sfx_game_move = AudioClip.Create("sfx_game_move", 1, 1, 44100, false);
        _clips.sfx_game_toAs = AudioClip.Create("sfx_game_toAs", 1, 1, 44100, false);
        _clips.sfx_game_flip = AudioClip.Create("sfx_game_flip", 1, 1, 44100, false);
        _sound.AddComponent<SoundEventManager>().source = _sound.AddComponent<AudioSource>();

        GameObject _canvas = new GameObject("Canvas");
        _canvas.AddComponent<Canvas>();
        Transform _board = Views.Make("Board", _canvas.transform).transform;
        InGameUIHandler _ui = _canvas.AddComponent<InGameUIHandler>();
        _ui.scoreText = Views.MakeText("Score", _canvas.transform, "");
        _ui.messageText = Views.MakeText("Message", _canvas.transform, "");
        _ui.messageText.gameObject.SetActive(false);

        GameObject _game = new GameObject("Game");
        Spider _rule = _game.AddComponent<Spider>();
        _rule.gameBoard = _board;
        _rule.gameDecksStart = new int[] { 6, 6, 6, 6, 5, 5, 5, 5, 5, 5 };
        // The sixth pile stays empty: HintDraw's ghost goes there.
        _rule.drawDecksStart = new int[] { 10, 10, 10, 10, 10, 0 };
        _rule.asDecksCount = 8;
        _rule.ColorHintPrefab = _colorHint;
        MainScript _ms = _game.AddComponent<MainScript>();
        _ms.rule = _rule;
        _ms.deckPrefab = _deck;
        _ms.cardPrefab = _card;

        string[] _difs = { "Easy", "Medium", "Hard", "Expert" };
        for (int i = 0; i < _difs.Length; i++)
        {
            int _dif = i;
            Views.MakeButton(_difs[i], _canvas.transform, "New game: " + _difs[i], () => _ms.NewGame(_dif));
        }
        Views.MakeButton("Hint", _canvas.transform, "Hint", _ms.Hint);
        Views.MakeButton("Colors", _canvas.transform, "Colors", _rule.DisplayColorHint);
        Views.MakeButton("Restart", _canvas.transform, "Restart", _ms.Restart);

        // Runs already finished at the next deal: 0 to 4, as many as the columns' 54 cards hold.
        GameObject _runs = Views.Make("Finished runs", _canvas.transform);
        _runs.AddComponent<Image>();
        Dropdown _dropdown = _runs.AddComponent<Dropdown>();
        for (int i = 0; i <= 4; i++)
            _dropdown.options.Add(new Dropdown.OptionData(i.ToString()));
        _dropdown.captionText = Views.MakeText("Label", _runs.transform, "");
        _dropdown.value = G.stack_finished.val;
        _dropdown.onValueChanged.AddListener(v => Globals.Instance.stack_finished.val = v);
        _runs.AddComponent<DropdownComplement>();
    }

    /// <summary>The colour-hint panel: "layout_priorities", four rows of six blank placeholders.</summary>
    static GameObject ColorHint(Transform parent)
    {
        GameObject _panel = Views.Make("ColorHint", parent);
        _panel.AddComponent<Image>();
        _panel.AddComponent<DestroyOnClick>();
        Transform _layout = Views.Make("layout_priorities", _panel.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            Transform _row = Views.Make("Row " + i, _layout).transform;
            for (int j = 0; j < 6; j++)
                Views.MakeImage("Color " + j, _row);
        }
        return _panel;
    }
}
