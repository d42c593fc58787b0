namespace Invite.VO.Base
{
    // VO base con los atributos comunes para cualquier VO del sistema
    //
    public class BaseVO
    {
        #region Properties
        /// <summary>
        /// Member identifier carried by every VO that derives from this class.
        /// </summary>
        public string Socio { get; set; }
        #endregion
    }
}
