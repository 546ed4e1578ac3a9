/*
 * Describes costs and decides whether the player can pay them. A Price names a price type, an item
 * id and an amount. PriceModel reads currency balances to test affordability and the number of
 * affordable purchases, deducts currency prices, lowers prices by currency rewards and looks up
 * definition ids from item names. Checking and paying are separate calls.
 */
using System.Collections.Generic;
using System;

namespace DalleMex.Game
{
public struct Price
{
    public PriceType Type;
    public int Id;
    public long Amount;

    public int GetId()
    {
        return Id;
    }

    public long GetAmount()
    {
        return Amount;
    }

    /// <summary>
    /// Widens the int amount into the long Amount and marks the price as a currency price.
    /// </summary>
    public static Price GetGemPrice(int amount)
    {
        return new Price()
        {
            Type = PriceType.Currencies,
            Id = (int) GameCurrency.Gem,
            Amount = amount
        };
    }

    public static Price GetGoldPrice(int amount)
    {
        return new Price()
        {
            Type = PriceType.Currencies,
            Id = (int) GameCurrency.Gold,
            Amount = amount
        };
    }

    public static Price GetCurrencyPrice(GameCurrency currencyType, int amount)
    {
        return new Price()
        {
            Type = PriceType.Currencies,
            Amount = amount,
            Id = (int) currencyType,
        };
    }

    public static Price GetCurrencyPrice(int currencyType, int amount)
    {
        return new Price()
        {
            Type = PriceType.Currencies,
            Amount = amount,
            Id = currencyType
        };
    }

    public static Price GetPrice(PriceType priceType, int id, int amount)
    {
        return new Price()
        {
            Type = priceType,
            Amount = amount,
            Id = id,
        };
    }
}

public class PriceModel : GameModel, IPriceModel
{
    private readonly CurrencyModel _currencyModel;
    private readonly DefinitionsModel _definitionsModel;

    public PriceModel(GameContext gameContext) : base(gameContext)
    {
        _currencyModel = gameContext.CurrencyModel;
        _definitionsModel = gameContext.DefinitionsModel;
    }

    /// <summary>
    /// A null or empty list counts as affordable; otherwise the first unaffordable price ends the
    /// check with false.
    /// </summary>
    public bool CheckAmount(List<Price> priceList)
    {
        if (priceList != null)
        {
            foreach (var price in priceList)
            {
                if (!CheckAmount(price))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool CheckAmount(Price price)
    {
        // An id of 0 is treated as no cost, whatever the type.
        if (price.Id == 0)
        {
            return true;
        }

        switch (price.Type)
        {
            // Product and free prices never block, and any type not listed falls through to true.
            case PriceType.Products:
                return true;
            case PriceType.Free:
                return true;
            case PriceType.Currencies:
                GameCurrency currency = (GameCurrency) price.Id;
                if (_currencyModel.GetCurrencyAmount(currency) < price.Amount)
                {
                    return false;
                }

                break;
        }

        return true;
    }

    /// <summary>
    /// Counts how many times a single price could be paid from the current balance; non-currency
    /// prices give 0.
    /// </summary>
    public long GetMaxAmount(Price price)
    {
        switch (price.Type)
        {
            case PriceType.Currencies:
                GameCurrency currency = (GameCurrency) price.Id;
                long amount = _currencyModel.GetCurrencyAmount(currency);
                // An Amount of 0 costs nothing, so the count is unlimited.
                if (price.Amount == 0)
                {
                    return long.MaxValue;
                }
                // Floor division: 250 gold at 60 each gives floor(4.17) = 4.
                return (long) Math.Floor(amount / (double) price.Amount);
        }

        return 0;
    }

    /// <summary>
    /// Takes the smallest per-price count, with -1 marking that nothing was seen yet. Gold allowing
    /// 4 and gems allowing 2 gives 2; an empty list leaves -1, which is turned into 0.
    /// </summary>
    public long GetMaxAmount(List<Price> priceList)
    {
        long minAmount = -1;
        foreach (var price in priceList)
        {
            long amount = GetMaxAmount(price);
            if (minAmount == -1 ||
                amount < minAmount)
            {
                minAmount = amount;
            }
        }

        if (minAmount < 0)
        {
            minAmount = 0;
        }

        return minAmount;
    }

    public void Pay(List<Price> priceList)
    {
        foreach (var price in priceList)
        {
            Pay(price);
        }
    }

    public void Pay(Price price)
    {
        if (price.Id == 0)
        {
            return;
        }

        switch (price.Type)
        {
            case PriceType.Currencies:
                _currencyModel.CurrencyAdd(price.Id, -price.Amount);
                break;
        }
    }

    /// <summary>
    /// Changes the given list in place and returns that same list; only currency rewards are
    /// applied, each to the first price in the same currency.
    /// </summary>
    public List<Price> GetSubtractedPrice(List<Price> priceList, List<Reward> rewards) 
    {
        foreach (var reward in rewards)
        {
            if (reward.RewardType == RewardType.Currencies)

            {
                ModifyPrice(priceList, reward);
            }
        }
        return priceList;
    }

    /// <summary>
    /// Lowers the first matching currency price, never below 0: a 100 gold price with a 30 gold
    /// reward becomes 70, and with a 150 gold reward becomes 0. Without a match the list is
    /// unchanged.
    /// </summary>
    private void ModifyPrice(List<Price> priceList, Reward reward)
    {
        int counter = 0;
        int priceListItemIdx = -1;
        foreach (var price in priceList) 
        {
            if (price.Type == PriceType.Currencies &&
                price.Id == reward.TypeId)
            {
                priceListItemIdx = counter;
                break;
            }

            counter++;
        }

        if (priceListItemIdx != -1)
        {
            Price currPrice = priceList[priceListItemIdx];
            long newAmount = currPrice.Amount - reward.Amount;

            if (newAmount < 0)
            {
                newAmount = 0;
            }

            // Price is a struct and the list indexer returns a copy, so the entry is replaced with
            // a new value.
            priceList[priceListItemIdx] = new Price()
            {
                Amount = newAmount,
                Id = currPrice.Id,
                Type = currPrice.Type,                
            };
        }
    }

    /// <summary>
    /// Only currency and product names are resolved; an unknown name or any other type gives 0.
    /// </summary>
    public int GetPriceDefId(PriceType priceType, string itemId)
    {
        switch (priceType)
        {
            case PriceType.Currencies:
                return _definitionsModel.CurrencyDefModel.GetDefinition(itemId)?.def_id ?? 0;
            case PriceType.Products:
                return _definitionsModel.ProductsDefModel.GetDefinition(itemId)?.def_id ?? 0;
        }

        return 0;
    }
}
}
