/*
 * Request bases add Usuario and Contrasenia to the inherited Socio. EntityVO adds an Id of any key
 * type, and GenericRequestVO wraps a Data payload of any type.
 */
namespace Invite.VO.Base
{
    public class RequestVO : BaseVO
    {
        #region Properties
        public string Usuario { get; set; }
        public string Contrasenia { get; set; }
        #endregion
    }

    public class EntityVO<TPrimaryKey> : RequestVO
    {
        #region Properties
        public TPrimaryKey Id { get; set; }
        #endregion
    }

    public class GenericRequestVO<TElement> : RequestVO
    {
        #region Properties
        public TElement Data { get; set; }
        #endregion
    }
}
