/*
 * Keeps one lasting instance that turns an Escape key press into the static BackPressEvent, except
 * while a tutorial reports itself active. Subscribers join through the event's lock-free add and
 * remove accessors, and Update raises the event on the frame the key goes down.
 */
using UnityEngine;

public class BackPressHandler : MonoBehaviour
{
    static System.Action backPressEvent;
    public static event System.Action BackPressEvent
    {
        add
        {
            var handler = backPressEvent;
            System.Action comparand;
            // Retry until no other thread replaced backPressEvent between the read and the swap, so
            // concurrent subscriptions are never lost.
            do
            {
                comparand = handler;
                handler = System.Threading.Interlocked.CompareExchange(ref backPressEvent, comparand + value, comparand);
            } while (handler != comparand);
        }
        remove
        {
            var handler = backPressEvent;
            System.Action comparand;
            do
            {
                comparand = handler;
                handler = System.Threading.Interlocked.CompareExchange(ref backPressEvent, comparand - value, comparand);
            } while (handler != comparand);
        }
    }
    /// <summary>
    /// The first instance whose Start runs claims this slot and survives scene loads; any later
    /// copy destroys its own GameObject, so Escape fires the event once.
    /// </summary>
    static BackPressHandler current;
    void Start()
    {
        if (current != null)
        {
            Destroy(gameObject);
        }
        else
        {
            current = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // While a tutorial is active, Escape is swallowed and no subscriber hears it.
            if (TutorialController.Instance != null && TutorialController.Instance.IsTutorialActive())
            {
                return;
            }
            // With no subscribers the field is null, so the call is skipped.
            backPressEvent?.Invoke();
        }
    }
}
