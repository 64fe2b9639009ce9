/*
 * Sends account requests to the web API. ForgotPasswordAsync posts the user model with a null
 * token and turns a 404 into RecordNotFoundException and any other non-200 into a general
 * Exception. ChangePassword posts with App.AccessToken. On 200 it copies the server's Succeeded,
 * Errors and UserId into an AuthResultViewModel. Any other status returns null instead of
 * throwing.
 */
using PelleLor.SPS.MBL.Managers;
using PelleLor.SPS.MBL.ViewModels.Authenticate;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Entities;
using PelleLor.SPS.MBL.XamarinFramework.Exceptions;
using PelleLor.SPS.MBL.XamarinFramework.RestServices;
using System;
using System.Net;
using System.Threading.Tasks;

namespace PelleLor.SPS.MBL.Process
{
    public class UserControllerProcess
    {

        public async Task ForgotPasswordAsync(UserModel userModel)
        {
            // Built with a null token, unlike ChangePassword, which passes App.AccessToken.
            ApiExecutor apiExecutor = new ApiExecutor(null, "application/json");

            IHttpClientResponse<string> forgotPasswordPost = await apiExecutor.ExecuteRequest<string>(HttpMethods.Post,
                "https://assessment-api.example/sps/api/Account/ForgotPassword", userModel);

            if (forgotPasswordPost.StatusCode == HttpStatusCode.NotFound)
            {
                // Not-found gets its own exception type, so callers can tell it apart from other
                // failures; 200 returns normally.
                throw new RecordNotFoundException();
            }
            else if (forgotPasswordPost.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception($"UserControllerProcess - ForgotPasswordAsync: {forgotPasswordPost.Description}");
            }

        }

        public async Task<AuthResultViewModel> ChangePassword(UserModel userModel)
        {
            AuthResultViewModel authResult = null;
            ApiExecutor apiExecutor = new ApiExecutor(App.AccessToken, "application/json");

            IHttpClientResponse<XamarinFramework.Entities.AuthResult> changePasswordResponse = await apiExecutor.ExecuteRequest<XamarinFramework.Entities.AuthResult>(HttpMethods.Post,
                "https://assessment-api.example/sps/api/Account/ChangeUserPassword", userModel);

            if (changePasswordResponse.StatusCode == HttpStatusCode.OK)
            {
                authResult = new AuthResultViewModel()
                {
                    Succeeded = changePasswordResponse.Data.Succeeded,
                    Errors = changePasswordResponse.Data.Errors,
                    UserId = changePasswordResponse.Data.UserId
                };
            }

            // Null whenever the status was not 200, so callers must check for null before reading
            // Succeeded.
            return authResult;
        }
    }
}
