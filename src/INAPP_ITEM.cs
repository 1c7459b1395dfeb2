/*
 * Five purchasable items: four ITEM_ amounts, then REMOVE_ADS at value 4.
 */
using UnityEngine;


public enum INAPP_ITEM
{
    ITEM_2500,
    ITEM_6000,
    ITEM_15000,
    ITEM_30000,
    REMOVE_ADS,
}
