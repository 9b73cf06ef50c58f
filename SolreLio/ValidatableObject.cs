/*
 * Holds a value with a list of rules. Each assignment runs an optional callback and signals that
 * IsValid may have changed. IsValid runs every rule again on each read.
 */
using System.Collections.Generic;
using System.Linq;

namespace SolreLio
{
    public class ValidatableObject<T> : ViewModels.BaseViewModel
    {
        T value;
        /// <summary>
        /// Each assignment runs the callback and tells the view that IsValid may have changed.
        /// </summary>
        public T Value
        {
            get => value;
            set
            {
                this.value = value;
                OnValueChanged();
                OnPropertyChanged(nameof(IsValid));
            }
        }
        readonly System.Action propertyChangedCallback;
        void OnValueChanged()
        {
            propertyChangedCallback?.Invoke();
        }
        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        /// <summary>
        /// Adding rules to Validations later raises no change notice for IsValid.
        /// </summary>
        public ValidatableObject(System.Action propertyChangedCallback = null, params IValidationRule<T>[] validations)
        {
            this.propertyChangedCallback = propertyChangedCallback;
            foreach (var validation in validations)
                Validations.Add(validation);
        }

        /// <summary>
        /// With no rules, TrueForAll returns true.
        /// </summary>
        public bool IsValid => Validations.TrueForAll(v => v.Validate(Value));
        /// <summary>
        /// Joins the descriptions of all rules, passing or failing, one per line.
        /// </summary>
        public string ValidationDescriptions => string.Join(System.Environment.NewLine, Validations.Select(v => v.Description));
    }
}
