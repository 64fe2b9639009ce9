/*
 * Describes a reference attached to an assessment clause, which Realm stores under a string key,
 * with a name, a URL and a local reference string.
 */
using System;
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    public class AssessmentClauseReference : RealmObject, IEntity
    {
        [PrimaryKey]
        public string Id { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string AssessmentClause_id { get; set; }
        public string AssessmentPlan_Id { get; set; }
        /// <summary>
        /// Realm does not persist this member; the stored link is the AssessmentClause_id string.
        /// </summary>
        [Ignored]
        public AssessmentClause AssessmentClause { get; set; }
        public string ReferenceName { get; set; }
        public string ReferenceUrl { get; set; }
        public string LocalReference { get; set; }
    }
}
