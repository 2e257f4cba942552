using UnityEngine;

public class BackPressHandler : MonoBehaviour
{
    static System.Action hd;
    public static event System.Action BackPressEvent
    {
        add
        {
            var handler = hd;
            System.Action comparand;
            // Retry until no other thread replaced hd between the read and the swap, so concurrent
            // subscriptions are never lost.
            do
            {
                comparand = handler;
                handler = System.Threading.Interlocked.CompareExchange(ref hd, comparand + value, comparand);
            } while (handler != comparand);
        }
        remove
        {
            var handler = hd;
            System.Action comparand;
            do
            {
                comparand = handler;
                handler = System.Threading.Interlocked.CompareExchange(ref hd, comparand - value, comparand);
            } while (handler != comparand);
        }
    }
    static BackPressHandler current;
    void Start()
    {
        // The first instance survives scene loads; any later copy destroys itself.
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
            // Back presses are swallowed while a tutorial runs.
            if (TutorialController.Instance != null && TutorialController.Instance.IsTutorialActive())
            {
                return;
            }
            hd?.Invoke();
        }
    }
}
