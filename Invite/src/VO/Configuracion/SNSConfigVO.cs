/*
 * String settings: an identity pool id, two region names, one platform application ARN each for
 * Android and iOS, and a project id.
 */
namespace Invite.VO.Configuracion
{
    public class SNSConfigVO
    {
       public string IdentityPoolId { get; set; }
       public string CognitoRegion { get; set; }
       public string SnsRegion { get; set; }
       public string AndroidPlatformApplicationArn { get; set; }
       public string iOSPlatformApplicationArn { get; set; }
       public string GoogleConsoleProjectId { get; set; }
    }
}
