// Stand-in for Mono's AOT.MonoPInvokeCallbackAttribute, which marks a static method that native
// code calls back through a delegate of the given type (needed by AOT compilers on iOS). On .NET
// it is only a marker. Not Mono's code.
using System;

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}
}
