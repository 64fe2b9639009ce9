/*
 * Read access to maintenance list data: SPS locations, criteria, clauses, visual inspections and
 * references. Lookups other than FindSPSLocation filter by a maintenance list instance id plus one
 * parent id, such as a work package, assessment type, criteria or clause. Results come back as
 * List, not a live query.
 */
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.Entities.Maintenance;
using PelleLor.SPS.Repository.Entities.Maintenance;
using Realms;
using System.Collections.Generic;

namespace PelleLor.SPS.MBL.Repository.Repositories.MaintenanceLists
{
    public interface IMaintenanceListRepository
    {
        SPSLocation FindSPSLocation(string locationId);
        List<SPSLocation> GetSPSLocations(string maintenanceListInstanceId, string workPackageId);

        List<Criteria> GetCriterias(string maintenanceListInstanceId, string assessmentTypeId);

        List<Clause> GetClauses(string maintenanceListInstanceId, string criteriaId);

        List<VisualInspection> GetVisualInspections(string maintenanceListInstanceId, string clauseId);
        List<Reference> GetReferences(string maintenanceListInstanceId, string clauseId);

    }
}
