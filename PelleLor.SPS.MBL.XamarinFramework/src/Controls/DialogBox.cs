/*
 * Thin wrappers over Acr.UserDialogs. Each one first hides any loading indicator, then shows an
 * alert or a two-button confirmation with the given title and text.
 */
using Acr.UserDialogs;
using System;
using System.Threading.Tasks;

namespace PelleLor.SPS.MBL.XamarinFramework.Controls
{
    public static class DialogBox
    {
        public static void Alert(string title, string message, Exception ex = null, string buttonText = "OK")
        {
            // Interpolating the exception calls its ToString, so its type, message and stack trace
            // are appended after a blank line.
            if (ex != null) message += $"\n\nError details:\n\n{ex}";

            UserDialogs.Instance.HideLoading();

            UserDialogs.Instance.Alert(message, title, buttonText);
        }

        public static async Task AlertAsync(string title, string message, Exception ex = null, string buttonText = "OK")
        {
            if (ex != null) message += $"\n\nError details:\n\n{ex}";

            UserDialogs.Instance.HideLoading();

            await UserDialogs.Instance.AlertAsync(message, title, buttonText);
        }

        /// <summary>
        /// Returns the UserDialogs result, which is true when the confirm button is tapped.
        /// </summary>
        public async static Task<bool> ConfirmAsync(string title, string message, string buttonConfirmText = "OK", string buttonCancelText = "Cancel")
        {
            UserDialogs.Instance.HideLoading();

            return await UserDialogs.Instance.ConfirmAsync(message, title, buttonConfirmText, buttonCancelText);
        }
    }
}
