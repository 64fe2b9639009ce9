/*
 * Persists in Realm an observer record tied to both an assessment plan and an assessment schedule
 * by id, carrying the observer's name and email and an EmailNotifier_Id string. Unlike the lookup
 * entities, it implements IAssessmentEntity.
 */
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Realms;
using System;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    public class TORTELIOObserver : RealmObject, IAssessmentEntity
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
        /// Realm stores neither navigation object, so only the two id strings persist.
        /// </summary>
        [Ignored]
        public AssessmentPlan AssessmentPlan { get; set; }

        [Preserve]
        public string AssessmentSchedule_Id { get; set; }

        [Ignored]
        public AssessmentSchedule AssessmentSchedule { get; set; }

        [Preserve]
        public string Name { get; set; }

        [Preserve]
        public string Email { get; set; }

        [Preserve]
        public string EmailNotifier_Id { get; set; }
    }
}
