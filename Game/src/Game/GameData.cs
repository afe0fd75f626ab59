/*
 * One save game: the game day (counted from a fixed start date), the camera position, the
 * dolphins, named custom values the behaviours keep (locks and the like), the begun quests and the
 * player inventory. Slots are files below Application.persistentDataPath, written with the
 * BinaryFormatter and read back through VersionDeserializationBinder. Only plain .NET types and
 * serializable types of this assembly are stored (the position as three floats, lists as arrays).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class GameData
	{
		// the first day of every new game, a Monday
		private static readonly DateTime StartDate = new DateTime(2013, 6, 3);

		private int day;
		private float posX, posY, posZ;
		private int[] dolfinL = new int[Enum.GetValues(typeof(DolfinStats.Attribute)).Length];
		private int[] dolfinR = new int[Enum.GetValues(typeof(DolfinStats.Attribute)).Length];
		private int[] succesfulTricks = new int[2];
		private bool dolfinTricksUnlocked;
		private bool hasOceanDolphins;
		private Dictionary<string, int> customData = new Dictionary<string, int>();
		// arrays, not lists: the binder can rebind their element type to this assembly
		private QuestData[] quests = new QuestData[0];
		private ItemData[] inventory = new ItemData[0];

		#region Load/ Save

		public static GameData Load(int slot)
		{
			return (GameData)ReadFile(GetFileName(slot));
		}

		public void Save(int slot)
		{
			WriteFile(GetFileName(slot), this);
		}

		public static void Delete(int slot)
		{
			string fileName = GetFileName(slot);
			if (File.Exists(fileName))
			{
				File.Delete(fileName);
			}
		}

		private static string GetFileName(int slot)
		{
			return Path.Combine(Application.persistentDataPath, string.Format("savegame{0}.dat", slot));
		}

		// null if there is no such file or it can't be read
		internal static object ReadFile(string fileName)
		{
			if (!File.Exists(fileName))
			{
				return null;
			}

			try
			{
				using (FileStream stream = File.OpenRead(fileName))
				{
					BinaryFormatter formatter = new BinaryFormatter();
					formatter.Binder = new VersionDeserializationBinder();
					return formatter.Deserialize(stream);
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Can't read " + fileName + ": " + ex.Message);
				return null;
			}
		}

		internal static void WriteFile(string fileName, object data)
		{
			using (FileStream stream = File.Create(fileName))
			{
				new BinaryFormatter().Serialize(stream, data);
			}
		}

		#endregion

		#region Game day

		public DateTime Current
		{
			get { return StartDate.AddDays(day); }
		}

		public void AdvanceDay()
		{
			++day;
		}

		// loca key of the week day, e.g. "Default.Monday"
		public string CurrentWeekDay
		{
			get { return "Default." + Current.DayOfWeek; }
		}

		public string CurrentDate
		{
			get { return Current.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture); }
		}

		#endregion

		// camera position
		public Vector3 Position
		{
			get { return new Vector3(posX, posY, posZ); }
			set
			{
				posX = value.x;
				posY = value.y;
				posZ = value.z;
			}
		}

		#region Dolphins

		// one value per DolfinStats.Attribute
		public int[] DolfinL
		{
			get { return dolfinL; }
		}

		public int[] DolfinR
		{
			get { return dolfinR; }
		}

		// one count per dolphin
		public int[] SuccesfulTricks
		{
			get { return succesfulTricks; }
			set { succesfulTricks = value; }
		}

		public bool DolfinTricksUnlocked
		{
			get { return dolfinTricksUnlocked; }
			set { dolfinTricksUnlocked = value; }
		}

		public bool HasOceanDolphins
		{
			get { return hasOceanDolphins; }
			set { hasOceanDolphins = value; }
		}

		#endregion

		#region Custom data, quests, inventory

		public bool GetCustomData(string name, out int value)
		{
			return customData.TryGetValue(name, out value);
		}

		public void SetCustomData(string name, int value)
		{
			customData[name] = value;
		}

		public QuestData[] GetQuestData()
		{
			return quests;
		}

		public void UpdateAvailableQuests(List<QuestData> questData)
		{
			quests = questData.ToArray();
		}

		public ItemData[] GetPlayerInventory()
		{
			return inventory;
		}

		public void UpdatePlayerInventory(List<ItemData> itemData)
		{
			inventory = itemData.ToArray();
		}

		#endregion
	}
}
