using Invite.VO.Base;

namespace Invite.Interfaces
{
    /// <summary>
    /// Interfaz de las paginas que en sus acciones realizan el proceso de 'waiting' y 'exception'
    /// </summary>
    public interface IPage
    {
        /// <summary>
        /// Receives the result of a page action so the page can end its waiting state and handle
        /// any exception.
        /// </summary>
        void ActionResult(BaseVO miVO);
    }
}
