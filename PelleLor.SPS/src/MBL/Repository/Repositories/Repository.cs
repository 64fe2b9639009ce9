/*
 * Generic data access over the Realm instance and user id that the unit of work publishes on
 * InitializationObject, so repositories must be built after that setup. Adds assign ids, audit
 * users and one shared UTC time, and updates restamp only the modification fields before an
 * upsert. Queries filter All<T>(), and removals resolve each entity by id before deleting. No
 * method here opens a write transaction, so callers must already hold one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Realms;

namespace PelleLor.SPS.MBL.Repository.Repositories
{
    public class Repository : IRepository
    {
        protected readonly Realm _context;
        protected readonly string _userId;




        // CONSTRUCTOR
        /// <summary>
        /// Constructor.
        /// </summary>
        public Repository()
        {
            // Both values are read once here, so later changes to InitializationObject do not
            // reach an existing repository.
            _context = Entities.Extra.InitializationObject.Context;
            _userId = Entities.Extra.InitializationObject.UserId;
        }




        public void Add<TEntity>(TEntity entity) where TEntity : RealmObject, IEntity
        {
            var currentDateTime = DateTimeOffset.UtcNow;

            // A blank id or the text of a default Guid counts as unset and is replaced with a
            // fresh Guid, and any other caller-supplied id is kept.
            if (string.IsNullOrWhiteSpace(entity.Id) || entity.Id.Equals(new Guid().ToString(), StringComparison.OrdinalIgnoreCase)){
                entity.Id = Guid.NewGuid().ToString();
            }

            entity.CreatedBy = _userId;
            entity.ModifiedBy = _userId;

            // One UtcNow read feeds both stamps, so a new entity starts with CreatedOn equal to
            // ModifiedOn.
            entity.CreatedOn = currentDateTime;
            entity.ModifiedOn = currentDateTime;

            // Realm's Add throws outside a write transaction, so callers need one open, for
            // example through UnitOfWork.DbTransaction.
            _context.Add(entity);
        }




        public void AddRange<TEntity>(IEnumerable<TEntity> listEntity) where TEntity : RealmObject, IEntity
        {
            foreach (var entity in listEntity) {
                Add(entity);
            }
        }




        public TEntity FindBy<TEntity>(string id) where TEntity : RealmObject, IEntity
        {
            return _context.Find<TEntity>(id);
        }




        public TEntity FindBy<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : RealmObject, IEntity
        {
            // SingleOrDefault returns null when nothing matches and throws when more than one
            // entity matches.
            return _context.All<TEntity>().Where(filter).SingleOrDefault();
        }

        



        public List<TEntity> Get<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : RealmObject, IEntity
        {
            // ToList gathers the current matches into a list that does not change with later
            // writes.
            return _context.All<TEntity>().Where(filter).ToList();
        }




        public List<TEntity> GetAll<TEntity>() where TEntity : RealmObject, IEntity
        {
            return _context.All<TEntity>().ToList();
        }




        public TEntity GetOne<TEntity>() where TEntity : RealmObject, IEntity
        {
            // Meant for types stored at most once: it returns null when none exist and throws when
            // several do.
            return _context.All<TEntity>().SingleOrDefault();
        }




        public bool GetExists<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : RealmObject, IEntity
        {
            return _context.All<TEntity>().Any(filter);
        }




        public void Remove<TEntity>(TEntity entity) where TEntity : RealmObject, IEntity
        {
            _context.Remove(entity);
        }




        public void RemoveRange<TEntity>(IEnumerable<TEntity> entitiesToDelete) where TEntity : RealmObject, IEntity
        {
            foreach (var entity in entitiesToDelete) {
                // Each item is fetched again by Id, so copies that carry a stored id resolve to
                // the object this realm can delete.
                var entityToDelete = FindBy<TEntity>(entity.Id);
                Remove(entityToDelete);
            }
        }




        public void RemoveAll<TEntity>() where TEntity : RealmObject, IEntity
        {
            _context.RemoveAll<TEntity>();
        }




        public void Update<TEntity>(TEntity entity) where TEntity : RealmObject, IEntity
        {
            entity.ModifiedBy = _userId;
            entity.ModifiedOn = DateTimeOffset.UtcNow;

            // Passing true makes Add an upsert that overwrites a stored object with the same
            // primary key, and CreatedBy and CreatedOn stay as the entity carries them.
            _context.Add(entity, true);
        }




        public void Remove<TEntity>(string id) where TEntity : RealmObject, IEntity
        {
            var entity = _context.Find<TEntity>(id);
            // An id that is not stored removes nothing.
            if (entity != null) Remove(entity);
        }




        public void Remove<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : RealmObject, IEntity
        {
            // Matches are collected into a list first and then removed one at a time through
            // RemoveRange's id lookup.
            var entities = Get(filter);
            RemoveRange(entities);
        }
    }
}
