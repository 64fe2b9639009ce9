/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; it adds no logic of
 * its own.
 */
using PelleLor.SPS.MBL.Repository;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelleLor.SPS.MBL.Views.AssessmentPlan
{       
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisplayPhoto : ContentPage
    {
        public DisplayPhoto()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
