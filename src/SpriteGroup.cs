/*
 * Applies one alpha, sorting layer or sorting order to every SpriteRenderer under this object, at
 * run time and in the editor. The renderers are gathered in Awake and again in OnValidate, so
 * sprites added afterwards are not affected until one of them runs again.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteGroup : MonoBehaviour
{
    private SpriteRenderer[] sprites;

    [SerializeField, Range(0f, 1f)]
    private float alpha = 1f;

    void Awake()
    {
        sprites = GetComponentsInChildren<SpriteRenderer>();
    }

    private void SetNewAlpha(float alpha)
    {
        foreach (var sprite in sprites)
        {
            sprite.color = sprite.color.SetAlpha(Alpha);
        }
    }

    public float Alpha
    {
        get
        {
            return alpha;
        }
        set
        {
            // Out-of-range values are clamped to 0..1 before being applied to all sprites.
            alpha = Mathf.Clamp01(value);
            SetNewAlpha(alpha);
        }
    }

    public void SetOrderLayerId(int layer)
    {
        foreach (var sprite in sprites)
        {
            sprite.sortingLayerID = layer;
        }
    }

    public void SetOrder(int order, bool isAddOrder = false)
    {
        foreach (var sprite in sprites)
        {
            // In additive mode each sprite keeps its relative offset, e.g. order 5 moves a sprite
            // at 10 to 15; otherwise all get the same order.
            sprite.sortingOrder = isAddOrder == false ? order : sprite.sortingOrder + order;
        }
    }

    void OnValidate()
    {
        Awake();
        SetNewAlpha(alpha);
    }
}
