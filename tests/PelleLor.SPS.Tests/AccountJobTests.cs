/*
 * Drives the whole app through AppSession, which turns device commands (type, tap, row, menu,
 * pull, y/n answers) into actions and returns the printed text and the screen. The tests then
 * check that text, and sometimes the server's in-memory Store. Each test opens its own session, so
 * the storage folder, the server and its tokens start fresh. Some tests also read static App
 * fields and DependencyService, which the app sets while it runs.
 */
using System.IO;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using Xamarin.Forms;
using Xunit;

namespace PelleLor.SPS.Tests
{
    public class AccountJobTests
    {
        /// <summary>
        /// Fetches the Store from the test server's service container so a test can check token and
        /// push-token state without going through the app.
        /// </summary>
        private static SpsApi.Store Store(AppSession session) => session.Server.Services.GetRequiredService<SpsApi.Store>();

        [Fact]
        public void StartShowsSignInWithoutAnAccountAndTheMenuWithOne()
        {
            // With start: false, the first Start() is the step under test: with no saved account
            // it must show Login, and after a sign-in a second Start must go straight to the
            // pending task list.
            using (var session = new AppSession(start: false))
            {
                Assert.Contains("=== Login ===", session.Start());
                session.SignIn("bob", "Bob#2024");
                Assert.Contains("=== My Pending Task(s) ===", session.Start());
                var menu = session.Do("menu");
                foreach (var text in new[] { "1.0.0", "Bob Lee", "My Pending Task(s)", "Change Password", "Log Out" })
                    Assert.Contains(text, menu);
            }
        }

        [Fact]
        public void SignInChecksTheFieldsAndThePasswordThenKeepsTheAccount()
        {
            using (var session = new AppSession())
            {
                // Empty fields must fail on the phone before any server call, which is why no
                // "Loading" may appear.
                var screen = session.Do("tap Sign In");
                Assert.Contains("The Username field is required.", screen);
                Assert.Contains("The Password field is required.", screen);
                Assert.DoesNotContain("Loading", screen);
                screen = session.SignIn(password: "wrong");
                Assert.Contains("Username or password incorrect, please retry.", screen);
                Assert.Contains("=== Login ===", screen);
                // The default account signs in and its pending task list shows 12 items; the
                // following Start proves the account was kept.
                Assert.Contains("Total Items: 12", session.SignIn());
                Assert.Contains("=== My Pending Task(s) ===", session.Start());
            }
        }

        [Fact]
        public void ForgotPasswordChecksTheAddressAndSendsTheLink()
        {
            using (var session = new AppSession())
            {
                session.Do("tap Forgot Password");
                // An address with no '@' is rejected as the user types, and Submit then does
                // nothing; a well-formed address that no user has is refused by the server,
                // because Store.ForgotPassword returns false for it.
                Assert.Contains("The email address is invalid.", session.Do("type EntryEmailAddress alice"));
                Assert.DoesNotContain("Loading", session.Do("tap Submit"));
                session.Do("type EntryEmailAddress nobody@pellelor.example");
                Assert.Contains("Your email address is invalid", session.Do("tap Submit"));
                session.Do("type EntryEmailAddress alice@pellelor.example");
                var screen = session.Do("tap Submit");
                Assert.Contains("Reset password link is sent", screen);
                Assert.Contains("=== Login ===", screen);
                session.Do("tap Forgot Password");
                Assert.Contains("=== Login ===", session.Do("tap Back to Sign In"));
            }
        }

