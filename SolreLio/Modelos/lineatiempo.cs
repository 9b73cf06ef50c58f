/*
 * One timeline entry for display, every field a string, including date, hour, access type and two
 * image fields.
 */
namespace SolreLio.Modelos
{
    public class lineatiempo
    {
        public string tipoacceso { get; set; }
        public string fecha { get; set; }
        
        public string foto { get; set; }
        
        public string ImagenUrlG { get; set; }

        public string motivo { get; set; }


        public string nombre { get; set; }


        public string hora { get; set; }
    }
}
