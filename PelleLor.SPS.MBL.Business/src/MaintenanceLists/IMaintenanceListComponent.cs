namespace PelleLor.SPS.MBL.Business.MaintenanceLists
{
    using PelleLor.SPS.MBL.Repository.Entities;
    using PelleLor.SPS.MBL.XamarinFramework.Entities.Extra;

    using System.Collections.Generic;

    /// <summary>
    /// Interface IMaintenanceListComponent
    /// </summary>
    public interface IMaintenanceListComponent
    {
        /// <summary>
        /// Gets all users.
        /// </summary>
        /// <returns>IEnumerable&lt;UserProfile&gt;.</returns>
        IEnumerable<UserProfile> GetAllUsers();

        /// <summary>
        /// Gets the TSS reading type DDL.
        /// </summary>
        /// <returns>IEnumerable&lt;DropDownListItem&gt;.</returns>
        IEnumerable<DropDownListItem> GetTSSReadingTypeDDL();

        /// <summary>
        /// Gets the filtered location.
        /// </summary>
        /// <param name="assessmentScheduleId">The assessment schedule identifier.</param>
        /// <param name="currentLocationId">The current location identifier.</param>
        /// <returns>IEnumerable&lt;SPSLocation&gt;.</returns>
        IEnumerable<PelleLor.SPS.Repository.Entities.Maintenance.SPSLocation> GetFilteredLocation(string assessmentScheduleId, string currentLocationId);
    }
}
