// Stand-in for Unity's UnityEngine.Rendering.GraphicsTier.
namespace UnityEngine.Rendering
{
    public enum GraphicsTier
    {
        Tier1,
        Tier3
    }
}
