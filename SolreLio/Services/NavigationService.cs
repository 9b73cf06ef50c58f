/*
 * Pushes a page onto the navigation stack of the running App's MainPage.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolreLio.Services
{
    public class NavigationService
    {
        public Task PushAsync(Page page)
        {
            var navegacion = GetCurrentNavigation();
            return navegacion.PushAsync(page);
        }

        private INavigation GetCurrentNavigation()
        {
            // Read on every call, so a replaced MainPage is picked up; if Application.Current is
            // not an App, the as cast yields null and this throws.
            return (Xamarin.Forms.Application.Current as App).MainPage.Navigation;

        }
    }
}
