/*
 * Tuning values of the dolphin care, kept in one scene object so designers can balance them.
 * Attribute values run from 0 to DolfinStats.MAX_ATTRIBUTE_VALUE; the changes are added to them.
 */
using UnityEngine;

public class GameConstants : MonoBehaviour
{
	public int DolfinAttributeBad = 3;			// health or saturation at or below this is bad (red bar)

	// every new day
	public int DolfinSaturationChange = -3;
	public int DolfinHealthChange = -1;
	public int DolfinMoodChange = -1;

	// care
	public int DolfinSaturationFish = 2;		// one use of the fish bucket
	public int DolfinSaturationMedicine = 1;	// one use of the medicine
	public int DolfinHealthMedicine = 3;
	public int DolfinMoodStroke = 1;			// per stroke period

	// after a trick
	public int DolfinSaturationTrick = -1;
	public int DolfinMoodTrick = 1;

	private static GameConstants instance;

	public static GameConstants Instance
	{
		get
		{
			if (null == instance)
			{
				instance = (GameConstants)FindObjectOfType(typeof(GameConstants));
			}
			return instance;
		}
	}

	void Awake()
	{
		if (null == instance)
		{
			instance = this;
		}
	}
}
