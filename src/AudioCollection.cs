/*
 * Holds the game's four sound clips; Awake makes the latest instance reachable through the static
 * I.
 */
using UnityEngine;

/// <summary>The game's sounds.</summary>
public class AudioCollection : MonoBehaviour {

    public static AudioCollection I;

    public AudioClip sfx_menu_clic;
    public AudioClip sfx_game_move;
    public AudioClip sfx_game_toAs;
    public AudioClip sfx_game_flip;

    void Awake()
    {
        I = this;
    }
}
