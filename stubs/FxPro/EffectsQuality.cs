// Stand-in for the FxPro image-effects asset: the quality setting its bloom parameters take.
namespace FxProNS
{
    public enum EffectsQuality
    {
        High,
        Normal,
        Fast,
        Fastest
    }
}
