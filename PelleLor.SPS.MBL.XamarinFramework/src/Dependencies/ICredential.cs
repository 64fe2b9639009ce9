/*
 * Platform contract to save, read and delete the signed-in account's token data, and, separately,
 * a Firebase token.
 */
using PelleLor.SPS.MBL.XamarinFramework.Entities;

namespace PelleLor.SPS.MBL.XamarinFramework.Dependencies
{
    public interface ICredential
    {
        void SaveAccountInfo(TokenResponse tokenResponse);
        TokenResponse GetAccountInfo();
        void DeleteAccountInfo();
        void SaveFirebaseToken(string token);
        string GetFirebaseToken();
        void DeleteFirebaseToken();
    }
}
