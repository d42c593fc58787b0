using SQLite;

namespace Invite.BD.BS.Base
{
    /// <summary>
    /// Modelo base que hereda para las funciones genericas de bd
    /// </summary>
    internal interface IModel
    {
        SQLiteConnection GetContext(); //Retorna el contecto con el path de la db 
        void OpenConnection();
        void CloseConnection();
        /// <summary>
        /// Begin should be followed by exactly one Commit or RollBack so the transaction is closed.
        /// </summary>
        void Begin();
        void Commit();
        void RollBack();
    }
}
