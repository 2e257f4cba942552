/*
 * Plays a diamond jump animation at a world position, then swaps it for a rising diamond label
 * with a shine burst and returns itself through DiamondShowedAction. Init caches the skeleton,
 * info transform, SpriteGroup and base scale, and must run before Show. Show faces the skeleton,
 * starts the jump and schedules two delayed calls: one reveals the renderer, the other starts the
 * label sequence, which credits diamonds when asked and ends in Reset.
 */
using System;

using UnityEngine;

using Spine;
using Spine.Unity;

using DG.Tweening;

public class DiamondObjectScript : MonoBehaviour
{
    public Action<DiamondObjectScript> DiamondShowedAction;

    [SerializeField]
    private SkeletonAnimation skeletonAnimationOfDiamond;

    [SerializeField]
    private Transform diamondBoneTransform;

    [SerializeField]
    private GameObject diamondInfoGameObject;
    [SerializeField]
    private Transform shineTransform;

    [SerializeField]
    private SoundName diamondSound;

    private MeshRenderer diamondMeshRenderer;
    private GameObject skeletonAnimationGameObject;
    private Transform diamondInfoTranform;
    private Transform myTransform;
    private SpriteGroup spriteGroup;
    private Vector3 baseScale;
    private ulong tempDianond;

    public void Init()
    {
        skeletonAnimationGameObject = skeletonAnimationOfDiamond.gameObject;
        diamondInfoTranform = diamondInfoGameObject.transform;
        spriteGroup = diamondInfoGameObject.GetComponent<SpriteGroup>();
        myTransform = transform;
        baseScale = myTransform.localScale;
        diamondMeshRenderer = skeletonAnimationOfDiamond.GetComponent<MeshRenderer>();

    }

    public void Show(Vector3 position, ulong diamonds, bool addToDiamonds)
    {
        tempDianond = diamonds;
        skeletonAnimationGameObject.SetActive(true);
        diamondInfoGameObject.SetActive(false);
        myTransform.position = position;
        Vector3 newScale;
        // Scale goes back to the Init value first, so the flips below never build on an earlier
        // flip.
        Vector3 diamondScale = baseScale;
        myTransform.localScale = diamondScale;
        newScale = diamondScale;
        if (!CatsLifeZone.IsPointInSafeZone(myTransform.localPosition))
        {
            // Outside the safe zone the diamond is mirrored when it is right of centre and left
            // unmirrored on the left; inside it faces either way at random.
            newScale.x = diamondScale.x * (myTransform.localPosition.x > 0f ? -1f : 1f);
        }
        else
        {
            newScale.x = newScale.x * (UnityEngine.Random.value > 0.5f ? -1f : 1f);
        }
        myTransform.localScale = newScale;
        skeletonAnimationOfDiamond.state.ClearTrack(1);
        skeletonAnimationOfDiamond.state.SetAnimation(1, "coin_jump", false);

        // Reset disables the renderer, so it is switched back on 0.05 s after the animation has
        // been set.
        DOVirtual.DelayedCall(0.05f, () =>
        {
            diamondMeshRenderer.enabled = true;
        });

        // After 0.9 s the skeleton is replaced by the label at the diamond bone's position.
        DOVirtual.DelayedCall(0.9f, () =>
        {
            StartShowAniamtionDiamond(addToDiamonds);
        });
    }

    private void StartShowAniamtionDiamond(bool addToDiamonds)
    {
        skeletonAnimationGameObject.SetActive(false);
        diamondInfoGameObject.SetActive(true);
        diamondInfoTranform.position = diamondBoneTransform.position;
        if (addToDiamonds)
        {
            // Diamonds are credited only when addToDiamonds is true, but tempDianond is zeroed in
            // every case.
            PlayerData.PlayerResourcesData.AddMoney(tempDianond, TypeMoney.Diamond, true);
        }
        
        tempDianond = 0;
        SoundController.Play2D(diamondSound);
        var sequence = DOTween.Sequence();
        sequence.Append(diamondInfoTranform.DOLocalMoveY(diamondInfoTranform.localPosition.y + 1f, 1f));
        // Within the 1 s rise the shine grows to 6 over 0.25 s, shrinks to 0.1 over the next 0.25
        // s while turning to 90 degrees, and the label fades out over the last 0.5 s.
        sequence.Join(shineTransform.DOScale(6f, 0.25f));
        sequence.Join(shineTransform.DOLocalRotate(new Vector3(0f, 0f, 90f), 0.5f, RotateMode.FastBeyond360));
        sequence.Join(shineTransform.DOScale(0.1f, 0.25f).SetDelay(0.25f));
        sequence.Join(DOVirtual.Float(1f, 0f, 0.5f, (float value) =>
        {
            spriteGroup.Alpha = value;
        }).SetDelay(0.5f));

        sequence.OnComplete(Reset);
    }

    private void Reset()
    {
        spriteGroup.Alpha = 1f;
        skeletonAnimationGameObject.SetActive(false);
        diamondInfoGameObject.SetActive(false);
        diamondMeshRenderer.enabled = false;
        // The shine rotation goes back to zero so the next burst turns from the same angle.
        shineTransform.localEulerAngles = Vector3.zero;
        if (DiamondShowedAction != null)
        {
            DiamondShowedAction(this);
        }
    }
}
