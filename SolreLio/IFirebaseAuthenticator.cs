using System.Threading.Tasks;

namespace SolreLio
{
    /// <summary>
    /// Signs in with Firebase and gives the sign-in token; the platform's module registers the
    /// implementation.
    /// </summary>
    public interface IFirebaseAuthenticator
    {
        Task<string> LoginWithEmailPassword(string email, string password);
    }
}
