/*
 * Plays a one-second pop on a reused UI image. ShowAt places the image, and a DOTween sequence
 * triples its scale, lifts it 200 units and fades it to transparent. The object then deactivates.
 * It starts hidden in Awake, and any earlier sequence is killed before a new one is built.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Bubble : MonoBehaviour
{
    private Image image;
    private Sequence sequence;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void ShowAt(Vector3 pos, Vector3 scale, Sprite sprite)
    {
        gameObject.SetActive(true);
        Renderer.sprite = sprite;
        Renderer.color = Color.white;
        transform.localScale = scale;
        transform.position = pos;

        ClearSequence();

        sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(scale * 3, 1));
        sequence.Join(transform.DOMove(transform.position + new Vector3(0, 200, 0), 1));
        sequence.Join(Renderer.DOColor(new Color(1, 1, 1, 0), 1));
        sequence.OnComplete(() =>
            {
                gameObject.SetActive(false);
                ClearSequence();
            });
        sequence.Play();
    }

    /// <summary>
    /// Looks up the Image on first use and caches it.
    /// </summary>
    private Image Renderer
    {
        get
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }

            return image;
        }
    }

    public void ClearSequence()
    {
        if (sequence != null)
        {
            // Kill(false) stops the sequence without completing it, so a replaced sequence's
            // OnComplete does not hide the object.
            sequence.Kill(false);
            sequence = null;
        }
    }
}
