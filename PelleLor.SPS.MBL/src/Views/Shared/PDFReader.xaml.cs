/*
 * Shows a local PDF as a titled page. The constructor only stores the path; the viewer is built
 * when the page appears.
 */
namespace PelleLor.SPS.MBL.Views.Shared
{
    using PelleLor.SPS.MBL.Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFReader : ContentPage
    {
        #region -- Private Property --
        string _path { get; set; }
        #endregion
       
        #region -- Constructor --
        public PDFReader(string title, string path)
        {
            InitializeComponent();
            Title = title;
            _path = path;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A fresh viewer replaces Content on every appearance, so coming back to this page
            // rebuilds the view from the stored path.
            Content = new LocalPDFReader
            {
                Path = _path
            };
        }
        #endregion
    }
}
