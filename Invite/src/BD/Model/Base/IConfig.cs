using Xamarin.Forms;

namespace Invite.BD.Model.Base
{
    /// <summary>
    /// Each platform supplies the folder where the database file lives.
    /// </summary>
    public interface IConfig
    {
        string DirectorioDB { get; } //Directorio de la base de datos
    }
}
