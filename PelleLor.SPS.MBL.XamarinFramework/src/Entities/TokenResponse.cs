/*
 * Account token data with the OAuth 2.0 response fields access_token, token_type, expires_in and
 * refresh_token, plus profile fields. Issue and expiry times are held as long values and turned
 * into dates when read.
 */
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using System;

namespace PelleLor.SPS.MBL.XamarinFramework.Entities
{
    public class TokenResponse
    {
        private DateTime? _issueOn;
        private DateTime? _expiresOn;

        public Guid Id { get; set; }
        public string Username { get; set; }
        public string FullName { get; set; }
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public string MobileNo { get; set; }
        public string Designation { get; set; }
        public string RoleId { get; set; }
        public string Roles { get; set; }
        public long IssuedOnTimeSpan { get; set; }
        public long ExpiresOnTimeSpan { get; set; }

        public DateTime? IssuedOn {
            get
            {
                // Converts through the ToDateTime extension only when the stored number is
                // positive, and caches the result. Otherwise it returns the last cached date,
                // which is null on a new object: IssuedOnTimeSpan = 0 yields null.
                if (IssuedOnTimeSpan > 0)
                    _issueOn = IssuedOnTimeSpan.ToDateTime();
                return _issueOn;
            }
        }

        public DateTime? ExpiresOn{
            get
            {
                // Same rule as IssuedOn: a positive ExpiresOnTimeSpan is converted, otherwise the
                // last converted value or null is returned.
                if (ExpiresOnTimeSpan > 0)
                    _expiresOn = ExpiresOnTimeSpan.ToDateTime();
                return _expiresOn;
            }
        }
        public string refresh_token { get; set; }
        public string Privileges { get; set; }
    }
}
