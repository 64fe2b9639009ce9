/*
 * Pairs a user profile Guid with a Firebase registration token string.
 */
using System;

namespace PelleLor.SPS.MBL.XamarinFramework.Entities
{
    public class FirebaseToken
    {
        public Guid UserProfile_Id { get; set; }
        public string RegistrationToken { get; set; }
    }
}
