namespace PelleLor.SPS.MBL.XamarinFramework.Enums
{
    /// <summary>
    /// Which navigation call to make after an action.
    /// </summary>
    public enum NavigationMethod
    {
        PopAsync,
        PopToDestinationAsync,
        PopToRootAsync,
        PushAsync,
        // The names App.NavigatePage branches on, and the names its callers pass.
        CurrentPage = PopAsync,
        Destination = PopToDestinationAsync,
        PushPage = PushAsync,
        TopPage,
        NavigationSetPage = TopPage,
        NavigationPush = PushPage,
        NavigationReplace = Destination,
        Push = PushPage,
        Forward = PushPage,
        PopToRoot = TopPage,
        PopModal = CurrentPage
    }
}
