/*
 * Character constants for icon glyphs in Unicode's private-use area. They show as icons only in a
 * label whose font maps those code points, and as blanks or boxes otherwise.
 */
namespace Invite.Util
{
    public class Icons
    {
        public const char UNICODE_TAG = '\uf02b';
        public const char UNICODE_CHECK = '\uf00c';
        public const char UNICODE_REMOVE = '\uf00d';
        public const char UNICODE_CALENDAR = '\uf073';
        public const char UNICODE_USER = '\uF007';
        public const char UNICODE_ELLIPSIS = '\uf142';
        public const char UNICODE_HOME = '\uf015';
        public const char UNICODE_QR = '\uf029';
        public const char UNICODE_PENCIL = '\uf040';

        public const char UNICODE_CIRCLE = '\uf111';
        public const char UNICODE_DOT_CIRCLE_O = '\uF192';
        public const char UNICODE_CIRCLE_THIN = '\uf1db';
        public const char UNICODE_SQUARE_O = '\uf096';
        public const char UNICODE_CHECK_SQUARE_O = '\uF046';
    }
}
