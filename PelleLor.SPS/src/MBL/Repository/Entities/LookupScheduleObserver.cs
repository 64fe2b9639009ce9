/*
 * Persists in Realm an observer link between an assessment schedule, not a plan, and a user
 * profile, kept as id strings with audit fields.
 */
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Realms;
using System;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    public class LookupScheduleObserver : RealmObject, IEntity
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
        public string AssessmentSchedule_Id { get; set; }

        /// <summary>
        /// Because of [Ignored], Realm neither saves nor loads this object, and only
        /// AssessmentSchedule_Id survives a round trip.
        /// </summary>
        [Ignored]
        public AssessmentSchedule AssessmentSchedule { get; set; }

        [Preserve]
        public string UserProfile_Id { get; set; }

        [Ignored]
        public UserProfile UserProfile { get; set; }
    }
}
