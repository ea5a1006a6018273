/*
 * Pools pickups by type. Load fills each type's parent with generated objects and hides them. Init
 * runs per map: it resets the active list, adds items placed in the world as already shown, and
 * adds this object's pooled items as hidden. Show takes the item returned by the type's
 * ListIterator next and shows it, and RefreshActiveItems drops items that are no longer active.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectableItemsController : MonoBehaviour
{
    public Transform HealthParent;
    public Transform MoneyParent;
    public Transform DiamondParent;
    public Transform FuelParent;

    static Dictionary<CollectableItem.CollectableType, ListIterator<CollectableItem>> _items;
    public static List<CollectableItem> ActiveItems = new List<CollectableItem>();

    public void Load()
    {
        Utils.GenerateObjects(HealthParent, 10);
        Utils.GenerateObjects(MoneyParent, 10);
        Utils.GenerateObjects(DiamondParent, 10);
        Utils.GenerateObjects(FuelParent, 10);
        List<CollectableItem> items = Utils.GetListOf<CollectableItem>(transform);
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Hide();
        }
    }

    public void Init(Transform worldCollectableItems)
    {
        // Clearing first keeps items from a previous map out of ActiveItems.
        ActiveItems.Clear();
        _items = new Dictionary<CollectableItem.CollectableType, ListIterator<CollectableItem>>();
        // The enum's four implicit values run from 0 to 3, so casting each index creates one
        // iterator per type.
        for (int i = 0; i < System.Enum.GetValues(typeof(CollectableItem.CollectableType)).Length; i++)
        {
            _items.Add((CollectableItem.CollectableType)i, new ListIterator<CollectableItem>());
        }

        // Items placed in the world join the same per-type lists as the pooled items.
        List<CollectableItem> worldItems = Utils.GetListOf<CollectableItem>(worldCollectableItems);
        for (int i = 0; i < worldItems.Count; i++)
        {
            worldItems[i].Show(worldItems[i].transform.position, worldItems[i].Value);
            _items[worldItems[i].Type].list.Add(worldItems[i]);
            ActiveItems.Add(worldItems[i]);
        }

        List<CollectableItem> items = Utils.GetListOf<CollectableItem>(transform);
        for (int i = 0; i < items.Count; i++)
        {
            _items[items[i].Type].list.Add(items[i]);
            items[i].Hide();
        }
    }

    public static void Hide()
    {
        if (_items != null)
        {
            foreach (ListIterator<CollectableItem> item in _items.Values)
            {
                foreach (CollectableItem collectableItem in item.list)
                {
                    collectableItem.Hide();
                }
            }
        }
    }

    public static void Show(CollectableItem.CollectableType type, Vector3 position, float value, bool drop = true, Vector3 velocity = new Vector3())
    {
        // Nothing is spawned while the tutorial is active.
        if (PolygonTutorial.isActive)
            return;
        
        CollectableItem item = _items[type].next;
        item.Show(position, value, drop, velocity);
        ActiveItems.Add(item);
    }

    public static void RefreshActiveItems()
    {
        // Stepping back after RemoveAt keeps the loop from skipping the element that shifted into
        // index i.
        for (int i = 0; i < ActiveItems.Count; i++)
        {
            if (!ActiveItems[i].isActiveAndEnabled)
            {
                ActiveItems.RemoveAt(i);
                i--;
            }
        }
    }
}
