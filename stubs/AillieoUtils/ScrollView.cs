// Stand-in for the recycling scroll view component of the AillieoUtils UI package.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AillieoUtils
{
    /// <summary>
    /// A scroll view that asks for an item count and fills one item per index through an update callback.
    /// Every index gets an item (no recycling of off-screen items): a copy of itemPrefab when one is set,
    /// else a new empty object, made under content and kept for the next update.
    /// </summary>
    public class ScrollView : ScrollRect
    {
        /// <summary>The object copied for each item; the scene load gives an empty one.</summary>
        public RectTransform itemPrefab;

        private readonly List<RectTransform> items = new List<RectTransform>();
        private Func<int> itemCountFunc;
        private Action<int, RectTransform> updateFunc;

        public void SetItemCountFunc(Func<int> func)
        {
            itemCountFunc = func;
        }

        public void SetUpdateFunc(Action<int, RectTransform> func)
        {
            updateFunc = func;
        }

        /// <summary>Makes one item per index 0..count-1 (reusing earlier ones, removing extra ones) and calls the update callback for each.</summary>
        public void UpdateData(bool immediately = true)
        {
            if (itemCountFunc == null || content == null)
            {
                return;
            }
            int count = Math.Max(0, itemCountFunc());
            items.RemoveAll(item => item == null);
            while (items.Count > count)
            {
                RectTransform extra = items[items.Count - 1];
                items.RemoveAt(items.Count - 1);
                Destroy(extra.gameObject);
            }
            while (items.Count < count)
            {
                items.Add(MakeItem(items.Count));
            }
            if (updateFunc == null)
            {
                return;
            }
            for (int i = 0; i < items.Count; i++)
            {
                updateFunc(i, items[i]);
            }
        }

        private RectTransform MakeItem(int index)
        {
            RectTransform item;
            if (itemPrefab != null)
            {
                item = Instantiate(itemPrefab, content);
            }
            else
            {
                item = (RectTransform)new GameObject().transform;
                item.SetParent(content, false);
            }
            item.gameObject.name = "Item" + index;
            return item;
        }
    }
}
