/*
 * Defines two Realm-persisted entities: a user profile with contact, login and audit fields, and a
 * record joining a user to a role. Both refer to other records only through string id fields. The
 * list and object properties marked Ignored are not stored by Realm, so after loading they stay
 * null until code fills them.
 */
using System;
using System.Collections.Generic;
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    [Preserve(AllMembers = true)]
    public class UserProfile : RealmObject, IEntity
    {
        /// <summary>
        /// Realm allows only one stored object per Id value.
        /// </summary>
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
        public string Username { get; set; }

        [Preserve]
        public string FullName { get; set; }

        [Preserve]
        public string Email { get; set; }

        [Preserve]
        public string MobileNo { get; set; }

        [Preserve]
        public string OfficeNo { get; set; }

        [Preserve]
        public string Designation { get; set; }

        /// <summary>
        /// Nullable, so Realm can store an absent value instead of a default date.
        /// </summary>
        [Preserve]
        public DateTimeOffset? LastLogin { get; set; }

        [Preserve]
        public string AuthUser_Id { get; set; }

        [Preserve]
        public string Password { get; set; }

        /// <summary>
        /// Not persisted: this value exists only on the in-memory instance and is lost when the
        /// profile is read back from Realm.
        /// </summary>
        [Ignored]
        public string NewPassword { get; set; }

        [Ignored]
        public IList<UserRole> UserRole { get; set; }

        [Ignored]
        public IList<AssessmentSchedule> AssessmentSchedule { get; set; }

        [Ignored]
        public IList<AssessmentPlan> LeadAuditor { get; set; }

        [Ignored]
        public IList<LookupPlanAuditor> LookupPlanAuditor { get; set; }

        [Ignored]
        public IList<LookupPlanObserver> LookupPlanObserver { get; set; }

        [Ignored]
        public IList<LookupScheduleObserver> LookupScheduleObserver { get; set; }

        [Ignored]
        public IList<AssessmentClause> AssessmentClause { get; set; }
    }

    [Preserve(AllMembers = true)]
    public class UserRole : RealmObject, IEntity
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

        /// <summary>
        /// Each UserRole pairs one profile id with one role id, so a user with several roles has
        /// several of these records.
        /// </summary>
        [Preserve]
        public string UserProfile_Id { get; set; }

        [Preserve]
        public string Role_Id { get; set; }

        [Ignored]
        public UserProfile UserProfile { get; set; }

        [Ignored]
        public Role Role { get; set; }
    }

}
