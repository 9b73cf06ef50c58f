/*
 * Holds one person's access record (name, date, access type, local image, status) as plain
 * properties on a ContentPage subclass.
 */
using System;
using Xamarin.Forms;

namespace SolreLio.Modelos
{
    public class AccesoPersonal : ContentPage
    {
        public int id { get; set; }
        public string Nombre { get; set; }
        public DateTime Fecha { get; set; }
        public string TipoAcceso { get; set; }
        public string ImagenLocal { get; set; }
        public string Status { get; set; }

    }


}
