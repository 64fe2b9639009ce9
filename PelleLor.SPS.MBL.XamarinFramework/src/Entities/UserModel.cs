/*
 * User details together with current and new passwords and a reset token. Id is a string while
 * UserProfileId is a Guid.
 */
using System;

namespace PelleLor.SPS.MBL.XamarinFramework.Entities
{
    public class UserModel
    {
        public string FullName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        public string NewPassword { get; set; }
        public string Id { get; set; }
        public string ResetToken { get; set; }
        public Guid UserProfileId { get; set; }
    }
}
