/*
 * Holds an authentication outcome: the success flag, any error messages and the user's Guid.
 */
using System;
using System.Collections.Generic;

namespace PelleLor.SPS.MBL.ViewModels.Authenticate
{
    public class AuthResultViewModel
    {
        public bool Succeeded { get; set; }
        public IEnumerable<string> Errors { get; set; }
        public Guid UserId { get; set; }
    }
}
