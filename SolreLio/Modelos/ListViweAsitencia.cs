/*
 * Observable collection of DatosVisitantes labelled by a full and a short date string.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    class ListViweAsitencia : ObservableCollection<DatosVisitantes>
    {
        public string FechaVisitante { get; set; }
        public string FechaShortVisi { get; set; }
    }
}
