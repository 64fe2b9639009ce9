/*
 * Holds the login form's user name and password as required, validatable properties, and exposes
 * the app version for display.
 */
using PelleLor.SPS.MBL.XamarinFramework.Validations;
using PelleLor.SPS.MBL.Views.Shared;
using System.ComponentModel.DataAnnotations;

namespace PelleLor.SPS.MBL.ViewModels
{
    public class LoginViewModel : ValidatableBase
    {
        private string _userName;

        /// <summary>
        /// The Required attribute marks the value as mandatory for the data-annotation validation
        /// used through ValidatableBase.
        /// </summary>
        [Required]
        public string Username
        {
            get
            {
                return _userName;
            }
            set
            {
                // SetProperty stores the value through the base class, which also raises the
                // property change.
                SetProperty(ref _userName, value);
            }
        }

        private string _password;
        [Required]
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                SetProperty(ref _password, value);
            }
        }

        /// <summary>
        /// The version is read from App on every access.
        /// </summary>
        public string Version { get { return App.Version; } }

        public LoginViewModel()
        {
        }
    }
}
