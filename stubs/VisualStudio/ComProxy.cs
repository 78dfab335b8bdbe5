// Stand-in for Visual Studio: the one proxy that puts the stand-in's plain classes behind the
// EnvDTE and VSLangProj interfaces. Each call is forwarded by name to the backing object (a
// property arrives as get_X/set_X); what comes back is put behind the interface the caller expects.
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace StandIn.VisualStudio
{
	internal sealed class ComProxy : RealProxy, IRemotingTypeInfo
	{
		private readonly Type type;
		private readonly object target;

		private ComProxy(Type type, object target) : base(type)
		{
			this.type = type;
			this.target = target;
		}

		public static T Wrap<T>(object target)
		{
			return (T)Wrap(target, typeof(T));
		}

		public static object Wrap(object target, Type type)
		{
			if (target == null || !type.IsInterface || type.IsInstanceOfType(target))
				return target;
			return new ComProxy(type, target).GetTransparentProxy();
		}

		private static object Unwrap(object value)
		{
			if (value != null && RemotingServices.IsTransparentProxy(value))
			{
				ComProxy proxy = RemotingServices.GetRealProxy(value) as ComProxy;
				if (proxy != null)
					return proxy.target;
			}
			return value;
		}

		public override IMessage Invoke(IMessage msg)
		{
			IMethodCallMessage call = (IMethodCallMessage)msg;
			MethodInfo declared = (MethodInfo)call.MethodBase;
			object[] args = call.Args;
			for (int i = 0; i < args.Length; i++)
				args[i] = Unwrap(args[i]);
			MethodInfo method = FindMethod(call.MethodName, args);
			if (method == null)
				return new ReturnMessage(new NotImplementedException(type.Name + "." + call.MethodName + " is not in the Visual Studio stand-in"), call);
			object result;
			try
			{
				result = method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				return new ReturnMessage(e.InnerException, call);
			}
			ParameterInfo[] parameters = declared.GetParameters();
			for (int i = 0; i < args.Length; i++)
			{
				if (parameters[i].ParameterType.IsByRef)
					args[i] = Wrap(args[i], parameters[i].ParameterType.GetElementType());
			}
			return new ReturnMessage(Wrap(result, declared.ReturnType), args, args.Length, call.LogicalCallContext, call);
		}

		private MethodInfo FindMethod(string name, object[] args)
		{
			foreach (MethodInfo method in target.GetType().GetMethods())
			{
				if (method.Name != name)
					continue;
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length != args.Length)
					continue;
				bool fits = true;
				for (int i = 0; i < args.Length && fits; i++)
				{
					Type parameterType = parameters[i].ParameterType;
					if (parameterType.IsByRef)
						parameterType = parameterType.GetElementType();
					fits = args[i] == null ? !parameterType.IsValueType : parameterType.IsInstanceOfType(args[i]);
				}
				if (fits)
					return method;
			}
			return null;
		}

		public string TypeName
		{
			get { return type.FullName; }
			set { }
		}

		// Visual Studio's objects answer a cast to an interface derived from theirs (DTE to _DTE).
		public bool CanCastTo(Type fromType, object o)
		{
			return fromType.IsInterface && (fromType.IsAssignableFrom(type) || type.IsAssignableFrom(fromType));
		}
	}
}
