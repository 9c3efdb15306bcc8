// Visual Studio's stand-in (Visual Studio is the host and is not rebuilt): the base of its
// automation objects. Each is a proxy whose transparent proxy is cast to the interop interface it
// stands for; a call is sent by its member name (get_Name, set_CopyLocal, AddFromTemplate...) to the
// public member of that name on the stand-in class.
namespace VisualStudioStandIn
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;

    public abstract class AutomationObject : RealProxy, IRemotingTypeInfo
    {
        private readonly Type[] _types;

        /// <summary>
        /// The proxy stands for the interface and can also be cast to the extra interfaces.
        /// </summary>
        protected AutomationObject(Type type, params Type[] extraTypes)
            : base(type)
        {
            _types = extraTypes.Concat(new[] { type }).ToArray();
        }

        public object Proxy => GetTransparentProxy();

        string IRemotingTypeInfo.TypeName { get; set; }

        bool IRemotingTypeInfo.CanCastTo(Type fromType, object o) =>
            _types.Any(fromType.IsAssignableFrom);

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            object result;
            switch (call.MethodName)
            {
                // Answered by the proxy's identity, as a COM object's wrapper does.
                case "Equals":
                    result = ReferenceEquals(Proxy, args[0]);
                    break;
                case "GetHashCode":
                    result = RuntimeHelpers.GetHashCode(this);
                    break;
                case "ToString":
                    result = GetType().Name;
                    break;
                default:
                    MethodInfo method = GetType().GetMethod(call.MethodName) ?? throw new NotSupportedException("The stand-in does not have " + call.MethodName + ".");
                    try
                    {
                        result = method.Invoke(this, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        return new ReturnMessage(e.InnerException, call);
                    }
                    break;
            }
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
    }
}
