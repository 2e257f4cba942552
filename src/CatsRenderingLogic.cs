/*
 * Keeps a cat's sprites, shadow, hat, light and level text drawn in the right front-to-back order
 * as the cat moves, and drives their fades and effects. Init must run first, since it caches the
 * transform, text mesh and base scales that FixedUpdate, LateUpdate and the fade methods use.
 * FixedUpdate watches the local y and, on a large enough move, ChangedPosition restacks the
 * sorting orders, sets z and raises ChangedPositionEvent. LateUpdate holds the text at a fixed
 * world size, and the VisibleLight setter runs a single flash sequence that OnDisable clears.
 */
using System;

using UnityEngine;

using DG.Tweening;

using Random = UnityEngine.Random;

public class CatsRenderingLogic : MonoBehaviour
{
    public event Action ChangedPositionEvent;
    
    [SerializeField]
    private SpriteRenderer catSprite;

    [SerializeField]
    private SpriteRenderer shadowSprite;

    [SerializeField]
    private SpriteRenderer hatSprite;

    [SerializeField]
    private SpriteRenderer lightSprite;
    
    private Transform myTransform;
    /// <summary>
    /// Starts at 0, so FixedUpdate re-sorts only once the cat's y differs from 0 by more than 0.1,
    /// and after that only on each further move larger than 0.1.
    /// </summary>
    private float lastYPosition;
    private int mainOrder;

    private TextMesh textMesh;
    [SerializeField]
    private MeshRenderer textMeshRenderer;
    
    private Transform textTransform;
    private Vector3 baseLossyScaleText;

    private Sequence lightingSequence;
    private Vector3 baseScale;

    public void Init()
    {
        myTransform = transform;
        textMeshRenderer.sortingLayerID = catSprite.sortingLayerID;
        textMesh = textMeshRenderer.GetComponent<TextMesh>();
        textTransform = textMeshRenderer.transform;
        // Target world scale for the text is twice its scale at Init, so the first LateUpdate
        // doubles the text's world size and keeps it there.
        baseLossyScaleText = textTransform.lossyScale * 2f;
        baseScale = lightSprite.transform.localScale;
    }

    private void FixedUpdate()
    {
        if(Mathf.Abs(lastYPosition - myTransform.localPosition.y) > 0.1f)
        {
            lastYPosition = myTransform.localPosition.y;
            ChangedPosition();
        }
    }

    private void ChangedPosition()
    {
        // Lower y gives a higher order, so cats nearer the bottom draw in front; e.g. y = 1.234
        // gives 20000 - 1234 = 18766 for the shadow, 18767 for cat and text, 18768 for hat and
        // mainOrder, 18769 for light.
        var sortingOrder = 20000 - Mathf.RoundToInt(lastYPosition * 1000f);
        shadowSprite.sortingOrder = sortingOrder++;
        
        textMeshRenderer.sortingOrder = catSprite.sortingOrder = sortingOrder++;
        hatSprite.sortingOrder = mainOrder = sortingOrder++;
        lightSprite.sortingOrder = sortingOrder;

        // Z follows y as well, e.g. y = 1.234 gives z = 123, so depth matches the sorting order.
        myTransform.localPosition = myTransform.localPosition.SetZ(Mathf.RoundToInt(myTransform.localPosition.y * 100f));

        if (ChangedPositionEvent != null)
        {
            ChangedPositionEvent.Invoke();
        }
    }

    public void HideCat(float time, Action callback = null)
    {
        // Fades cat, shadow, hat and text from 1 to 0 at a constant rate over time seconds; the
        // light is left as it is, and callback runs only once the tween completes.
        DOVirtual.Float(1f, 0f, time, (float value) =>
        {
            catSprite.color = catSprite.color.SetAlpha(value);
            shadowSprite.color = shadowSprite.color.SetAlpha(value);
            hatSprite.color = hatSprite.color.SetAlpha(value);
            textMesh.color = textMesh.color.SetAlpha(value);
        }).SetEase(Ease.Linear).OnComplete(() =>
        {
            if(callback != null)
            {
                callback();
            }
        });
    }

    public void ShowCat()
    {
        catSprite.color = catSprite.color.SetAlpha(1f);
        shadowSprite.color = shadowSprite.color.SetAlpha(1f);
        hatSprite.color = hatSprite.color.SetAlpha(1f);
        textMesh.color = textMesh.color.SetAlpha(1f);
        // Restores full alpha on every part that HideCat fades and also hides the hat.
        VisibleHat = false;
    }

    public bool VisibleLight
    {
        set
        {
            // Turning the light off only disables the sprite; turning it on resets alpha to 0 and
            // scale to baseScale before the flash starts.
            lightSprite.enabled = value;
            if(value == false)
            {
                return;
            }
            lightSprite.color = lightSprite.color.SetAlpha(0f);
            lightSprite.transform.localScale = baseScale;
            // Fades in over 0.3 s, holds 0.2 s, then fades out over 0.4 s while stretching to 3 in
            // Y and squeezing to 0.5 in X. Scale is reset to baseScale above, so every flash
            // starts from the same shape.
            // A flash still running is killed, so only one animates the light.
            lightingSequence?.Kill();
            lightingSequence = DOTween.Sequence().
                Append(lightSprite.DOFade(1f, 0.3f).SetEase(Ease.InOutQuint)).
                Append(lightSprite.DOFade(0f, 0.4f).SetEase(Ease.InSine).SetDelay(0.2f)).
                Join(lightSprite.transform.DOScaleY(3f, 0.4f).SetEase(Ease.InSine)).
                Join(lightSprite.transform.DOScaleX(0.5f, 0.4f).SetEase(Ease.InSine)).
                OnComplete(() => 
                {
                    // Clearing the field on completion tells OnDisable and the next flash that no
                    // sequence is running.
                    lightSprite.enabled = false;
                    lightingSequence = null;
                });
        }
    }

    public bool VisibleShadow
    {
        set
        {
            shadowSprite.enabled = value;
        }
    }

    public bool VisibleHat
    {
        set
        {
            hatSprite.enabled = value;
        }
    }

    public Sprite HatSprite
    {
        set
        {
            hatSprite.sprite = value;
        }
    }

    public Sprite CatSprite
    {
        set
        {
            catSprite.sprite = value;
        }
    }

    public string LevelText
    {
        set
        {
            textMesh.text = value;
        }
    }

    public bool VisibleText
    {
        set
        {
            textMeshRenderer.enabled = value;
        }
    }

    private void LateUpdate()
    {
        if(!textMeshRenderer.enabled)
        {
            return;
        }
        // Dividing the target by the current world scale gives the factor that brings each axis
        // back to the target; if a parent doubles in scale, the factor is 0.5 and local scale
        // halves.
        var xDif = baseLossyScaleText.x / textTransform.lossyScale.x;
        var yDif = baseLossyScaleText.y / textTransform.lossyScale.y;
        var zDif = baseLossyScaleText.z / textTransform.lossyScale.z;
        textTransform.localScale = new Vector3(textTransform.localScale.x * xDif, textTransform.localScale.y * yDif, 
            textTransform.localScale.z * zDif);
    }

    private void OnDisable()
    {
        // Only a flash still running needs handling: the light is hidden and the reference
        // dropped.
        if(lightingSequence == null)
        {
            return;
        }
        lightingSequence = null;
        lightSprite.enabled = false;
    }
}
