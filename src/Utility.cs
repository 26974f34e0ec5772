/*
 * Reflection and scene lookup helpers. GetTypeFromName scans every type in each loaded assembly
 * and returns the first whose full or assembly-qualified name matches, or null. FindComponent
 * returns null when no object has that name or the object lacks the component.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Utility
{
	public static Type GetTypeFromName(string name)
	{
		return Utility.GetTypeFromName(name, GetCurrentDomainAssembliesType());
	}

	public static Type GetTypeFromName(string name, IEnumerable<System.Type> types)
	{
		foreach (var type in types)
		{
			if (string.Equals(type.FullName, name) || string.Equals(type.AssemblyQualifiedName, name))
			{
				return type;
			}
		}
		return null;
	}

	public static IList<Type> GetCurrentDomainAssembliesType()
	{
		Assembly[] currentDomainAssemblies = System.AppDomain.CurrentDomain.GetAssemblies();
		List<System.Type> types = new List<System.Type>();
		foreach (var assembly in currentDomainAssemblies)
		{
			// If an assembly's types cannot all be loaded, GetTypes throws and the exception
			// propagates to the caller.
			types.AddRange(assembly.GetTypes());
		}
		return types;
	}

	public static T FindComponent<T>(string id) where T : UnityEngine.Behaviour
	{
		var go = GameObject.Find(id);
		return go != null ? go.GetComponent<T>() : null;
	}
}
