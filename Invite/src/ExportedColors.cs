/*
 * Shared hex-defined colors exposed as static fields for code-side styling.
 */
using Xamarin.Forms;

namespace Invite
{
    public static class ExportedColors
    {
        public static readonly Color AccentColor = Color.FromHex("#A6CE39");
        public static readonly Color InverseTextColor = Color.FromHex("#FFFFFF");
    }
}
