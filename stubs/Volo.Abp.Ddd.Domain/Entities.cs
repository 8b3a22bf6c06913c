// Stand-in for the package Volo.Abp.Ddd.Domain (not served here): the entity base classes and the
// not-found exception that the module's entities and repositories use.
using System;
using Volo.Abp;

namespace Volo.Abp.Domain.Entities
{
    /// <summary>
    /// An entity; its keys are what identifies it (one for Entity&lt;TKey&gt;, several for a composite key).
    /// </summary>
    public interface IEntity
    {
        object[] GetKeys();
    }

    /// <summary>
    /// An entity whose keys are declared by the subclass (used for composite keys).
    /// </summary>
    [Serializable]
    public abstract class Entity : IEntity
    {
        public abstract object[] GetKeys();
    }

    /// <summary>
    /// An entity with one key named Id.
    /// </summary>
    [Serializable]
    public abstract class Entity<TKey> : Entity
    {
        public virtual TKey Id { get; protected set; }

        public override object[] GetKeys()
        {
            return new object[] { Id };
        }
    }

    /// <summary>
    /// The root of an aggregate: the entity a repository stores and reads.
    /// </summary>
    [Serializable]
    public abstract class AggregateRoot<TKey> : Entity<TKey>
    {
    }

    /// <summary>
    /// Thrown when an entity that must exist is not found.
    /// </summary>
    public class EntityNotFoundException : AbpException
    {
        public EntityNotFoundException(Type entityType, object id)
            : base($"There is no such an entity. Entity type: {entityType.FullName}, id: {id}")
        {
        }
    }
}

namespace Volo.Abp.Domain.Entities.Auditing
{
    /// <summary>
    /// An object whose creation time is set when it is first saved.
    /// </summary>
    public interface IHasCreationTime
    {
        DateTime CreationTime { get; set; }
    }

    /// <summary>
    /// An aggregate root that records when it was created.
    /// </summary>
    [Serializable]
    public abstract class CreationAuditedAggregateRoot<TKey> : AggregateRoot<TKey>, IHasCreationTime
    {
        public virtual DateTime CreationTime { get; set; }
    }
}
