/*
 * Describes an object whose validation errors are keyed by property name, each holding a read-only
 * list of messages, with an event raised whenever those errors change.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Validations
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    public interface IValidatableBase
    {
        bool IsValidationEnabled { get; set; }
        Validator Errors { get; }
        event System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
        ReadOnlyDictionary<string, ReadOnlyCollection<string>> GetAllErrors();
        bool ValidateProperties();
        void SetAllErrors(IDictionary<string, ReadOnlyCollection<string>> entityErrors);
    }
}
