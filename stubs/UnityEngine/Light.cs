// Stand-in for UnityEngine's Light (plain stand-in of the engine: nothing lit).
namespace UnityEngine
{
	public class Light : Behaviour
	{
	}
}
