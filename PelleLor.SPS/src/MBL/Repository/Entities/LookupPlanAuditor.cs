/*
 * Persists in Realm a link between an assessment plan and a user profile, stored only as their id
 * strings, with creation and change audit fields.
 */
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Realms;
using System;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    public class LookupPlanAuditor : RealmObject, IEntity
    {
        [PrimaryKey]
        [Preserve]
        public string Id { get; set; }

        [Preserve]
        public DateTimeOffset CreatedOn { get; set; }

        [Preserve]
        public DateTimeOffset ModifiedOn { get; set; }

        [Preserve]
        public string CreatedBy { get; set; }

        [Preserve]
        public string ModifiedBy { get; set; }

        [Preserve]
        public string AssessmentPlan_Id { get; set; }

        /// <summary>
        /// Not stored by Realm, so it stays unset after loading until code looks up the plan by
        /// AssessmentPlan_Id.
        /// </summary>
        [Ignored]
        public AssessmentPlan AssessmentPlan { get; set; }

        [Preserve]
        public string UserProfile_Id { get; set; }

        [Ignored]
        public UserProfile UserProfile { get; set; }
    }
}
