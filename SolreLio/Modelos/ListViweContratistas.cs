/*
 * Observable collection of DatosContratistas labelled by a full and a short date string.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    class ListViweContratistas : ObservableCollection<DatosContratistas>
    {
        public string FechaContratistas { get; set; }
        public string FechaShorContra { get; set; }
    }
}
