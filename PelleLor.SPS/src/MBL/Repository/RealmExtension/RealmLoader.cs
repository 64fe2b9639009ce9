/*
 * Opens Realm databases through overloads that all end in Realm.GetInstance: no argument passes an
 * empty path, a path string is wrapped in a new RealmConfiguration, and a configuration goes
 * straight through, while the async variant hands back Realm's task.
 */
using System.Threading.Tasks;
using Realms;

namespace PelleLor.SPS.MBL.Repository.RealmExtension
{
    public static class RealmLoader
    {
        public static Realm GetInstance()
        {
            return GetInstance("");
        }




        public static Realm GetInstance(string databasePath)
        {
            return GetInstance(new RealmConfiguration(databasePath));
        }




        /// <summary>
        /// A null configuration lets Realm fall back to its default configuration.
        /// </summary>
        public static Realm GetInstance(RealmConfigurationBase config = null)
        {
            return Realm.GetInstance(config);
        }




        public static Task<Realm> GetInstanceAsync(RealmConfigurationBase config)
        {
            return Realm.GetInstanceAsync(config);
        }
    }
}
