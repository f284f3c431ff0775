using System.Collections.Generic;
using System.Globalization;

// One in-app store pack: its product id, price texts, gem/gold amounts, extra items and the texts
// that name it. Prices come from the store once it is connected, else from the built-in text.
[System.Serializable]
public class IAPPackage
{
    public int packID;
    public string productID;
    public int gemEarn;
    public int goldEarn;
    public IAP_TYPE iapType;
    public int titleID;
    public int descriptionID;
    public string spriteName = string.Empty;
    public bool isDouble;
    public bool isEffectByK;
    public bool isSale;
    public SALE_TYPE saleType;
    public int vipPoint;
    public int subsTime;
    public int totalSubEarn;
    public float defaultPrice;
    public string currencyCode = "USD";
    public string localizedPriceString = string.Empty;
    public decimal localizedPrice;
    public bool isConnectedToStore;
    public List<ItemPackage> m_ItemPackages = new List<ItemPackage>();

    private string m_Price = string.Empty;
    private string m_SalePrice = string.Empty;
    private int m_SalePercent;
    private int m_CooldownDays;

    public IAPPackage()
    {
    }

    public IAPPackage(int _packID, string _productID, int _gemEarn, int _goldEarn, IAP_TYPE _iapType, int _titleID)
    {
        packID = _packID;
        productID = _productID;
        gemEarn = _gemEarn;
        goldEarn = _goldEarn;
        iapType = _iapType;
        titleID = _titleID;
    }

    // price is the pack's price, salePrice the price shown struck through beside it. The number
    // in price (e.g. "4.99$") is the default price reported with a purchase.
    public void SetPrice(string price, string salePrice)
    {
        m_Price = price;
        m_SalePrice = salePrice;
        float value;
        if (float.TryParse(price.Trim('$', ' '), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            defaultPrice = value;
        }
    }

    public string GetCurrentPrice()
    {
        if (isConnectedToStore && !string.IsNullOrEmpty(localizedPriceString))
        {
            return localizedPriceString;
        }
        return m_Price;
    }

    public string GetSalePrice()
    {
        return m_SalePrice;
    }

    public void SetSalePercent(int percent)
    {
        m_SalePercent = percent;
        isSale = percent > 0;
    }

    public int GetSalePercent()
    {
        return m_SalePercent;
    }

    // Days a sale offer stays on show.
    public void SetCooldownTime(int days)
    {
        m_CooldownDays = days;
    }

    public int GetCooldownTime()
    {
        return m_CooldownDays;
    }

    public string GetID()
    {
        return productID;
    }

    public int GetVipPoint()
    {
        return vipPoint;
    }

    public string GetTitle()
    {
        return GameManager.Instance.GetGameTextByID(titleID);
    }

    public string GetDescription()
    {
        return GameManager.Instance.GetGameTextByID(descriptionID);
    }

    // Gem amount, scaled by the remote K factor for packs that it affects.
    public int GetGemEarn()
    {
        if (isEffectByK)
        {
            return (int)(gemEarn * GameManager.Instance.GetKIAPConfig());
        }
        return gemEarn;
    }

    // What a purchase gives now: double while the pack's double offer is on.
    public int GetCurrentGemEarn()
    {
        int gem = GetGemEarn();
        if (isDouble)
        {
            gem *= 2;
        }
        return gem;
    }

    public void AddItemPackages(ItemPackage itemPackage)
    {
        m_ItemPackages.Add(itemPackage);
    }

    public List<ItemPackage> GetItemPacks()
    {
        return m_ItemPackages;
    }

    // A subscription's total over its days: items[0] is given at once, items[1] each day.
    public int GetTotalEarn()
    {
        if (isEffectByK)
        {
            return (int)(totalSubEarn * GameManager.Instance.GetKIAPConfig());
        }
        return totalSubEarn;
    }

    public ItemPackage GetDailySubRewards()
    {
        return m_ItemPackages[1];
    }
}
