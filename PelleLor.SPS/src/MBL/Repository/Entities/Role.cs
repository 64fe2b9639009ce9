using Realms;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    /// <summary>
    /// Listed in the schema only; no member of it is read anywhere.
    /// </summary>
    public class Role : RealmObject
    {
    }
}