        [Fact]
        public void ClearCacheRemovesTheDownloadsOnlyWhenConfirmedAndSignInDownloadsAgain()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                session.Do("menu");
                session.Do("row 3");
                session.Do("y");
                var images = Path.Combine(session.Folder, "Images");
                // The first Clear Cache is answered no, so the Images folder must keep its files.
                // Only the confirmed second attempt empties Images and Documents, and signing in
                // again downloads the images anew.
                session.Do("tap Clear Cache");
                session.Do("n");
                Assert.NotEmpty(Directory.GetFiles(images));
                session.Do("tap Clear Cache");
                Assert.Contains("Cache successfully cleared.", session.Do("y"));
                Assert.Empty(Directory.GetFiles(images));
                Assert.Empty(Directory.GetFiles(Path.Combine(session.Folder, "Documents")));
                Assert.Contains("Total Items: 12", session.SignIn());
                Assert.NotEmpty(Directory.GetFiles(images));
            }
        }

        [Fact]
        public void LogOutAsksThenRevokesTheTokensAndForgetsTheAccount()
        {
            using (var session = new AppSession())
            {
                session.SignIn("bob", "Bob#2024");
                // Keeps the refresh token from sign-in so the test can check afterwards that the
                // server no longer accepts it.
                var refreshToken = App.RefreshToken;
                session.Do("menu");
                session.Do("row 3");
                // Answering no to the logout question leaves the menu, with Log Out, on screen.
                Assert.Contains("Log Out", session.Do("n"));
                session.Do("row 3");
                Assert.Contains("=== Login ===", session.Do("y"));
                // Store.SignOut removed every token of the user, so the old refresh token no
                // longer maps to anyone.
                Assert.Null(Store(session).UserOfRefreshToken(refreshToken));
                Assert.Contains("=== Login ===", session.Start());
            }
        }

        [Fact]
        public void ChangePasswordChecksTheFieldsThenTheServerAndTheNewPasswordSignsIn()
        {
            using (var session = new AppSession())
            {
                session.SignIn("bob", "Bob#2024");
                session.Do("menu");
                session.Do("row 2");
                // Required-field and mismatch messages come from checks on the phone. "Current
                // password is incorrect." is the error list that Store.ChangePassword returns, so
                // that submit must reach the server.
                var screen = session.Do("tap Submit");
                Assert.Contains("Current password field is required.", screen);
                Assert.Contains("Confirm new password field is required.", screen);
                session.Do("type EntryCurrentPassword wrong");
                session.Do("type EntryNewPassword New#2025");
                session.Do("type EntryReenterPassword Other#2025");
                Assert.Contains("do not match", session.Do("tap Submit"));
                session.Do("type EntryNewPassword New#2025");
                session.Do("type EntryReenterPassword New#2025");
                Assert.Contains("Current password is incorrect.", session.Do("tap Submit"));
                session.Do("type EntryCurrentPassword Bob#2024");
                screen = session.Do("tap Submit");
                Assert.Contains("Password has been changed successfully", screen);
                Assert.Contains("=== Login ===", screen);
                // Store.ChangePassword replaced the stored password, so the old one is now
                // refused.
                Assert.Contains("Username or password incorrect", session.SignIn("bob", "Bob#2024"));
                Assert.Contains("=== My Pending Task(s) ===", session.SignIn("bob", "New#2025"));
            }
        }

        [Fact]
        public void AnExpiredAccessTokenIsRenewedAndARefusedRefreshTokenSendsBackToSignIn()
        {
            // With tokenSeconds: 1 the access token expires after one second. The 1100 ms sleep
            // passes that point, so the pull must renew the token. Store.Issue hands out a new
            // refresh token each time, and the test checks that the credential store saved it.
            using (var session = new AppSession(tokenSeconds: 1))
            {
                session.SignIn("bob", "Bob#2024");
                var refreshToken = App.RefreshToken;
                Thread.Sleep(1100);
                Assert.Contains("Total Items: 0", session.Do("pull"));
                Assert.NotEqual(refreshToken, App.RefreshToken);
                Assert.Equal(App.RefreshToken, DependencyService.Get<ICredential>().GetAccountInfo().refresh_token);

                // Revokes every token of the user on the server without the app knowing. After the
                // next expiry the refresh is refused, and the app must drop the account and go
                // back to Login, which Start then confirms.
                Store(session).SignOut(App.UserId, null);
                Thread.Sleep(1100);
                var screen = session.Do("pull");
                Assert.Contains("Your session has expired. Please login again.", screen);
                Assert.Contains("=== Login ===", screen);
                Assert.Contains("=== Login ===", session.Start());
            }
        }

        [Fact]
        public void APushTokenRaisedWhileSignedInIsStoredAndRegistered()
        {
            using (var session = new AppSession())
            {
                session.SignIn("bob", "Bob#2024");
                session.Start();
                var token = App.FirebaseToken;
                Assert.Equal(token, DependencyService.Get<ICredential>().GetFirebaseToken());
                // Registration with the server can finish after Start returns, so the test polls
                // the Store up to 100 times, 50 ms apart (about five seconds), before asserting.
                for (int i = 0; i < 100 && Store(session).UserOfPushToken(token) == null; i++)
                    Thread.Sleep(50);
                Assert.Equal(App.UserId, Store(session).UserOfPushToken(token));
            }
        }
    }
}
