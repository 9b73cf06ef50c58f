namespace SolreLio
{
    /// <summary>
    /// Each rule pairs a check on one value of type T with a Description.
    /// </summary>
    public interface IValidationRule<T>
    {
        string Description { get; }

        bool Validate(T value);
    }
}
