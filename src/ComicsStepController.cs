/*
 * Replays a comic page's intro each time the object is enabled. The image is set to black and the
 * child text starts transparent, 100 below centre, then rises to 100 above while fading to white,
 * both over one second. Any running sequence is killed first and again on disable, so tweens do
 * not overlap.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ComicsStepController : MonoBehaviour
{
    private Sequence _sequence;

    private void OnEnable()
    {
        Image image = GetComponent<Image>();
        Text text = GetComponentInChildren<Text>();
        RectTransform textRect = text.GetComponent<RectTransform>();

        image.color = Color.black;

        textRect.anchoredPosition = new Vector2(0, -100);
        text.color = new Color(1, 1, 1, 0);

        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }

        _sequence = DOTween.Sequence();
        _sequence.Append(textRect.DOAnchorPos(new Vector2(0, 100), 1f));
        _sequence.Join(text.DOColor(Color.white, 1));
        _sequence.Play();
    }

    private void OnDisable()
    {
        if(_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }
    }
}
