// Stand-in for WCF RIA Services' DomainClient and WebDomainClient: every load, invoke and submit
// of a DomainContext goes out through BeginCall and comes back through EndCall.
namespace System.ServiceModel.DomainServices.Client
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel.Description;

    public abstract class DomainClient
    {
        /// <summary>
        /// Starts the domain service operation of that name (a query, an invoke or
        /// "SubmitChanges" with its "changeSet") with the given parameters.
        /// </summary>
        public abstract IAsyncResult BeginCall(string operationName, IDictionary<string, object> parameters, AsyncCallback callback, object userState);

        /// <summary>
        /// Ends the operation and hands back what the service returned: a QueryResult for a
        /// query, the value for an invoke, the change set entries for a submit.
        /// </summary>
        public abstract object EndCall(string operationName, IAsyncResult asyncResult);
    }

    /// <summary>
    /// Calls the service over WCF through the contract's Begin and End pairs, on a basic HTTP
    /// binding at the service URI (which must be absolute by the first call).
    /// </summary>
    public sealed class WebDomainClient<TContract> : DomainClient where TContract : class
    {
        private TContract channel;

        public WebDomainClient(Uri serviceUri)
        {
            this.ServiceUri = serviceUri;
        }

        public Uri ServiceUri { get; private set; }

        public override IAsyncResult BeginCall(string operationName, IDictionary<string, object> parameters, AsyncCallback callback, object userState)
        {
            if (this.channel == null)
            {
                ChannelFactory<TContract> channelFactory = new ChannelFactory<TContract>(new BasicHttpBinding(), new EndpointAddress(this.ServiceUri));
                // A change set carries the entities as Entity: they are the types the queries return.
                Type[] entityTypes = typeof(TContract).GetMethods().Select(m => m.ReturnType)
                    .Where(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(QueryResult<>))
                    .Select(t => t.GetGenericArguments()[0]).Distinct().ToArray();
                foreach (OperationDescription operation in channelFactory.Endpoint.Contract.Operations)
                {
                    Array.ForEach(entityTypes, operation.KnownTypes.Add);
                }
                this.channel = channelFactory.CreateChannel();
            }
            MethodInfo begin = typeof(TContract).GetMethod("Begin" + operationName);
            object[] arguments = begin.GetParameters()
                .Select(p => p.ParameterType == typeof(AsyncCallback) ? callback : p.Name == "asyncState" ? userState : parameters[p.Name])
                .ToArray();
            return (IAsyncResult)Call(begin, arguments);
        }

        public override object EndCall(string operationName, IAsyncResult asyncResult)
        {
            return Call(typeof(TContract).GetMethod("End" + operationName), new object[] { asyncResult });
        }

        private object Call(MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(this.channel, arguments);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
