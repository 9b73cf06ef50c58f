/*
 * Accepts a password only if it has at least six characters: null and abc12 fail, abc123 passes.
 */
namespace SolreLio.Validations
{
    public class PasswordValidator : IValidationRule<string>
    {
        private const int minLength = 6;

        public string Description => $"Password should at least {minLength} characters long.";

        public bool Validate(string value) => !string.IsNullOrEmpty(value) && value.Length >= minLength;
    }
}
