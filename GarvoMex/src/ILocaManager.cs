/*
 * An abstract localization API with one lazily created shared instance; callers load XML bytes
 * through LoadFromText, then read strings by key or list keys.
 */
using System.Collections.Generic;

namespace GarvoMex
{
    public abstract class ILocaManager
    {
        private static LocaManager s_instance = null;

        public abstract string this[string key] { get; }
        public abstract bool LoadFromText(byte[] xmlBytes);
        public abstract IList<string> GetKeys();

        /// <summary>
        /// Creates the LocaManager on first call and returns that same object on later calls.
        /// </summary>
        public static ILocaManager Instance()
        {
            if (s_instance == null)
            {
                s_instance = new LocaManager();
            } return s_instance;
        }
    }

}
