using SolreLio.Interfaces;
using SolreLio.Model;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Android;
using Plugin.Messaging;
using Plugin.Settings;

namespace SolreLio.View
{
    public partial class InformacionAccesos : TabbedPage
    {
    }
}
