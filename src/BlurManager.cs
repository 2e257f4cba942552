/*
 * Maps a single blur amount onto the BlurOptimized image effect through a static entry point, so
 * any code can change the blur without holding a reference. Init must run first, because SetBlur
 * reads the instance that Init stores.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class BlurManager : MonoBehaviour
{
    #region Singletone

    private static BlurManager current;

    #endregion

    #region Serializable fields

    [SerializeField] private BlurOptimized blurOptimized;

    #endregion

    #region Unity methods

    public void Init()
    {
        current = this;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Any nonzero amount turns the effect on. The downsample value is truncated from amount * 2,
    /// so 0.6 gives downsample 1 and blurSize 3, and 1 gives downsample 2 and blurSize 5.
    /// </summary>
    public static void SetBlur(float amount)
    {
        current.blurOptimized.enabled = (Math.Abs(amount) > 0.0f);
        current.blurOptimized.downsample = (int) (amount * 2);
        current.blurOptimized.blurSize = amount * 5.0f;
    }

    #endregion
}
