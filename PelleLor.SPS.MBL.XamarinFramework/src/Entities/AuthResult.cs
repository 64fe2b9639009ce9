/*
 * Authentication outcome: a success flag, any error messages and the user's Guid id.
 */
using System;
using System.Collections.Generic;

namespace PelleLor.SPS.MBL.XamarinFramework.Entities
{
    public class AuthResult
    {
        public bool Succeeded { get; set; }
        public IEnumerable<string> Errors { get; set; }
        public Guid UserId { get; set; }
    }
}
