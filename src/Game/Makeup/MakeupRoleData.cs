/*
 * Holds a role's makeup choices as a list of per-category selection indices plus a hair color
 * index. It also provides a JSON-based deep copy, a preset default, and lookup and update by
 * category. SetItemData goes through GetItemData, so updates only work for categories already in
 * the list. GetDefaultData fills that list with eight entries.
 */
using System.Collections.Generic;
using ZenmeNia;
using LitJson;

namespace Game.Makeup
{
    public class MakeupRoleData
    {

        /// <summary>
        /// Starts empty, so an instance made with the parameterless constructor has no categories
        /// and every lookup returns null until entries are added.
        /// </summary>
        public List<MakeupRoleItemData> makeupDataList = new List<MakeupRoleItemData>();
        public int hairColorIndex = 1;

        public MakeupRoleData()
        {
        }

        /// <summary>
        /// Round-trips through LitJson, so the copy gets new list and item objects; changing an
        /// item's index in the clone leaves the source untouched.
        /// </summary>
        public MakeupRoleData Clone()
        {
            string json = JsonMapper.ToJson(this);
            return JsonMapper.ToObject<MakeupRoleData>(json);
        }

        /// <summary>
        /// Hair starts at index 1 and every other entry at 0. Each call builds fresh objects, so
        /// callers can modify the result without affecting later defaults.
        /// </summary>
        public static MakeupRoleData GetDefaultData()
        {
            return new MakeupRoleData()
            {
                hairColorIndex = 1,
                makeupDataList = new List<MakeupRoleItemData>()
                {
                    new MakeupRoleItemData()
                    {
                        category=GameMakeupCategory.Hair,
                        index=1
                    },

                    new MakeupRoleItemData()
                    {
                        category=GameMakeupCategory.Eyeshadow,
                        index=0
                    },
                  
                    new MakeupRoleItemData()
                    {
                        category=GameMakeupCategory.Eyelash,
                        index=0
                    },
                    
                    new MakeupRoleItemData()
                    {
                        category=GameMakeupCategory.Lipstick,
                        index=0
                    },
                    
                    new MakeupRoleItemData()
                    {
                        category=GameMakeupCategory.Painting,
                        index=0
                    },
                    
                    new MakeupRoleItemData()
                    {
                        category=GameMakeupCategory.NailShape,
                        index=0
                    },
                    
                    new MakeupRoleItemData()
                    {
                        category=GameMakeupCategory.NailColor,
                        index=0
                    },
                    
                    new MakeupRoleItemData()
                    {
                        category=GameMakeupCategory.NailSticker,
                        index=0
                    }
                }

            };
        }

        /// <summary>
        /// Copies only the index onto the stored entry for the same category, and the passed object
        /// itself is not kept. The category must already be present: otherwise GetItemData returns
        /// null and the assignment throws NullReferenceException.
        /// </summary>
        public void SetItemData(MakeupRoleItemData data)
        {
            MakeupRoleItemData item = GetItemData(data.category);
            item.index = data.index;
        }

        /// <summary>
        /// Linear scan that returns the first entry with a matching category, so a duplicate later
        /// in the list would never be found or updated. Returns null when nothing matches.
        /// </summary>
        public MakeupRoleItemData GetItemData(GameMakeupCategory category)
        {
            foreach (MakeupRoleItemData data in makeupDataList)
            {
                if (category == data.category)
                {
                    return data;
                }
            }
            return null;
        }
    }
}
