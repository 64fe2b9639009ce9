namespace PelleLor.SPS.MBL.Business.SyncMaintenanceLists
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface ISyncMaintenanceListComponent
    /// </summary>
    public interface ISyncMaintenanceListComponent
    {
        /// <summary>
        /// Adds the assessment maintenance lists.
        /// </summary>
        /// <param name="dict">The dictionary.</param>
        /// <param name="listUsedMaintenanceListInstanceId">The list used maintenance list instance identifier.</param>
        /// <returns>Task.</returns>
        Task AddAssessmentMaintenanceLists(Dictionary<string, string> dict, List<string> listUsedMaintenanceListInstanceId);
    }
}
