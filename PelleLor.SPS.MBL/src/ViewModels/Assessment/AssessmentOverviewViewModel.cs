/*
 * Declares an overview view model with no state and an empty constructor.
 */
namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class AssessmentOverviewViewModel
    {
        public AssessmentOverviewViewModel()
        {

        }
    }
}
