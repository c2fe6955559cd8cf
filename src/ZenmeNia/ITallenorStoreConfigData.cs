/*
 * Maps a TallenorStoreID to its store key string, lists all keys, and gives each id a list of ids
 * through GetSlot.
 */
namespace ZenmeNia
{
    using Game;
    using System.Collections.Generic;
    using UnityEngine;

    public interface ITallenorStoreConfigData
    {
        string GetStoreKey(TallenorStoreID ID);
        List<string> GetStoreKeyList();
        Dictionary<TallenorStoreID, List<TallenorStoreID>> GetSlot();
    }
}
