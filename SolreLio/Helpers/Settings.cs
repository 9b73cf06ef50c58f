using System;
using Xamarin.Forms;

namespace SolreLio.Helpers
{
    /// <summary>
    /// The session and the choices of the app, kept across runs in Application.Current.Properties;
    /// each write saves them.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// A missing key gives porDefecto. A stored null gives default(T), so a string saved as
        /// null reads back as null, not "". Other values go through Convert.ChangeType, so a number
        /// stored as a long reads back as an int.
        /// </summary>
        static T Leer<T>(string clave, T porDefecto)
        {
            // Needs Application.Current, so Settings works only once an Application has been
            // constructed.
            if (Application.Current.Properties.TryGetValue(clave, out var valor))
                return valor == null ? default(T) : (T)Convert.ChangeType(valor, typeof(T));
            return porDefecto;
        }

        static void Guardar(string clave, object valor)
        {
            Application.Current.Properties[clave] = valor;
            // Not awaited: the new value can be read from Properties at once, while saving it
            // finishes later.
            Application.Current.SavePropertiesAsync();
        }

        public static string Tokenusuario { get => Leer(nameof(Tokenusuario), ""); set => Guardar(nameof(Tokenusuario), value); }
        public static string CorreoIniciado { get => Leer(nameof(CorreoIniciado), ""); set => Guardar(nameof(CorreoIniciado), value); }
        public static string TokenDispositivo { get => Leer(nameof(TokenDispositivo), ""); set => Guardar(nameof(TokenDispositivo), value); }
        public static string TitleMensaje { get => Leer(nameof(TitleMensaje), ""); set => Guardar(nameof(TitleMensaje), value); }
        public static string MensajeTexto { get => Leer(nameof(MensajeTexto), ""); set => Guardar(nameof(MensajeTexto), value); }
        public static string FechaInicio { get => Leer(nameof(FechaInicio), ""); set => Guardar(nameof(FechaInicio), value); }
        public static string FechaFin { get => Leer(nameof(FechaFin), ""); set => Guardar(nameof(FechaFin), value); }
        public static string Idsucursal { get => Leer(nameof(Idsucursal), ""); set => Guardar(nameof(Idsucursal), value); }
        public static string IdDepartamento { get => Leer(nameof(IdDepartamento), ""); set => Guardar(nameof(IdDepartamento), value); }
        public static string Nombrecorporativo { get => Leer(nameof(Nombrecorporativo), ""); set => Guardar(nameof(Nombrecorporativo), value); }
        public static string Nombresucursal { get => Leer(nameof(Nombresucursal), ""); set => Guardar(nameof(Nombresucursal), value); }
        public static string NombreDepartamento { get => Leer(nameof(NombreDepartamento), ""); set => Guardar(nameof(NombreDepartamento), value); }
        public static string IdEmpleado { get => Leer(nameof(IdEmpleado), ""); set => Guardar(nameof(IdEmpleado), value); }
        public static string FechaLinea { get => Leer(nameof(FechaLinea), ""); set => Guardar(nameof(FechaLinea), value); }
        public static string FechaInicioRetardo { get => Leer(nameof(FechaInicioRetardo), ""); set => Guardar(nameof(FechaInicioRetardo), value); }
        public static string FechaFinRetardo { get => Leer(nameof(FechaFinRetardo), ""); set => Guardar(nameof(FechaFinRetardo), value); }
        public static string ArchivoEnviar { get => Leer(nameof(ArchivoEnviar), ""); set => Guardar(nameof(ArchivoEnviar), value); }
        public static string ExtencionAEnviar { get => Leer(nameof(ExtencionAEnviar), ""); set => Guardar(nameof(ExtencionAEnviar), value); }
        /// <summary>
        /// 0 is the cleared value: logout writes it, and App picks its start page by it.
        /// </summary>
        public static int IdCorporativo { get => Leer(nameof(IdCorporativo), 0); set => Guardar(nameof(IdCorporativo), value); }
    }
}
