/*
 * Entity tied to an assessment plan through its string plan id.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Repositories
{
    public interface IAssessmentEntity : IEntity
    {
        string AssessmentPlan_Id { get; set; }
    }
}
