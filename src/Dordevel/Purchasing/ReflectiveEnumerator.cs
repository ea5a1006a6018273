/*
 * Creates one instance of every concrete class derived from T in T's assembly, passing
 * constructorArgs to each; Activator throws if a type has no matching constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dordevel.Purchasing
{
	public static class ReflectiveEnumerator
	{
		static ReflectiveEnumerator() { }
		
		public static List<T> GetListOfType<T>(params object[] constructorArgs) where T : class
		{
			List<T> objects = new List<T>();
			foreach (Type type in
				Assembly.GetAssembly(typeof(T)).GetTypes()
			        .Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(T))))
			{
				objects.Add((T)Activator.CreateInstance(type, constructorArgs));
			}
			return objects;
		}
	}
}
