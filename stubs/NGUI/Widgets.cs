// Stand-in for the NGUI widgets the game's screens use: a sprite and a text label. Nothing is drawn.
using UnityEngine;

public class UI2DSprite : MonoBehaviour {
    public Sprite sprite2D;
}

public class UILabel : MonoBehaviour {
    public string text;
}
