/*
 * Keeps the trading state of one item for each location, stored under the location string in four
 * Hashtables: buy factor, sell factor, maximum amount and the week of the last update. Entries
 * that are missing are filled on demand by InitValueIfNull, so every getter works for a location
 * it has not seen before. Buy factors only move up to a cap of 1.2 and sell factors only move down
 * to a floor of 0.8. UpdateAmountMax regrows the maximum amount once a whole week has passed.
 */
using UnityEngine;
using System.Collections;

public class PriceFactor {
    public int id;
    public int itemId;
    public Hashtable buyFactors;
    public Hashtable sellFactors;
    public Hashtable amountMax;
    public Hashtable lastUpdatedWeeks;

    public PriceFactor(int _id = 0, int _itemId = 0, Hashtable _buyFactors = null, Hashtable _sellFactors = null, Hashtable _amountMax = null, Hashtable _lastUpdatedWeeks = null){
        id = _id;
        itemId = _itemId;
        if (_buyFactors != null){
            buyFactors = _buyFactors; 
        }else{
            buyFactors = new Hashtable();
        }
        if (_sellFactors != null){
            sellFactors = _sellFactors;
        }else{
            sellFactors = new Hashtable();
        }
        if (_amountMax != null){
            amountMax = _amountMax;
        }else{
            amountMax = new Hashtable();
        }
        if (_lastUpdatedWeeks != null){
            lastUpdatedWeeks = _lastUpdatedWeeks;
        }else{
            lastUpdatedWeeks = new Hashtable();
        }
    }

    /// <summary>
    /// Fills only keys that are absent, so a value written just before the call is kept. The
    /// defaults are factors of 1, the given amount, and the current saved week.
    /// </summary>
    private void InitValueIfNull(string location, int _amountMax = 0){
        if (sellFactors[location] == null){
            sellFactors[location] = 1f;
        }
        if (buyFactors[location] == null){
            buyFactors[location] = 1f;
        }
        if (amountMax[location] == null){
            amountMax[location] = _amountMax;
        }
        if (lastUpdatedWeeks[location] == null){
            lastUpdatedWeeks[location] = SavedDataManager.Instance.myData.week;
        }
    }

    public void IncreaseBuyPrice(string location, float _increment){
        float factor = (buyFactors[location]==null ? 1f : (float)buyFactors[location]);
        // Example: a factor of 1.15 plus an increment of 0.1 gives 1.25, which is clamped to 1.2.
        buyFactors[location] = Mathf.Min(1.2f,factor + _increment);
        InitValueIfNull(location);
    }

    public void DecreaseSellPrice(string location, float _decrement){
        float factor = (sellFactors[location]==null ? 1f : (float)sellFactors[location]);
        // Example: a factor of 0.85 minus 0.1 gives 0.75, which is raised to the floor of 0.8.
        sellFactors[location] = Mathf.Max(0.8f,factor - _decrement);
        InitValueIfNull(location);
    }

    public float GetBuyFactor(string location){
        if(buyFactors[location] != null){
            return (float)buyFactors[location];
        }else{
            InitValueIfNull(location);
            return 1f;
        }
    }

    public float GetSellFactor(string location){
        if(sellFactors[location] != null){
            return (float)sellFactors[location];
        }else{
            InitValueIfNull(location);
            return 1f;
        }
    }

    public int GetAmountMax(string location){
        InitValueIfNull(location);
        return (int)amountMax[location];
    }

    public void SetAmountMax(string location, int _amount){
        amountMax[location] = _amount;
        lastUpdatedWeeks[location] = SavedDataManager.Instance.myData.week;
        // The amount and week are already written here, so this call only adds the default buy and
        // sell factors.
        InitValueIfNull(location, _amount);
    }

    public float GetLastUpdatedWeek(string location){
        InitValueIfNull(location);
        return (float)lastUpdatedWeeks[location];
    }

    public void UpdateAmountMax(string location, float weekNow, int _amountMax, float _growthRate){
        // For a new location the cap also becomes the starting amount.
        InitValueIfNull(location, _amountMax);
        float updateDate = (float)lastUpdatedWeeks[location];
        if (weekNow - updateDate >= 1f){
            int weeks = (int)(weekNow - updateDate);
            // Example: last updated 3, weekNow 5.5, amount 10, growth 1.5. That is 2 whole weeks,
            // so 10 + 3 = 13, which is capped at an _amountMax of 12.
            amountMax[location] = (int)Mathf.Min((int)amountMax[location] + weeks*_growthRate, _amountMax);  
            lastUpdatedWeeks[location] = weekNow;
        }
    }

    public void ForceUpdateAmountMax(string location, int _amountMax){
        // Unlike SetAmountMax, this leaves the last-updated week as it is.
        amountMax[location] = _amountMax;
    }

}
