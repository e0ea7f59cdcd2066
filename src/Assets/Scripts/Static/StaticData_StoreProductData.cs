/*
 * Loads store product rows from StoreProductLib.txt and finds them by id. InitGameData must run
 * before GetStoreProductById. Each row keeps productId and a separate netProductId read from its
 * own column, plus language keys for name and description.
 */
using System.Collections.Generic;
using System.IO;

public class StaticData_StoreProductLib : GameData
{
    public StaticData_ProductItem[] productList;

    public StaticData_StoreProductLib()
    {
        dataName = "StaticData_StoreProductLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();

        List<StaticData_ProductItem> tempList = new List<StaticData_ProductItem>();

        string content = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/StoreProductLib.txt");
        string[] contentSpl = content.Split('\n');
        // Skips the first two lines and blank ones. Rows need at least four tab-separated fields.
        for (int i = 2; i < contentSpl.Length; i++)
        {
            if (string.IsNullOrEmpty(contentSpl[i].Trim())) continue;
            string[] lineSpl = contentSpl[i].Split('\t');
            StaticData_ProductItem item = new StaticData_ProductItem();
            item.productId = Fun.GetInt(lineSpl[0]);
            item._productName = lineSpl[1];
            item._productDes = lineSpl[2];
            item.netProductId = Fun.GetInt(lineSpl[3]);
            tempList.Add(item);
        }

        productList = tempList.ToArray();
    }

    /// <summary>
    /// Returns the first match by productId, or null when none matches.
    /// </summary>
    public StaticData_ProductItem GetStoreProductById(int id)
    {
        for (int i = 0; i < productList.Length; i++)
        {
            if (productList[i].productId == id)
            {
                return productList[i];
            }
        }
        return null;
    }

}

public class StaticData_ProductItem
{
    public int productId;
    public string _productName;
    public string _productDes;
    public int netProductId;

    /// <summary>
    /// Localized on every read from the _productName key.
    /// </summary>
    public string productName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_productName);
        }
    }

    public string productDes
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_productDes);
        }
    }

}
