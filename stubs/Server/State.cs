// Stand-in for the back end's data: kept in memory, loaded from seed.json at start.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Invite.Server
{
    public class User
    {
        public int Clave { get; set; }
        public string Usuario { get; set; }
        public string Contrasenia { get; set; }
        public string Nombre { get; set; }
        public string Apellido { get; set; }
        public string SocioMovil { get; set; }
        public string FullName => Nombre + " " + Apellido;
    }

    public class Complex
    {
        public int Clave { get; set; }
        public string Descripcion { get; set; }
        public string Calle { get; set; }
        public string Colonia { get; set; }
        public string Cp { get; set; }
        public string Municipio { get; set; }
        public string EstadoDesc { get; set; }
        public string PaisDesc { get; set; }
        public string Socio { get; set; }
    }

    public class Unit
    {
        public int Clave { get; set; }
        public int ConjuntoHabitacional { get; set; }
        public string Edificio { get; set; }
        public string CallePiso { get; set; }
        public string Numero { get; set; }
    }

    /// <summary>A user's assignment to a unit, with the name and location the user gives it.</summary>
    public class Assignment
    {
        public int Clave { get; set; }
        public int Unidad { get; set; }
        public int Usuario { get; set; }
        public string Nombre { get; set; }
        public decimal? Latitud { get; set; }
        public decimal? Longitud { get; set; }
        public DateTime FechaAsigna { get; set; }
    }

    /// <summary>A link that shares a parent assignment with another user's (child) assignment.</summary>
    public class GroupLink
    {
        public int Clave { get; set; }
        public int Padre { get; set; }
        public int Hija { get; set; }
        public DateTime FechaGeneracion { get; set; }
    }

    public class JoinRequest
    {
        public int Clave { get; set; }
        public int Usuario { get; set; }
        public int ConjuntoHabitacional { get; set; }
        public string UnidadSolicita { get; set; }
        public string Comentarios { get; set; }
    }

    public class Contact
    {
        public int Clave { get; set; }
        public int Usuario { get; set; }
        public string Nombre { get; set; }
        public string Correo { get; set; }
        public string Telefono { get; set; }
    }

    /// <summary>A bookable facility of a complex: opening hours cut into slots, each taking CitasPorSlot bookings.</summary>
    public class Facility
    {
        public int Clave { get; set; }
        public int ConjuntoHabitacional { get; set; }
        public string Nombre { get; set; }
        public short Orden { get; set; }
        public bool IsActive { get; set; }
        public TimeSpan HoraApertura { get; set; }
        public TimeSpan HoraCierre { get; set; }
        public decimal TiempoSlot { get; set; }
        public short CitasPorSlot { get; set; }
        public byte TipoPermisoSolicita { get; set; }
        public List<int> Lista { get; set; } = new List<int>();
        public bool IsAdministradorRequerido { get; set; }
        public long? ArchivoImagen { get; set; }
        public string ImagenBase64 { get; set; }
    }

    public class Booking
    {
        public int Clave { get; set; }
        public int Usuario { get; set; }
        public int Recurso { get; set; }
        public DateTime FechaSolicitud { get; set; }
        public TimeSpan HoraInicio { get; set; }
        public TimeSpan HoraFin { get; set; }
        public byte Estatus { get; set; }
        public string Comentario { get; set; }
        public DateTime FechaCreacion { get; set; }
    }

    /// <summary>One guest's invitation on one date; invitations created together share a Header.</summary>
    public class Invitation
    {
        public int Clave { get; set; }
        public int Header { get; set; }
        public int Unidad { get; set; }
        public int Usuario { get; set; }
        public int Contacto { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime HoraInicio { get; set; }
        public DateTime HoraFin { get; set; }
        public byte TodoDia { get; set; }
        public byte RequiereCoche { get; set; }
        public int? Tipo { get; set; }
        public string Comentario { get; set; }
        public byte EsMultiusuario { get; set; }
        public byte SeRepite { get; set; }
        public int TipoRepeticion { get; set; }
        public byte Estatus { get; set; }
        public byte? EstatusSinCaducidad { get; set; }
        public DateTime? FechaAutoriza { get; set; }
    }

    public class DeviceToken
    {
        public int Usuario { get; set; }
        public int? Plataforma { get; set; }
        public string RegistrationId { get; set; }
    }

    public class State
    {
        public List<User> Users { get; set; } = new List<User>();
        public List<Complex> Complexes { get; set; } = new List<Complex>();
        public List<Unit> Units { get; set; } = new List<Unit>();
        public List<Assignment> Assignments { get; set; } = new List<Assignment>();
        public List<GroupLink> GroupLinks { get; set; } = new List<GroupLink>();
        public List<JoinRequest> JoinRequests { get; set; } = new List<JoinRequest>();
        public List<Contact> Contacts { get; set; } = new List<Contact>();
        public List<Facility> Facilities { get; set; } = new List<Facility>();
        public List<Booking> Bookings { get; set; } = new List<Booking>();
        public List<Invitation> Invitations { get; set; } = new List<Invitation>();
        public List<DeviceToken> Devices { get; set; } = new List<DeviceToken>();

        /// <summary>What the server "sends" (e-mails, invitations): written here and to its console.</summary>
        [JsonIgnore]
        public List<string> Log { get; } = new List<string>();

        public static State Load(string path) => JsonConvert.DeserializeObject<State>(File.ReadAllText(path));

        public void Write(string message)
        {
            Log.Add(message);
            Console.WriteLine(message);
        }

        public static int Next<T>(List<T> list, Func<T, int> key)
        {
            int max = 0;
            foreach (T item in list)
                max = Math.Max(max, key(item));
            return max + 1;
        }
    }
}
