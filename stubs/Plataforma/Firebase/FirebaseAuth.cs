// Stand-in for the Firebase sign-in service (Firebase Auth and its Java exceptions, not served here): checks the
// accounts of cuentas.json, shipped beside this assembly, and makes a token for each sign-in.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Java.Lang
{
    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message) : base(message) { }
    }
}

namespace Firebase.Auth
{
    public class FirebaseAuthInvalidUserException : Exception
    {
        public FirebaseAuthInvalidUserException(string message) : base(message) { }
    }

    public class FirebaseAuthInvalidCredentialsException : Exception
    {
        public FirebaseAuthInvalidCredentialsException(string message) : base(message) { }
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth Instance { get; } = new FirebaseAuth();

        public Task<string> SignInWithEmailAndPasswordAsync(string correo, string contrasena)
        {
            try
            {
                return Task.FromResult(IniciarSesion(correo, contrasena));
            }
            catch (Exception ex)
            {
                return Task.FromException<string>(ex);
            }
        }

        static string IniciarSesion(string correo, string contrasena)
        {
            if (string.IsNullOrEmpty(correo) || string.IsNullOrEmpty(contrasena))
                throw new Java.Lang.IllegalArgumentException("Given String is empty or null");
            if (!Regex.IsMatch(correo, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$"))
                throw new FirebaseAuthInvalidCredentialsException("The email address is badly formatted.");

            var archivo = Path.Combine(Path.GetDirectoryName(typeof(FirebaseAuth).Assembly.Location), "cuentas.json");
            var cuenta = JArray.Parse(File.ReadAllText(archivo))
                .FirstOrDefault(c => string.Equals((string)c["correo"], correo, StringComparison.OrdinalIgnoreCase));
            if (cuenta == null)
                throw new FirebaseAuthInvalidUserException("There is no user record corresponding to this identifier.");
            if ((string)cuenta["contrasena"] != contrasena)
                throw new FirebaseAuthInvalidCredentialsException("The password is invalid.");

            // Unlike a Firebase ID token, this is unsigned: base64 of the e-mail, UTC ticks and a
            // GUID.
            var datos = correo + "|" + DateTime.UtcNow.Ticks + "|" + Guid.NewGuid().ToString("N");
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(datos));
        }
    }
}
