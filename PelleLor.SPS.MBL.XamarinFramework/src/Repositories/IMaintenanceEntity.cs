/*
 * Entity tied to a maintenance list instance by its string id.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Repositories
{
    public interface IMaintenanceEntity : IEntity
    {
        string MaintenanceListInstance_Id { get; set; }
    }
}
