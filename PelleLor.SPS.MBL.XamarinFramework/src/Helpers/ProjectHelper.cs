/*
 * Static helpers for network checks, URL validation and a text-driven autocomplete list. The
 * network path runs from CheckNetwork into DoIHaveInternet, which prefers the connectivity plugin
 * and falls back to the platform INetworkConnection service. The autocomplete methods keep no
 * state of their own: the caller passes its fields by ref. On each text change,
 * AutoCompleteHideShow decides whether to hide the list, show the matches, or show a single
 * placeholder row, using the Show and Hide helpers.
 */
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using PelleLor.SPS.MBL.XamarinFramework.Entities.Extra.Interfaces;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.XamarinFramework.Helpers
{
    public class ProjectHelper
    {
        public static bool HasNetworkConnection()
        {
            return DependencyService.Get<INetworkConnection>().HasNetworkConnection();
        }

        public static async Task<bool> CheckNetwork(bool showAlert = true)
        {
            var hasNetwork = await DoIHaveInternet();

            if (!hasNetwork && showAlert)
                await DialogBox.AlertAsync("Internet Unavailable", "Opps! No internet connection. Please turn on Mobile Wifi or Mobile Data to proceed.");

            return hasNetwork;
        }

        public static async Task<bool> DoIHaveInternet()
        {
            if (!CrossConnectivity.IsSupported)
                return HasNetworkConnection();

            // The plugin instance is shared, so it is used here and not disposed.
            var connectivity = CrossConnectivity.Current;
            // Being connected is not enough: a reach of this host on port 80 within a 1500 ms
            // timeout must also succeed. This check is awaited even when IsConnected is false.
            var remoteReachable = await connectivity.IsRemoteReachable("www.google.com", 80, 1500);

            return connectivity.IsConnected && remoteReachable;
        }

        public static bool IsValidUrl(string url)
        {
            Uri uriResult;
            // Only absolute URIs pass, so a relative route such as "api/Token" returns false; a
            // null url also returns false.
            return Uri.TryCreate(url, UriKind.Absolute, out uriResult);
        }

        public static void AutoCompleteHideShow<T, E>(TextChangedEventArgs e, ref bool isValueSelected, ref E selectedValue, List<T> allValue,
            ref List<T> availableValueToSelect, Func<T, bool> searchWildCardPredicate, ref bool isSelectionContainerVisible,
            ref double selectionContainerHeight, double rowHeight, string emptyMessage = "") where T : ISelectMultiple, new()
        {
            // Text set to null counts as empty.
            var value = e.NewTextValue ?? string.Empty;

            // Fewer than three characters clears the selection and hides the list. With three or
            // more characters and isValueSelected set, the change is treated as coming from a
            // pick: the flag is reset, selectedValue is kept and the list is hidden once.
            if (isValueSelected || value.Length < 3)
            {
                if (value.Length < 3)
                    selectedValue = default(E);
                else
                    isValueSelected = false;

                HideLocationAutoComplete<T>(ref availableValueToSelect, ref isSelectionContainerVisible, ref selectionContainerHeight, rowHeight);
            }
            else
            {
                selectedValue = default(E);

                // Otherwise the previous selection is dropped and allValue is filtered. For
                // example, 4 matches with rowHeight 40 give a visible container 160 high, while 0
                // matches show one placeholder row 40 high.
                availableValueToSelect = allValue.Where(searchWildCardPredicate).ToList();
                if (availableValueToSelect.Count() > 0)
                {
                    ShowLocationAutoComplete<T>(ref availableValueToSelect, ref isSelectionContainerVisible, ref selectionContainerHeight, rowHeight);
                }
                else
                {
                    HideLocationAutoComplete<T>(ref availableValueToSelect, ref isSelectionContainerVisible, ref selectionContainerHeight, rowHeight, emptyMessage, true);
                }
            }

        }

        public static void ShowLocationAutoComplete<T>(ref List<T> availableValueToSelect, ref bool isSelectionContainerVisible, ref double selectionContainerHeight, double rowHeight) where T : ISelectMultiple, new()
        {
            isSelectionContainerVisible = true;
            selectionContainerHeight = availableValueToSelect.Count() * rowHeight;
        }

        public static void HideLocationAutoComplete<T>(ref List<T> availableValueToSelect, ref bool isSelectionContainerVisible, ref double selectionContainerHeight, double rowHeight, string emptyMessage = "", bool showEmptyMessage = false) where T : ISelectMultiple, new()
        {
            if (showEmptyMessage)
            {
                // Without an emptyMessage the row reads "No location available".
                availableValueToSelect = new List<T>()
                {
                    new T() { Value = string.Empty, Text = string.IsNullOrEmpty(emptyMessage) ? "No location available" : emptyMessage }
                };
                // The placeholder row has an empty Value, which lets callers tell it apart from a
                // real match.
                ShowLocationAutoComplete<T>(ref availableValueToSelect, ref isSelectionContainerVisible, ref selectionContainerHeight, rowHeight);
            }
            else
            {
                availableValueToSelect = new List<T>();
                isSelectionContainerVisible = false;
                selectionContainerHeight = 0;
            }
        }
    }
}
