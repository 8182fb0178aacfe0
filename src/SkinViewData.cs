/*
 * Catalogue entry for a skin: name, id, visibility, store product id and prefab.
 */
using UnityEngine;

[System.Serializable]
public class SkinViewData
{
    public string name;
    public int id;
    public bool hidden;
    public string parchaseId;
    public GameObject prefab;
}
