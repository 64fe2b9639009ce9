/*
 * Defines a Realm-persisted location record holding audit fields, a title, a pier number and
 * string ids that tie it to a work package and other maintenance records.
 */
using System;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Realms;

namespace PelleLor.SPS.Repository.Entities.Maintenance
{
    public class SPSLocation : RealmObject,IMaintenanceEntity
    {
        [Preserve]
        [PrimaryKey]
        public string Id{ get;set;}

        [Preserve]
        public DateTimeOffset CreatedOn{get;set;}

        [Preserve]
        public DateTimeOffset ModifiedOn{get;set;}

        [Preserve]
        public string CreatedBy{get;set;}

        [Preserve]
        public string ModifiedBy{get;set;}

        [Preserve]
        public string WorkPackage_Id {get;set;}

        [Preserve]
        public string Title {get;set;}

        /// <summary>
        /// Stored as a string, so pier numbers are kept exactly as given rather than as numbers.
        /// </summary>
        [Preserve]
        public string PierNo {get;set;}

        [Preserve]
        public string SPSLocation_MaintenanceListId {get;set;}

        [Preserve]
        public string MaintenanceListInstance_Id{ get; set;}
    }
}
