/*
 * Gathers every component of type T on a game object and all its descendants into one list. The
 * walk is depth-first, so a parent's components come before those of its children.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/*
	 	Hier lagern nützlich Standart Funktion
	*/
	public class ToolFunctions
	{
		public static List<T> CollectChildObjects<T>( GameObject parent ) where T : Component
		{
			List<T> objectList = new List<T>();
			
			if( parent.transform != null )
			{	CollectObjects( objectList, parent.transform ); }
			
			return objectList;
		}

		private static void CollectObjects<T>( List<T> objectList, Transform transform ) where T : Component
		{
			T[] components = transform.GetComponents<T>();
			if( components != null && components.Length > 0 )
			{	objectList.AddRange(components); }
			
			for( int childIdx = 0, childCount = transform.childCount; childIdx < childCount; childIdx++ )
			{	CollectObjects ( objectList, transform.GetChild(childIdx) ); }
		}
	}
}
