/*
 * Common record shape: a string Id, creation and modification offsets, and who made each change.
 */
using System;

namespace PelleLor.SPS.MBL.XamarinFramework.Repositories
{
    public interface IEntity
    {
        string Id { get; set; }
        DateTimeOffset CreatedOn { get; set; }
        DateTimeOffset ModifiedOn { get; set; }
        string CreatedBy { get; set; }
        string ModifiedBy { get; set; }
    }
}
