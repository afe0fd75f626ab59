/*
 * Rebinds each serialized type name to the currently executing assembly during deserialization, so
 * saved data written under a different assembly name still resolves. Empty names give null, and so
 * does a type name that no longer exists.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;
using UnityEngine;

namespace Game
{
	/*
		Versions problem behoben wegen einer NPC.WorldPoints Klasse, welche nirgends
		mehr benutzt wird.
	*/
	public class VersionDeserializationBinder: SerializationBinder 
	{ 
    	public override Type BindToType( string assemblyName, string typeName )
    	{ 
        	if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) ) 
       		{ 
           		Type typeToDeserialize = null; 
     
           		assemblyName = Assembly.GetExecutingAssembly().FullName; 
	
      			typeToDeserialize = Type.GetType( String.Format( "{0}, {1}", typeName, assemblyName ) ); 
     
          		return typeToDeserialize; 
        	} 
       
       		return null; 
    	} 
	}
}
