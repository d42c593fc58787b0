using Xamarin.Forms;

namespace Invite.Renderers
{
    public enum BorderStyle
    {
        /// <summary>
        /// Only Default is numbered explicitly; the rest follow as 1 to 5, so reordering changes
        /// their values.
        /// </summary>
        Default = 0,
        None,
        BottomLine,
        Rect,
        RoundRect,
        OvalCorner
    }
}
