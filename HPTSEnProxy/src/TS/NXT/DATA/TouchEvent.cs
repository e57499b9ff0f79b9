/*
 * Names one- and two-point touch down, move, up and click events.
 */
namespace IXVEVO.TALSALIA.TS.NXT.DATA
{
    public enum TouchEvent
    {
        /// <summary>
        /// Nothing is 0, so it is the default value.
        /// </summary>
        Nothing,
        OneDown,
        OneMove,
        OneUp,
        TwoDown,
        TwoMove,
        TwoUp,
        OneClick,
        TwoClick
    }

}
