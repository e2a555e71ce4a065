/*
 * Keeps one shared list per element type in a static dictionary keyed by the type's name. Every
 * AutoList<T> instance for the same T reads and writes the same list, and ClearAll drops that
 * type's list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoList<T> 
{
	private static Dictionary<string, System.Object> m_Members = new Dictionary<string, object>();
	
	string classType
	{
		get
		{
			return typeof(T).ToString();
		}
	}
	
	List<T> getList()
	{
		if (m_Members.ContainsKey(classType) == false)
		{
			// The list for a type is created the first time that type is accessed.
			m_Members[classType] = new List<T>();
		}
		return (m_Members[classType] as List<T>);
	}
	
	/// @desc adds a new entity to the list
	public void Add(T o)
	{
		getList().Add(o);
	}
	//erases a match
	public void remove(T o)
	{
		getList().Remove(o);
	}
	
	/// @desc returns the list of all members of this type
	public List<T> GetAllMembers()
	{
		List<T> list = getList();
		if (list != null)
			return list;

		return new List<T>();		
	}

	/// @desc For clearing the whole memory
	public static void ClearAll() {
		m_Members = new Dictionary<string, System.Object>();
	}
	
}
