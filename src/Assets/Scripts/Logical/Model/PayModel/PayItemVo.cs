/*
 * Holds one in-app product's key, config row, store product, prices and validity.
 */
using Player;
using UnityEngine;
using UnityEngine.Purchasing;

public class PayItemVo
{
    public string Id;
    public PayItemConfgLO Lo;
    public Product Product;
    public string PriceFlag;
    public decimal Price;
    public bool IsValid;
}
