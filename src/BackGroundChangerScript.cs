/*
 * Swaps the region background between two stacked UI images, optionally with a DOTween
 * zoom-and-fade transition. StartChangeRegion puts the current region's sprite on the above image
 * and the new region's sprite on the under image. Moving to a lower region id zooms the above
 * image and the game objects to scale 3 while fading the above image out. Moving to a higher id
 * sends the above image behind, starts the under image at scale 5 and transparent, and shrinks it
 * to 1 while the game objects shrink to 0.1. EndChange then copies the under sprite up, restores
 * colours, scales and sibling order, and fires BackGroundChangedEvent once. Init must run first so
 * the cached transforms are set.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BackGroundChangerScript : MonoBehaviour
{
    [SerializeField]
    private Image backGroundAboveImage;
    [SerializeField]
    private Image backGroundUnderImage;
    [SerializeField]
    private Transform gameObjectsTransform;
    [SerializeField]
    private Ease easeAnimate;

    private Transform backGroundAboveTransfrom;
    private Transform backGroundUnderTransfrom;
    public event Action BackGroundChangedEvent;

    public void Init()
    {
        backGroundAboveTransfrom = backGroundAboveImage.transform;
        backGroundUnderTransfrom = backGroundUnderImage.transform;
    }

    public void StartChangeRegion(int idNewRegion, bool withAnim = false, float timeAnim = Constants.TimeOfChangingBackgrounds)
    {
        Sprite spriteForChange = CatsAndUniversesDB.GetSpriteOfRegionInUniverse(PlayerData.PlayerProgressData.GetActualUniverse, PlayerData.ActualRegion);
        Sprite spriteForUnder = CatsAndUniversesDB.GetSpriteOfRegionInUniverse(PlayerData.PlayerProgressData.GetActualUniverse, idNewRegion);
        backGroundAboveImage.sprite = spriteForChange;
        // Without animation only the above image changes, to the current region's sprite, and
        // EndChange never runs, so the event is not raised.
        if (!withAnim)
        {
            return;
        }

        backGroundUnderImage.sprite = spriteForUnder;

        // Same region: the tweens are skipped, but the reset still runs and the event still fires.
        if (PlayerData.ActualRegion == idNewRegion)
        {
            EndChange();
            return;
        }

        Sequence sequence = DOTween.Sequence().SetEase(easeAnimate);

        if (idNewRegion < PlayerData.ActualRegion)
        {
            sequence.Append(backGroundAboveTransfrom.DOScale(3, timeAnim));
            sequence.Join(gameObjectsTransform.DOScale(3, timeAnim));
            sequence.Join(backGroundAboveImage.DOFade(0, timeAnim));
        }
        else
        {
            // The above image now renders first, so the under image draws over it while it fades
            // in.
            backGroundAboveTransfrom.SetAsFirstSibling();
            backGroundUnderImage.transform.localScale = Vector3.one * 5;
            backGroundUnderImage.color = backGroundAboveImage.color.SetAlpha(0);
            sequence.Append(backGroundUnderTransfrom.DOScale(1, timeAnim));
            sequence.Join(gameObjectsTransform.DOScale(0.1f, timeAnim));
            sequence.Join(backGroundUnderImage.DOFade(1, timeAnim));
        }

        sequence.OnComplete(EndChange);
    }

    private void EndChange()
    {
        backGroundAboveTransfrom.SetAsLastSibling();
        backGroundAboveImage.sprite = backGroundUnderImage.sprite;
        backGroundUnderImage.color = backGroundAboveImage.color = Color.white;
        gameObjectsTransform.localScale = backGroundUnderTransfrom.localScale = backGroundAboveTransfrom.localScale = Vector3.one;
        if (BackGroundChangedEvent != null)
        {
            BackGroundChangedEvent();
        }

        // Handlers are cleared after one raise, so listeners must subscribe again for each change.
        this.BackGroundChangedEvent = null;
    }
}
