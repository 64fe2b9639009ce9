namespace PelleLor.SPS.MBL.Business.Lookups
{
    using PelleLor.SPS.MBL.Repository.Entities.Maintenance;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interface ILookupComponent
    /// </summary>
    public interface ILookupComponent
    {
        /// <summary>
        /// Updates the pdp representatives.
        /// </summary>
        /// <param name="assessmentPlanId">The assessment plan identifier.</param>
        /// <param name="assessmentScheduleId">The assessment schedule identifier.</param>
        /// <param name="listSelectedPDPRepresentatives">The list selected pdp representatives.</param>
        /// <returns>System.Boolean.</returns>
        bool UpdatePDPRepresentatives(string assessmentPlanId, string assessmentScheduleId, List<string> listSelectedPDPRepresentatives);
    }
}
