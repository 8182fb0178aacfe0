using UnityEngine;

[System.Serializable]
public class LevelViewData
{
    public int id;
    /// <summary>
    /// The scene name is derived from the id: id 7 loads "L7". Build scenes must follow this
    /// naming.
    /// </summary>
    public string scene
    {
        get
        {
            return "L"+id;
        }
    }
}
