// Stand-in for Unity's rendering settings (UnityEngine.Rendering): the shadow mode a renderer keeps.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
