/*
 * ValidateProperty finds a property by reflection, runs the DataAnnotations check on its current
 * value and hands the messages to SetErrors. SetErrors is the only method that changes the error
 * store, and it raises both events when a property's text changes. ValidateProperties repeats the
 * check for every non-indexed property, and SetAllErrors replaces the store with errors that come
 * from elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace PelleLor.SPS.MBL.XamarinFramework.Validations
{
    /// <summary>
    /// Checks an entity's DataAnnotations rules and keeps the errors by property name; the indexer
    /// gives a property's error text, empty when it is valid.
    /// </summary>
    public class Validator : INotifyPropertyChanged
    {
        private readonly object _entity;
        /// <summary>
        /// A property has an entry only while it has errors, because SetErrors removes empty lists.
        /// </summary>
        private readonly Dictionary<string, ReadOnlyCollection<string>> _errors = new Dictionary<string, ReadOnlyCollection<string>>();

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public Validator(object entity)
        {
            _entity = entity;
        }

        /// <summary>
        /// Messages are joined by new lines, which FirstErrorConverter splits to show the first
        /// one.
        /// </summary>
        public string this[string propertyName] =>
            _errors.TryGetValue(propertyName, out var errors) ? string.Join(Environment.NewLine, errors) : string.Empty;

        public ReadOnlyDictionary<string, ReadOnlyCollection<string>> GetAllErrors() =>
            new ReadOnlyDictionary<string, ReadOnlyCollection<string>>(_errors);

        public bool ValidateProperty(string propertyName)
        {
            var property = _entity.GetType().GetRuntimeProperty(propertyName);
            // An unknown name, or a property without validation attributes, counts as valid and
            // leaves any stored errors as they were.
            if (property == null || !property.GetCustomAttributes<ValidationAttribute>().Any())
                return true;

            var context = new ValidationContext(_entity) { MemberName = propertyName };
            var display = property.GetCustomAttribute<DisplayAttribute>();
            // A DisplayAttribute name replaces the property name in the error messages.
            if (display?.Name != null)
                context.DisplayName = display.Name;

            var results = new List<ValidationResult>();
            var isValid = System.ComponentModel.DataAnnotations.Validator.TryValidateProperty(property.GetValue(_entity), context, results);
            SetErrors(propertyName, results.Select(x => x.ErrorMessage).ToList());
            return isValid;
        }

        public bool ValidateProperties()
        {
            var isValid = true;
            // &= keeps going after a failure, so every property records its errors; indexers are
            // skipped because reading them needs index arguments.
            foreach (var property in _entity.GetType().GetRuntimeProperties().Where(x => x.GetIndexParameters().Length == 0))
                isValid &= ValidateProperty(property.Name);
            return isValid;
        }

        public void SetAllErrors(IDictionary<string, ReadOnlyCollection<string>> entityErrors)
        {
            // Names missing from the new set are cleared first; ToList copies the keys because
            // SetErrors removes entries from the dictionary being walked.
            foreach (var name in _errors.Keys.Except(entityErrors.Keys).ToList())
                SetErrors(name, new List<string>());
            foreach (var error in entityErrors)
                SetErrors(error.Key, error.Value.ToList());
        }

        private void SetErrors(string propertyName, List<string> errors)
        {
            var old = this[propertyName];
            if (errors.Count == 0)
                _errors.Remove(propertyName);
            else
                _errors[propertyName] = errors.AsReadOnly();

            // The joined texts are compared, so setting the same messages again raises nothing.
            if (old != this[propertyName])
            {
                // Bindings to an indexer listen for the name Item[...], so a binding on
                // Errors[Name] refreshes.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs($"Item[{propertyName}]"));
                ErrorsChanged?.Invoke(_entity, new DataErrorsChangedEventArgs(propertyName));
            }
        }
    }
}
