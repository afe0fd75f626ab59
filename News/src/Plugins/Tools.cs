/*
 * Reflection helpers that find the methods of an object that can be bound to a given delegate
 * type, and build a delegate from a method name. Each FindDelegates overload tries
 * Delegate.CreateDelegate on every method selected by the binding flags. Matches are appended to
 * the caller's list, which is not cleared first, and the return value is the number added by this
 * call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Plugins
{
    public class Tools
    {
        public static int FindDelegates <T> (System.Object target, List<MethodInfo> methods)
        {
			// The default flags select public and non-public instance methods declared on the
			// object's own type, leaving inherited ones out.
			return FindDelegates<T>(target, methods, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
        }
		
        public static int FindDelegates <T> (System.Object target, List<MethodInfo> methods, BindingFlags bindingFlags)
        {
            Type del_type = typeof (T);
			
            MethodInfo[] mi_all = target.GetType ().GetMethods (bindingFlags);
			
			int count = 0;
            foreach (MethodInfo mi in mi_all)
            {
				try {
					// The binding serves only as a test: a mismatched signature throws, the
					// exception is swallowed, and the method is skipped.
					System.Delegate.CreateDelegate (del_type, target, mi);
					methods.Add (mi);
					count ++;
				}
				catch {}
            }
			
            return count;
        }
		
        public static System.Delegate CreateDelegate<T> (System.Object target, string method)
        {
            // Throws if the named method is missing or does not fit the delegate signature.
            return System.Delegate.CreateDelegate (typeof (T), target, method);
        }
		
        public static int FindDelegates (Type delegateType, System.Object target, List<MethodInfo> methods)
        {
			return FindDelegates(delegateType, target, methods, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
        }
		
        public static int FindDelegates (Type delegateType, System.Object target, List<MethodInfo> methods, BindingFlags bindingFlags)
        {
            MethodInfo[] mi_all = target.GetType ().GetMethods (bindingFlags);
			
			int count = 0;
            foreach (MethodInfo mi in mi_all)
            {
				try {
					System.Delegate.CreateDelegate (delegateType, target, mi);
					methods.Add (mi);
					count ++;
				}
				catch {}
            }
			
            return count;
        }
		
        public static System.Delegate CreateDelegate (Type delegateType, System.Object target, string method)
        {
            return System.Delegate.CreateDelegate (delegateType, target, method);
        }
    }
}
