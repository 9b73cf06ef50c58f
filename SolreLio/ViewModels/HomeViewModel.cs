namespace SolreLio.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
    }
}
