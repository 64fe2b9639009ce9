/*
 * Stores one email notification recipient as a Realm object: a name, address and role tied to a
 * work package by its id, plus audit fields and an active flag.
 */
using System;
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;

namespace PelleLor.SPS.MBL.Repository.Entities.Maintenance
{
    [Preserve(AllMembers = true)]
    public class EmailNotifier : RealmObject, IEntity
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
        /// The work package is held as a plain string id, not a Realm link, so Realm does not check
        /// that the work package exists.
        /// </summary>
        [Preserve]
        public string WorkPackage_Id { get; set; }

        [Preserve]
        public string Name { get; set; }

        [Preserve]
        public string Email { get; set; }

        [Preserve]
        public string Role { get; set; }

        [Preserve]
        public bool Active { get; set; }
    }

}
