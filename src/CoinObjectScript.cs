/*
 * Shows a floating coin reward at a world position, credits the coins to the player at the start
 * of the animation, and hands itself back through CoinShowedAction when done. Init must run first
 * to cache the info transform, alpha component and renderers, and to put the text on the icon's
 * sorting layer and order. Show picks the icon, centres the label, then starts the rise-and-fade
 * sequence, whose completion runs Reset.
 */
using System;

using UnityEngine;

using DG.Tweening;

public class CoinObjectScript : MonoBehaviour
{
    public Action<CoinObjectScript> CoinShowedAction;

    [SerializeField]
    private GameObject coinInfoGameObject;
    [SerializeField]
    private TextMesh coinsText;

    [SerializeField]
    private Sprite simpleCoinSprite;

    [SerializeField]
    private Sprite x2CoinsSprite;

    private CoinObjectInfoAlpha coinInfoAlpha;
    private Transform coinInfoTranform;
    private MeshRenderer textMeshRenderer;
    private SpriteRenderer coinIcoSpriteRenderer;

    /// <summary>
    /// Holds the amount between Show and crediting, and is zeroed once the coins are added.
    /// </summary>
    private ulong tempCoin;

    public void Init()
    {
        coinInfoTranform = coinInfoGameObject.transform;
        coinInfoAlpha = coinInfoGameObject.GetComponent<CoinObjectInfoAlpha>();
        textMeshRenderer = coinsText.GetComponent<MeshRenderer>();
        coinIcoSpriteRenderer = coinInfoGameObject.GetComponentInChildren<SpriteRenderer>();
        textMeshRenderer.sortingLayerID = coinIcoSpriteRenderer.sortingLayerID;
        textMeshRenderer.sortingOrder = coinIcoSpriteRenderer.sortingOrder;
    }

    public void Show(Vector3 position, ulong coins, string coinsTextString, bool isX2Effect)
    {
        coinIcoSpriteRenderer.sprite = isX2Effect == false ? simpleCoinSprite : x2CoinsSprite;
        transform.position  = position;
        tempCoin = coins;
        // Active, so the renderers report their real bounds below.
        coinInfoGameObject.SetActive(true);
        coinsText.text = coinsTextString;
        coinsText.color = Color.white.SetAlpha(0f);
        Bounds bounds = new Bounds();
        // The box spans from the text's lower corner to the icon's upper corner, covering the
        // whole label so it can be centred.
        bounds.SetMinMax(textMeshRenderer.bounds.min, coinIcoSpriteRenderer.bounds.max);
        
        coinInfoTranform.localPosition = Vector3.zero;
        coinInfoAlpha.Alpha = 1f;

        var center = transform.InverseTransformPoint(bounds.center);
        // Shifts the label left by its centre offset so it sits centred on position; e.g. a centre
        // at local x = 0.3 moves the label to x = -0.3.
        coinInfoTranform.localPosition = coinInfoTranform.localPosition.SetX(coinInfoTranform.localPosition.x - center.x);
        StartShowHowMuchCoins();
    }

    private void StartShowHowMuchCoins()
    {
        coinInfoGameObject.SetActive(true);
        PlayerData.PlayerResourcesData.AddMoney(tempCoin, TypeMoney.Coin, true);
        tempCoin = 0;
        var sequence = DOTween.Sequence();
        // Rises 1 unit over 1 s while the alpha tween, delayed 0.5 s, fades from 1 to 0 during the
        // second half.
        sequence.Append(coinInfoTranform.DOLocalMoveY(coinInfoTranform.localPosition.y + 1f, 1f));
        sequence.Join(DOVirtual.Float(1f, 0f, 0.5f, (float value) =>
        {
            coinInfoAlpha.Alpha = value;
        }).SetDelay(0.5f));

        sequence.OnComplete(Reset);
    }

    /// <summary>
    /// Puts alpha and position back to their starting values and hides the label before notifying
    /// the listener, so the next Show starts from a known state.
    /// </summary>
    private void Reset()
    {
        coinInfoAlpha.Alpha = 1f;
        coinInfoGameObject.transform.localPosition = Vector3.zero;
        coinInfoGameObject.SetActive(false);
        if (CoinShowedAction != null)
        {
            CoinShowedAction(this);
        }
    }
}
