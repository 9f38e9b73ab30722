// Stand-in for WCF RIA Services' DomainContext: queries, loads into the entity container,
// and invokes, each through the DomainClient and back to the caller's callback on the
// caller's synchronization context.
namespace System.ServiceModel.DomainServices.Client
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Reflection;
    using System.Threading;

    public abstract class DomainContext
    {
        private EntityContainer entityContainer;

        protected DomainContext(DomainClient domainClient)
        {
            this.DomainClient = domainClient;
        }

        public DomainClient DomainClient { get; private set; }

        public EntityContainer EntityContainer
        {
            get { return this.entityContainer ?? (this.entityContainer = this.CreateEntityContainer()); }
        }

        protected abstract EntityContainer CreateEntityContainer();

        /// <summary>
        /// This stub drops hasSideEffects and isComposable, so the query holds only its name and
        /// parameters; RIA Services keeps both on the query and lets a composable query be
        /// extended.
        /// </summary>
        protected EntityQuery<TEntity> CreateQuery<TEntity>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable) where TEntity : Entity
        {
            return new EntityQuery<TEntity>(queryName, parameters);
        }

        /// <summary>
        /// userState is ignored in this stub, unlike RIA Services, whose operation hands it back as
        /// UserState.
        /// </summary>
        public LoadOperation<TEntity> Load<TEntity>(EntityQuery<TEntity> query, Action<LoadOperation<TEntity>> callback, object userState) where TEntity : Entity
        {
            LoadOperation<TEntity> operation = new LoadOperation<TEntity>(callback);
            EntitySet<TEntity> entitySet = this.EntityContainer.GetEntitySet<TEntity>();
            this.Call(query.QueryName, query.Parameters, operation, result =>
                operation.Entities = ((QueryResult<TEntity>)result).RootResults.Select(e => (TEntity)entitySet.Merge(e)).ToList());
            return operation;
        }

        /// <summary>
        /// hasSideEffects and userState are ignored in this stub; RIA Services keeps userState on
        /// the returned operation.
        /// </summary>
        public InvokeOperation InvokeOperation(string operationName, Type returnType, IDictionary<string, object> parameters, bool hasSideEffects, Action<InvokeOperation> callback, object userState)
        {
            InvokeOperation operation = (InvokeOperation)Activator.CreateInstance(
                typeof(InvokeOperation<>).MakeGenericType(returnType),
                BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { callback == null ? null : (Action<OperationBase>)(o => callback((InvokeOperation)o)) }, null);
            this.Call(operationName, parameters, operation, result => operation.Value = result);
            return operation;
        }

        public InvokeOperation<TValue> InvokeOperation<TValue>(string operationName, Type returnType, IDictionary<string, object> parameters, bool hasSideEffects, Action<InvokeOperation<TValue>> callback, object userState)
        {
            return (InvokeOperation<TValue>)this.InvokeOperation(operationName, returnType, parameters, hasSideEffects,
                callback == null ? null : (Action<InvokeOperation>)(o => callback((InvokeOperation<TValue>)o)), userState);
        }

        /// <summary>
        /// Checks each parameter value against the validation attributes on the parameter of
        /// the method with that name.
        /// </summary>
        protected void ValidateMethod(string methodName, IDictionary<string, object> parameters)
        {
            if (parameters == null)
            {
                return;
            }
            MethodInfo method = this.GetType().GetMethods().First(m => m.Name == methodName);
            foreach (ParameterInfo parameter in method.GetParameters().Where(p => parameters.ContainsKey(p.Name)))
            {
                ValidationContext context = new ValidationContext(this, null, null) { MemberName = parameter.Name };
                Validator.ValidateValue(parameters[parameter.Name], context, parameter.GetCustomAttributes(typeof(ValidationAttribute), true).Cast<ValidationAttribute>());
            }
        }

        private void Call(string operationName, IDictionary<string, object> parameters, OperationBase operation, Action<object> onResult)
        {
            SynchronizationContext synchronizationContext = SynchronizationContext.Current;
            this.DomainClient.BeginCall(operationName, parameters, asyncResult =>
            {
                Exception error = null;
                object result = null;
                try
                {
                    result = this.DomainClient.EndCall(operationName, asyncResult);
                }
                catch (Exception e)
                {
                    error = e;
                }
                SendOrPostCallback complete = state =>
                {
                    if (error == null)
                    {
                        onResult(result);
                    }
                    operation.Complete(error);
                };
                if (synchronizationContext != null)
                {
                    synchronizationContext.Post(complete, null);
                }
                else
                {
                    complete(null);
                }
            }, null);
        }
    }
}
