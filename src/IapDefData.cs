using System;
using System.Linq;       // needed for .Where
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class IapDefData : ScriptableObject
{
    // definitions are in an array - easier to set up and see commonalities
    public Buyable[] buyables;

    [Serializable]
    public class Buyable {
        /// <summary>
        /// Matched against the store's product id when purchases are set up.
        /// </summary>
        public string productId;       //Define all productIds (your iap id)
        public ProductType productType;     // could store this in gameSparks instead of here (in case change enums)
        /// <summary>
        /// Key used to store this item's state in PlayerPrefs.
        /// </summary>
        public string prefsKey;
    }
}
