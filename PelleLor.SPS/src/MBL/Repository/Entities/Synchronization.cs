using System;
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    /// <summary>
    /// Single row holding the time of the last completed assessment sync.
    /// </summary>
    public class Synchronization : RealmObject, IEntity
    {
        [PrimaryKey]
        public string Id { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public DateTimeOffset? LastSyncDate { get; set; }
    }
}
