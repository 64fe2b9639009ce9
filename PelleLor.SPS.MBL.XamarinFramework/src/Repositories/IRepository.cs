/*
 * Declares generic data access over Realm-stored entities, with every method limited to types that
 * derive from RealmObject and implement IEntity. Entities can be looked up by string id or by
 * filter, listed, checked for existence, added singly or in bulk, removed, and updated.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Repositories
{
    using Realms;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    public interface IRepository
    {
        /// <summary>
        /// FindBy yields one entity, while Get and GetAll yield a List, so callers pick by whether
        /// they expect one match or many.
        /// </summary>
        TEntity FindBy<TEntity>(string id) where TEntity : RealmObject, IEntity;
        TEntity FindBy<TEntity>(Expression<System.Func<TEntity, bool>> filter) where TEntity : RealmObject, IEntity;
        List<TEntity> Get<TEntity>(Expression<System.Func<TEntity, bool>> filter) where TEntity : RealmObject, IEntity;
        List<TEntity> GetAll<TEntity>() where TEntity : RealmObject, IEntity;
        TEntity GetOne<TEntity>() where TEntity : RealmObject, IEntity;
        bool GetExists<TEntity>(Expression<System.Func<TEntity, bool>> filter) where TEntity : RealmObject, IEntity;
        void Add<TEntity>(TEntity entity) where TEntity : RealmObject, IEntity;
        void AddRange<TEntity>(IEnumerable<TEntity> listEntity) where TEntity : RealmObject, IEntity;
        void Remove<TEntity>(string id) where TEntity : RealmObject, IEntity;
        void Remove<TEntity>(TEntity entity) where TEntity : RealmObject, IEntity;
        /// <summary>
        /// Filters are expression trees rather than compiled delegates, so an implementation can
        /// inspect or translate them instead of only running them.
        /// </summary>
        void Remove<TEntity>(Expression<System.Func<TEntity, bool>> filter) where TEntity : RealmObject, IEntity;
        void RemoveRange<TEntity>(IEnumerable<TEntity> entitiesToDelete) where TEntity : RealmObject, IEntity;
        void RemoveAll<TEntity>() where TEntity : RealmObject, IEntity;
        void Update<TEntity>(TEntity entity) where TEntity : RealmObject, IEntity;
    }
}
