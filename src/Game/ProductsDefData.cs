/*
 * Declares product definitions, each with a string id, a numeric definition id, a store id and a
 * euro price, plus the table that holds them. The model adds nothing to the generic definition
 * model.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class ProductDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public string google_id;
        public float price_eur;

        public string Id => id;
        public int DefId => def_id;

        public void Parse()
        {
        }
    }

    [Serializable]
    public struct ProductsDefData : DefData<ProductDefData>
    {
        public List<ProductDefData> Products;
        public List<ProductDefData> Data
        {
            get => Products;
            set => Products = value;
        }
    }

    public class ProductsDefModel : DefModel<ProductsDefData, ProductDefData>
    {
    }
}
