// Stand-in for WCF RIA Services' client operations and queries: what a load or an invoke
// hands back to its caller's callback once the DomainClient has answered.
namespace System.ServiceModel.DomainServices.Client
{
    using System.Collections.Generic;

    public sealed class EntityQuery<TEntity> where TEntity : Entity
    {
        internal EntityQuery(string queryName, IDictionary<string, object> parameters)
        {
            this.QueryName = queryName;
            this.Parameters = parameters;
        }

        public string QueryName { get; private set; }

        public IDictionary<string, object> Parameters { get; private set; }
    }

    public abstract class OperationBase
    {
        private readonly Action<OperationBase> callback;

        internal OperationBase(Action<OperationBase> callback)
        {
            this.callback = callback;
        }

        public Exception Error { get; private set; }

        /// <summary>
        /// Runs the caller's callback; an error is thrown afterwards, so that no failure passes
        /// unseen.
        /// </summary>
        internal void Complete(Exception error)
        {
            this.Error = error;
            if (this.callback != null)
            {
                this.callback(this);
            }
            if (error != null)
            {
                throw error;
            }
        }
    }

    public sealed class LoadOperation<TEntity> : OperationBase where TEntity : Entity
    {
        internal LoadOperation(Action<LoadOperation<TEntity>> callback)
            : base(callback == null ? null : (Action<OperationBase>)(o => callback((LoadOperation<TEntity>)o)))
        {
            this.Entities = new TEntity[0];
        }

        public IEnumerable<TEntity> Entities { get; internal set; }
    }

    public class InvokeOperation : OperationBase
    {
        internal InvokeOperation(Action<OperationBase> callback)
            : base(callback)
        {
        }

        public object Value { get; internal set; }
    }

    public sealed class InvokeOperation<TValue> : InvokeOperation
    {
        internal InvokeOperation(Action<OperationBase> callback)
            : base(callback)
        {
        }

        public new TValue Value
        {
            get { return base.Value is TValue ? (TValue)base.Value : default(TValue); }
        }
    }
}
