/*
 * An ObservableCollection of Asistencia, so adds and removes raise change notifications; LongName
 * and ShortName label the group.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    class ListViewGroup : ObservableCollection<Asistencia>
    {
        public string LongName { get; set; }
        public string ShortName { get; set; }
    }
}
