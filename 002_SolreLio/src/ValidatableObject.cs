using System.Collections.Generic;
using System.Linq;

namespace SolreLio
{
    public class ValidatableObject<T> : ViewModels.BaseViewModel
    {
        public T Value { get; set; }
        readonly System.Action propertyChangedCallback;
        /// <summary>
        /// Nothing shown calls this, so assigning Value raises no callback.
        /// </summary>
        void OnValueChanged()
        {
            propertyChangedCallback?.Invoke();
        }
        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public ValidatableObject(System.Action propertyChangedCallback = null, params IValidationRule<T>[] validations)
        {
            this.propertyChangedCallback = propertyChangedCallback;
            foreach (var validation in validations)
                Validations.Add(validation);
        }

        /// <summary>
        /// An object with no rules counts as valid, because TrueForAll is true for an empty list.
        /// </summary>
        public bool IsValid => Validations.TrueForAll(v => v.Validate(Value));
        /// <summary>
        /// With no rules this yields an empty string.
        /// </summary>
        public string ValidationDescriptions => string.Join(System.Environment.NewLine, Validations.Select(v => v.Description));
    }
}
