/*
 * Describes a named visual inspection under an assessment clause, which Realm stores under a
 * string key, typed as IAssessmentEntity.
 */
using System;
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    public class AssessmentClauseVisualInspection : RealmObject, IAssessmentEntity
    {
        [PrimaryKey]
        public string Id { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string VisualInspectionName { get; set; }
        public string AssessmentClause_id { get; set; }
        public string AssessmentPlan_Id { get; set; }
        /// <summary>
        /// Realm skips this member, so the clause link persists only as AssessmentClause_id.
        /// </summary>
        [Ignored]
        public AssessmentClause AssessmentClause { get; set; }
    }
}
