/*
 * Holds the email address entered for a password reset and checks it with a regular-expression
 * attribute.
 */
using System.ComponentModel.DataAnnotations;

using PelleLor.SPS.MBL.XamarinFramework.Validations;

namespace PelleLor.SPS.MBL.ViewModels.Authenticate
{
    public class ForgotPasswordViewModel : ValidatableBase
    {
        private string _EmailAddress;
        [RegularExpression(@"^[a-zA-Z0-9_\+-]+(\.[a-zA-Z0-9_\+-]+)*@[a-zA-Z0-9-]+(\.[a-zA-Z0-9]+)*\.([a-zA-Z]{2,})$", ErrorMessage = "The email address is invalid.")]
        public string EmailAddress
        {
            get { return _EmailAddress; }
            set { SetProperty(ref _EmailAddress, value); }
        }
    }
}
