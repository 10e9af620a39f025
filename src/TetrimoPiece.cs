/*
 * Changes only the alpha of the sprite's color, leaving its red, green and blue unchanged.
 */
using UnityEngine;

public class TetrimoPiece : MonoBehaviour {
    public SpriteRenderer spriteRenderer;

    public void setAlpha(float alpha) {
        Color color = spriteRenderer.color;
        color.a = alpha;
        spriteRenderer.color = color;
    }
}
