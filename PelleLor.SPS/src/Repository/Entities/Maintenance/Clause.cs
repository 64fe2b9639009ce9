/*
 * Defines a Realm-persisted clause record that carries audit fields, a title, an optional order
 * and string ids tying it to other maintenance records, plus a direct link to a Criteria object.
 */
using System;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Realms;

namespace PelleLor.SPS.Repository.Entities.Maintenance
{
    public class Clause : RealmObject,IMaintenanceEntity
    {
        [PrimaryKey]
        [Preserve]
        public string Id {get;set;}

        [Preserve]
        public DateTimeOffset CreatedOn{get;set;}

        [Preserve]
        public DateTimeOffset ModifiedOn{get;set;}

        [Preserve]
        public string CreatedBy{get;set;}

        [Preserve]
        public string ModifiedBy{get;set;}

        [Preserve]
        public string Criteria_Id {get;set;}

        /// <summary>
        /// A Realm link to a Criteria object, stored separately from the Criteria_Id string.
        /// </summary>
        [Preserve]
        public Criteria Criteria { get; set; }

        [Preserve]
        public string Title {get;set;}

        [Preserve]
        public int? Order {get;set;}

        [Preserve]
        public string Clause_MaintenanceListId {get;set;}

        [Preserve]
        public string MaintenanceListInstance_Id{get;set;}
    }
}
