// Stands in for the COM side of Visual Studio's objects: an interop interface (EnvDTE, the shell's
// IVs* and OLE interfaces) is carried by a Castle.Core interface proxy, and a call on it runs the
// stand-in's public member of the same name and parameter types (a property as its get_ method),
// so a stand-in writes only the members that are called; any other member throws
// NotImplementedException. A stand-in that a member returns is handed out as its interop object.
namespace VisualStudio
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using Castle.DynamicProxy;

    public abstract class Automation : IInterceptor
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();

        protected Automation(Type type, params Type[] moreTypes)
        {
            Interop = Generator.CreateInterfaceProxyWithoutTarget(type, moreTypes, this);
        }

        /// <summary>
        /// The object that Visual Studio hands its callers.
        /// </summary>
        public object Interop { get; }

        void IInterceptor.Intercept(IInvocation invocation)
        {
            Type[] types = invocation.Method.GetParameters().Select(parameter => parameter.ParameterType).ToArray();
            MethodInfo member = GetType().GetMethod(invocation.Method.Name, types);
            if (member == null)
            {
                throw new NotImplementedException(invocation.Method.DeclaringType.Name + "." + invocation.Method.Name);
            }

            try
            {
                // Out and ref values are written back into the invocation's arguments.
                object result = member.Invoke(this, invocation.Arguments);
                invocation.ReturnValue = result is Automation automation ? automation.Interop : result;
            }
            catch (TargetInvocationException exception)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }
    }
}
