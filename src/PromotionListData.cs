/*
 * Holds four public strings for one list entry: name, key, icon, description.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromotionListData {

    public string name;
    public string key;
    public string icon;
    public string description;
   
}
