/*
 * Holds the shop's goods list as a lazily created singleton. SetGoods rebuilds the list from a
 * JSON array, clearing it first so that a null array leaves it empty. GetGoods returns that same
 * list object, not a copy.
 */
using MiniJson;
using System.Collections.Generic;

public class ShopManager
{
    private static ShopManager instance_;
    private List<GoodsInfo> data_ = new List<GoodsInfo>();

    public ShopManager()
    {

    }

    public static ShopManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new ShopManager();
        }
        return instance_;
    }

    public void SetGoods(JsonValue jsonData)
    {
        data_.Clear();

        if(jsonData.IsNull())
        {
            return;
        }
        for (int i = 0; i < jsonData.GetLength(); i++)
        {
            GoodsInfo item = new GoodsInfo();
            item.Init(jsonData.Get(i));
            data_.Add(item);
        }
    }

    public List<GoodsInfo> GetGoods()
    {
        return data_;
    }
}
