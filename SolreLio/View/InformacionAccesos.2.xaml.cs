using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Messaging;

namespace SolreLio.View
{
    public partial class InformacionAccesos : TabbedPage
    {
    }
}
