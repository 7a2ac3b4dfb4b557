/*
 * Exposes the sprite and tint of one serialized SpriteRenderer as properties, so other scripts can
 * swap a button's label image.
 */
using UnityEngine;

/// <summary>
/// ラベル表示
/// </summary>
public class ButtonLabel : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer label;

    public Sprite LabelSprite
    {
        get { return label.sprite; }
        set { label.sprite = value; }
    }

    public Color SpriteColor
    {
        get { return label.color; }
        set { label.color = value; }
    }

}
