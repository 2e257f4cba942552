/*
 * Fits panels into the screen area above a bottom ad banner: the banner height in pixels is
 * estimated from screen height and dpi, then each panel's anchors are set to that area. Refresh
 * runs on Start and forces a canvas update so the new anchors apply at once.
 */
using UnityEngine;

public class PanelRelateToBannerController : MonoBehaviour
{
    public static PanelRelateToBannerController Current;

    [SerializeField] RectTransform[] panels;

    Rect GetNewSizePanel()
    {
        float x, y, width, height;
        float bannerHeight = 0;
        if (Application.isPlaying)
        {
            bannerHeight = (PlayerData.PlayerResourcesData.NoAds ? 0 : CalculateBannerHeight());
            Debug.Log("Banner size: " + bannerHeight + " NoAds: " + PlayerData.PlayerResourcesData.NoAds);
        }
        x = 0;
        y = bannerHeight;
        width = Screen.width;
        height = Screen.height - bannerHeight;
        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Works in dp, one dp being dpi/160 pixels: up to 400 dp tall gives a 32 dp banner, up to 720
    /// dp gives 50 dp, taller gives 90 dp. Example: 1920 px at 320 dpi is 960 dp, so 180 px.
    /// </summary>
    int CalculateBannerHeight()
    {
        if (Screen.height <= (720f * (Screen.dpi / 160f)))
        {
            if (Screen.height > (400f * (Screen.dpi / 160f)))
            {
                return Mathf.RoundToInt(50f * (Screen.dpi / 160f));
            }
            else if (Screen.height <= (400f * (Screen.dpi / 160f)))
            {
                return Mathf.RoundToInt(32f * (Screen.dpi / 160f));
            }
        }
        else
        {
            return Mathf.RoundToInt(90f * (Screen.dpi / 160f));
        }
        return 0;
    }

    private void Awake()
    {
        Current = this;
    }

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        CheckSize();
        Canvas.ForceUpdateCanvases();
    }

    void ApplyNewSize(Rect area, RectTransform panel)
    {
        Vector2 minPos = area.position;
        Vector2 maxPos = area.position + area.size;

        // Pixel corners become 0 to 1 anchors; a 180 px banner on a 1920 px screen gives
        // anchorMin.y 0.09375.
        minPos.x = minPos.x / Screen.width;
        minPos.y = minPos.y / Screen.height;
        maxPos.x = maxPos.x / Screen.width;
        maxPos.y = maxPos.y / Screen.height;
        panel.anchorMin = minPos;
        panel.anchorMax = maxPos;
    }

    void CheckSize()
    {
        Rect newSizePanel = GetNewSizePanel();
        for (int i = 0; i < panels.Length; i++)
        {
            ApplyNewSize(newSizePanel, panels[i]);
        }
    }
}
