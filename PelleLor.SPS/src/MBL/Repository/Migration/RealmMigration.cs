/*
 * Receives Realm's migration callback along with the schema version stored on disk.
 */
using Realms;

namespace PelleLor.SPS.MBL.Repository.Migration
{
    public static class RealmMigration
    {
        public static void Migration(Realms.Migration migration, ulong oldSchemaVersion)
        {
        }
    }
}
