/*
 * Holds the Google console project id as a compile-time constant, which is inlined at every use.
 */
namespace Invite.Util
{
    public class SNSConstants
    {
        public const string GoogleConsoleProjectId = "YOUR_GOOGLE_PROJECT_ID";
    }
}
