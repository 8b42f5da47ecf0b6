/*
 * Declares a two-state pointer enum in which Inside is zero and the default.
 */
namespace UnityEngine.UI
{
    public enum PointerState
    {
        Inside = 0,
        Outside = 1
    }
}
