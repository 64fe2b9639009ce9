using System;
using System.Collections.Generic;
using PelleLor.SPS.MBL.Repository.Entities.Maintenance;
using PelleLor.SPS.MBL.Repository.Repositories.MaintenanceLists;
using PelleLor.SPS.Repository.Entities.Maintenance;

namespace PelleLor.SPS.MBL.Repository.Repositories
{
    /// <summary>
    /// Read-only lookups in the synced maintenance lists; ids are compared ignoring case.
    /// </summary>
    public class MaintenanceListRepository : Repository, IMaintenanceListRepository
    {
        /// <summary>
        /// This looks up by primary key, so unlike the lists below, the id's case must match
        /// exactly.
        /// </summary>
        public SPSLocation FindSPSLocation(string locationId)
        {
            return FindBy<SPSLocation>(locationId);
        }

        /// <summary>
        /// Returns an empty list, not null, when nothing matches.
        /// </summary>
        public List<SPSLocation> GetSPSLocations(string maintenanceListInstanceId, string workPackageId)
        {
            // Both ids compare ignoring case, so "ABC" and "abc" select the same rows.
            return Get<SPSLocation>(x => x.MaintenanceListInstance_Id.Equals(maintenanceListInstanceId, StringComparison.OrdinalIgnoreCase) && x.WorkPackage_Id.Equals(workPackageId, StringComparison.OrdinalIgnoreCase));
        }

        public List<Criteria> GetCriterias(string maintenanceListInstanceId, string assessmentTypeId)
        {
            return Get<Criteria>(x => x.MaintenanceListInstance_Id.Equals(maintenanceListInstanceId, StringComparison.OrdinalIgnoreCase) && x.AssessmentType_Id.Equals(assessmentTypeId, StringComparison.OrdinalIgnoreCase));
        }

        public List<Clause> GetClauses(string maintenanceListInstanceId, string criteriaId)
        {
            return Get<Clause>(x => x.MaintenanceListInstance_Id.Equals(maintenanceListInstanceId, StringComparison.OrdinalIgnoreCase) && x.Criteria_Id.Equals(criteriaId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Inspections are also filtered by list instance, so the same clause id under another
        /// instance is left out.
        /// </summary>
        public List<VisualInspection> GetVisualInspections(string maintenanceListInstanceId, string clauseId)
        {
            return Get<VisualInspection>(x => x.MaintenanceListInstance_Id.Equals(maintenanceListInstanceId, StringComparison.OrdinalIgnoreCase) && x.Clause_Id.Equals(clauseId, StringComparison.OrdinalIgnoreCase));
        }

        public List<Reference> GetReferences(string maintenanceListInstanceId, string clauseId)
        {
            return Get<Reference>(x => x.MaintenanceListInstance_Id.Equals(maintenanceListInstanceId, StringComparison.OrdinalIgnoreCase) && x.Clause_Id.Equals(clauseId, StringComparison.OrdinalIgnoreCase));
        }
    }
}
