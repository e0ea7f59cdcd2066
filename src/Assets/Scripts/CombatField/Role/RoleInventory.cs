using System.Collections.Generic;

//the resource items a player picked up in this run: item id to count.
[System.Serializable]
public class RoleInventory
{
    public Dictionary<int, int> inventoryDic = new Dictionary<int, int>();

    public void AddItem(int itemId, int count)
    {
        if (inventoryDic.ContainsKey(itemId))
        {
            inventoryDic[itemId] += count;
        }
        else
        {
            inventoryDic.Add(itemId, count);
        }
    }

    public void ResetInventory()
    {
        inventoryDic.Clear();
    }
}
