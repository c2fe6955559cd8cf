/*
 * Keeps what the role wears as a list of model sets, and AddDressItem keeps at most one item per
 * category. Putting on an item looks it up in the shared catalogue, takes off whatever that
 * category holds, builds an empty child object with a SkinnedMeshRenderer under the body, and
 * tells the body that the renderer joined. Taking off removes the set from the list, tells the
 * body that each of its renderers left, and destroys the model. Init must set the body before any
 * item is put on.
 */
namespace ZenmeNia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// What the role wears: one item per category. Putting an item on makes its model on the role's
    /// body, in place of the item worn in that category; taking it off destroys the model.
    /// </summary>
    public class TallenorRoleDress : MonoBehaviour
    {
        [SerializeField] private TallenorRoleBody m_Body;
        [SerializeField] private List<TallenorDressItemModelSet> m_Items = new List<TallenorDressItemModelSet>();

        public TallenorRoleDressHolder DressHolder => TallenorRoleDressHolder.Catalogue;

        internal void Init(TallenorRoleBody body)
        {
            m_Body = body;
        }

        /// <summary>Puts the item on (a worn one stays as it is) and calls back with it; an id the catalogue lacks is only logged.</summary>
        public void AddDressItem(string itemId, Action<TallenorDressItemModelSet> onDressed = null)
        {
            // An item already worn skips straight to the callback, so putting it on twice never
            // builds a second model.
            TallenorDressItemModelSet itemSet = GetDressItem(itemId);
            if (itemSet == null)
            {
                TallenorDressItemHolder itemHolder = DressHolder.GetItemHolder(itemId);
                if (itemHolder == null)
                {
                    Debug.LogError("TallenorRoleDress: no dress item '" + itemId + "'");
                    return;
                }
                // This clears every item in the category before the new one is built. The
                // catalogue item's ParentHolder must be set, since its id is read here and again
                // in CreateItemModel.
                RemoveDressItemByCategory(itemHolder.ParentHolder.id);
                itemSet = CreateItemModel(itemHolder);
                m_Items.Add(itemSet);
            }
            if (onDressed != null)
            {
                onDressed(itemSet);
            }
        }

        public void AddDressItem(List<string> itemIds)
        {
            foreach (string itemId in itemIds)
            {
                AddDressItem(itemId);
            }
        }

        public void RemoveDressItem(string itemId, Action onRemoved)
        {
            TallenorDressItemModelSet itemSet = GetDressItem(itemId);
            if (itemSet != null)
            {
                TakeOff(itemSet);
            }
            // onRemoved runs even when the item was not worn.
            if (onRemoved != null)
            {
                onRemoved();
            }
        }

        public void RemoveDressItemByCategory(string categoryId)
        {
            // FindAll returns a new list, so TakeOff can remove from m_Items while this loops.
            GetDressItemsByCategory(categoryId).ForEach(TakeOff);
        }

        public TallenorDressItemModelSet GetDressItem(string itemId)
        {
            return m_Items.Find(item => item.ItemId == itemId);
        }

        public List<TallenorDressItemModelSet> GetDressItemsByCategory(string categoryId)
        {
            return m_Items.FindAll(item => item.CategoryId == categoryId);
        }

        public bool ItemIsDressed(string itemId)
        {
            return GetDressItem(itemId) != null;
        }

        /// <summary>The worn items' ids, in the order they were put on.</summary>
        public List<string> GetAllDressIds()
        {
            return m_Items.ConvertAll(item => item.ItemId);
        }

        private TallenorDressItemModelSet CreateItemModel(TallenorDressItemHolder itemHolder)
        {
            GameObject model = new GameObject(itemHolder.id);
            model.transform.SetParent(m_Body.transform, false);
            SkinnedMeshRenderer itemRenderer = model.AddComponent<SkinnedMeshRenderer>();
            // The body hears of the renderer before the set is added to m_Items, so during that
            // event the item is not yet reported as dressed.
            m_Body.ChangeRenderer(itemRenderer, true);
            TallenorDressItemModelSet itemSet = new TallenorDressItemModelSet
            {
                ItemId = itemHolder.id,
                CategoryId = itemHolder.ParentHolder.id,
                ItemObject = model,
            };
            itemSet.ItemRenderers.Add(itemRenderer);
            return itemSet;
        }

        private void TakeOff(TallenorDressItemModelSet itemSet)
        {
            // Destroy only acts at the end of the frame, but removing the set first means lookups
            // at once report the item as off.
            m_Items.Remove(itemSet);
            itemSet.ItemRenderers.ForEach(itemRenderer => m_Body.ChangeRenderer(itemRenderer, false));
            Destroy(itemSet.ItemObject);
        }
    }
}
