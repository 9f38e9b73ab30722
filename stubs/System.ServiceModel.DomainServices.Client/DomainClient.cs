// Stand-in for WCF RIA Services' DomainClient and WebDomainClient: every load and invoke of a
// DomainContext goes out through BeginCall and comes back through EndCall.
namespace System.ServiceModel.DomainServices.Client
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Threading.Tasks;

    public abstract class DomainClient
    {
        /// <summary>
        /// Starts the domain service operation of that name (a query or an invoke) with the given
        /// parameters.
        /// </summary>
        public abstract IAsyncResult BeginCall(string operationName, IDictionary<string, object> parameters, AsyncCallback callback, object userState);

        /// <summary>
        /// Ends the operation and hands back what the service returned: a QueryResult for a
        /// query, the value for an invoke.
        /// </summary>
        public abstract object EndCall(string operationName, IAsyncResult asyncResult);
    }

    /// <summary>
    /// Calls the domain service named in the service URI, in process: RIA's address
    /// "Namespace-Type.svc" names the service type, found in the assembly named after its namespace
    /// beside the program. Each call runs the service's method of the operation's name on a new
    /// service instance, with the parameters by name; the entities a query returns cross to the
    /// contract's entity types by their data contracts, as over the wire.
    /// </summary>
    public sealed class WebDomainClient<TContract> : DomainClient where TContract : class
    {
        public WebDomainClient(Uri serviceUri)
        {
            this.ServiceUri = serviceUri;
        }

        public Uri ServiceUri { get; private set; }

        public override IAsyncResult BeginCall(string operationName, IDictionary<string, object> parameters, AsyncCallback callback, object userState)
        {
            TaskCompletionSource<object> call = new TaskCompletionSource<object>(userState);
            try
            {
                call.SetResult(this.Call(operationName, parameters));
            }
            catch (Exception e)
            {
                call.SetException(e);
            }
            callback(call.Task);
            return call.Task;
        }

        public override object EndCall(string operationName, IAsyncResult asyncResult)
        {
            return ((Task<object>)asyncResult).GetAwaiter().GetResult();
        }

        private object Call(string operationName, IDictionary<string, object> parameters)
        {
            string serviceName = Path.GetFileNameWithoutExtension(this.ServiceUri.OriginalString).Replace('-', '.');
            Type serviceType = Type.GetType(serviceName + ", " + serviceName.Substring(0, serviceName.LastIndexOf('.')), true);
            MethodInfo method = serviceType.GetMethod(operationName);
            object[] arguments = method.GetParameters().Select(p => parameters[p.Name]).ToArray();
            object value;
            try
            {
                value = method.Invoke(Activator.CreateInstance(serviceType), arguments);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }

            Type resultType = typeof(TContract).GetMethod("End" + operationName).ReturnType;
            if (!resultType.IsGenericType || resultType.GetGenericTypeDefinition() != typeof(QueryResult<>))
            {
                return value;
            }
            object entities = Activator.CreateInstance(typeof(List<>).MakeGenericType(method.ReturnType.GetGenericArguments()[0]), value);
            object result = Activator.CreateInstance(resultType);
            resultType.GetProperty("RootResults").SetValue(result, Cross(entities, typeof(List<>).MakeGenericType(resultType.GetGenericArguments()[0])));
            return result;
        }

        private static object Cross(object value, Type type)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new DataContractSerializer(value.GetType()).WriteObject(stream, value);
                stream.Position = 0;
                return new DataContractSerializer(type).ReadObject(stream);
            }
        }
    }
}
