/*
 * The index of the three save slots the menus show: which slots hold a game, with its game date
 * and quest completion. It is a file of its own beside the save games.
 */
using System;
using System.IO;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class GameDataInfo
	{
		private const int NumSlots = 3;

		private bool[] valid = new bool[NumSlots];
		private DateTime[] dates = new DateTime[NumSlots];
		private int[] completion = new int[NumSlots];

		public static GameDataInfo Load()
		{
			return (GameDataInfo)GameData.ReadFile(GetFileName());
		}

		private void Save()
		{
			GameData.WriteFile(GetFileName(), this);
		}

		private static string GetFileName()
		{
			return Path.Combine(Application.persistentDataPath, "savegames.dat");
		}

		// record a saved game in its slot; slot -1 only stores the index
		public void Update(int slot, DateTime date, int completion)
		{
			if (slot >= 0 && slot < NumSlots)
			{
				valid[slot] = true;
				dates[slot] = date;
				this.completion[slot] = completion;
			}
			Save();
		}

		public int NumFreeSlots()
		{
			int num = 0;
			for (int i = 0; i < NumSlots; i++)
			{
				if (!valid[i])
					num++;
			}
			return num;
		}

		// -1 if all slots are used
		public int FindFreeSlot()
		{
			for (int i = 0; i < NumSlots; i++)
			{
				if (!valid[i])
					return i;
			}
			return -1;
		}

		public bool HasSaveGames()
		{
			return NumFreeSlots() < NumSlots;
		}

		public bool IsValid(int slot)
		{
			return slot >= 0 && slot < NumSlots && valid[slot];
		}

		public DateTime GetGameDate(int slot)
		{
			return dates[slot];
		}

		public int GetCompletion(int slot)
		{
			return completion[slot];
		}

		// forget the slot and delete its game
		public void DeleteSlot(int slot)
		{
			valid[slot] = false;
			GameData.Delete(slot);
			Save();
		}
	}
}
