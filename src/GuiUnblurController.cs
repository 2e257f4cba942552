/*
 * Moves the money information element onto the unblur canvas while a popup needs it visible, and
 * back to its default parent afterwards.
 */
using UnityEngine;


public class GuiUnblurController : MonoBehaviour
{
    [SerializeField] private Transform unblurCanvas;
    [SerializeField] private UnblurUiElement moneyInformation;

    public void Init()
    {
        moneyInformation.Init();
    }

    public void SetUnblurMoneyInformation()
    {
        moneyInformation.SetNewParent(unblurCanvas);
    }

    public void SetBlurMoneyInformation()
    {
        moneyInformation.SetDefaultParent();
    }
}
