 /*
  * Sets one shared alpha on a coin icon and its text, both from the Alpha property at run time and
  * from the inspector slider in the editor through OnValidate.
  */
 using UnityEngine;

[ExecuteInEditMode]
public class CoinObjectInfoAlpha : MonoBehaviour 
{
    [SerializeField]
    private SpriteRenderer coinIco;

    [SerializeField]
    private TextMesh text;

    [SerializeField, Range(0f, 1f)]
    private float alpha = 1f;

    public float Alpha
    {
        get
        {
            return alpha;
        }
        set
        {
            // Out-of-range values are clamped, e.g. 1.5 becomes 1 and -0.2 becomes 0, before both
            // colours are updated.
            alpha = Mathf.Clamp01(value);
            SetNewAlpha(alpha);
        }
    }

    private void SetNewAlpha(float alpha)
    {
        var curentCoinColor = coinIco.color;
        var currentTextColor = text.color;
        curentCoinColor.a = currentTextColor.a = alpha;
        coinIco.color = curentCoinColor;
        text.color = currentTextColor;
    }

    void OnValidate()
    {
        SetNewAlpha(alpha);
    }
}
