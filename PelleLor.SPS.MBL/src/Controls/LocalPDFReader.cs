/*
 * A WebView subclass that carries a bindable Path string, empty by default and bound one way; the
 * class itself loads nothing from it.
 */
using Xamarin.Forms;
using System.IO;

namespace PelleLor.SPS.MBL.Controls
{
    public class LocalPDFReader : WebView
    {
        public static readonly BindableProperty PathProperty =
          BindableProperty.Create("Path", typeof(string), typeof(LocalPDFReader), string.Empty, BindingMode.OneWay);

        public string Path
        {
            get { return (string)GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }
    }
}
