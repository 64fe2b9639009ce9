/*
 * Derived classes set properties through SetProperty, which stores the value, raises
 * PropertyChanged and then asks the Validator built in the constructor to check that property. The
 * Validator holds every error. ErrorsChanged subscriptions pass straight through to it, so their
 * sender is this object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PelleLor.SPS.MBL.XamarinFramework.Validations
{
    /// <summary>
    /// A bindable object whose properties are checked against their DataAnnotations rules as they
    /// are set, and all at once by ValidateProperties.
    /// </summary>
    public class ValidatableBase : IValidatableBase, INotifyPropertyChanged
    {
        public ValidatableBase()
        {
            Errors = new Validator(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
        {
            add { Errors.ErrorsChanged += value; }
            remove { Errors.ErrorsChanged -= value; }
        }

        /// <summary>
        /// Turning this off stops only the check made on each set; ValidateProperties still checks
        /// everything.
        /// </summary>
        public bool IsValidationEnabled { get; set; } = true;

        public Validator Errors { get; }

        public ReadOnlyDictionary<string, ReadOnlyCollection<string>> GetAllErrors() => Errors.GetAllErrors();

        public bool ValidateProperties() => Errors.ValidateProperties();

        public void SetAllErrors(IDictionary<string, ReadOnlyCollection<string>> entityErrors) => Errors.SetAllErrors(entityErrors);

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // An equal value changes nothing, raises no event and triggers no new validation, so
            // the method returns false.
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            // The change is announced before validation, so handlers see the new value with the
            // old errors.
            OnPropertyChanged(propertyName);
            if (IsValidationEnabled)
                Errors.ValidateProperty(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
