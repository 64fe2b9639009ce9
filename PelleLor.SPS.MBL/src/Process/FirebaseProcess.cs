/*
 * Registers a device push token for a user with the web API and returns the Guid the server sends
 * back. An ApiExecutor built from the app's access token posts a FirebaseToken that pairs the user
 * id with the token. The reply data is kept only on HTTP 200. Any exception, including a userId
 * that is not a valid Guid string, is swallowed.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using PelleLor.SPS.MBL.Managers;
using PelleLor.SPS.MBL.XamarinFramework.Entities;
using PelleLor.SPS.MBL.XamarinFramework.RestServices;

namespace PelleLor.SPS.MBL.Process
{
    public class FirebaseProcess
    {
        public async Task<Guid> RegisterFirebaseToken(string userId, string firebaseToken)
        {
            // new Guid() is Guid.Empty, so a failed request, a non-200 reply or a thrown exception
            // all return Guid.Empty.
            var serverGuid = new Guid();
            try
            {
                var apiExecutor = new ApiExecutor(Views.Shared.App.AccessToken, "application/json");

                var firebaseTokenWeb = new FirebaseToken
                {
                    UserProfile_Id = new Guid(userId),
                    RegistrationToken = firebaseToken
                };

                IHttpClientResponse<Guid> firebaseRegistration = await apiExecutor.ExecuteRequest<Guid>(HttpMethods.Post,
               "https://assessment-api.example/sps/api/Firebase/Register", firebaseTokenWeb);

                if (firebaseRegistration.StatusCode == HttpStatusCode.OK)
                {
                    serverGuid = firebaseRegistration.Data;
                }
            }
            catch (Exception)
            {
            }
            return serverGuid;
        }
    }
   
}
