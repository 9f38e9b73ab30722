// Stand-in for WCF RIA Services' client EntityContainer and EntitySet: one set per entity type,
// holding each loaded entity once by its identity.
namespace System.ServiceModel.DomainServices.Client
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    [Flags]
    public enum EntitySetOperations
    {
        None = 0,
        Add = 1,
        Edit = 2,
        Remove = 4,
        All = Add | Edit | Remove
    }

    public abstract class EntitySet : IEnumerable
    {
        internal readonly List<Entity> Entities = new List<Entity>();

        internal EntitySet(EntitySetOperations supportedOperations)
        {
            this.SupportedOperations = supportedOperations;
        }

        public EntitySetOperations SupportedOperations { get; private set; }

        /// <summary>
        /// Attaches a loaded entity, or hands back the one this set already holds with the same
        /// identity, which keeps its current values.
        /// </summary>
        internal Entity Merge(Entity entity)
        {
            object identity = entity.GetIdentity();
            Entity current = this.Entities.Find(e => object.Equals(e.GetIdentity(), identity));
            if (current != null)
            {
                return current;
            }
            entity.EntitySet = this;
            this.Entities.Add(entity);
            return entity;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Entities.GetEnumerator();
        }
    }

    public sealed class EntitySet<TEntity> : EntitySet, IEnumerable<TEntity> where TEntity : Entity
    {
        internal EntitySet(EntitySetOperations supportedOperations)
            : base(supportedOperations)
        {
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return this.Entities.Cast<TEntity>().GetEnumerator();
        }
    }

    public abstract class EntityContainer
    {
        private readonly Dictionary<Type, EntitySet> entitySets = new Dictionary<Type, EntitySet>();

        protected void CreateEntitySet<TEntity>(EntitySetOperations supportedOperations) where TEntity : Entity
        {
            this.entitySets.Add(typeof(TEntity), new EntitySet<TEntity>(supportedOperations));
        }

        public EntitySet<TEntity> GetEntitySet<TEntity>() where TEntity : Entity
        {
            return (EntitySet<TEntity>)this.entitySets[typeof(TEntity)];
        }
    }
}
