using UnityEngine;
using EasyButtons;

/// <summary>
/// Generator calls Clean and Generate on this component around each maze build.
/// </summary>
[RequireComponent(typeof(Generator))]
public class MapFiller : MonoBehaviour
{
    [SerializeField]
    private GameObject coin;
    [SerializeField]
    private GameObject diamond;

    [SerializeField]
    [Range(0f, 1f)]
    private float coinPropability = 0.5f;
    [SerializeField]
    private int coinsCount = 3;
    [SerializeField]
    [Range(0f, 1f)]
    private float diamondPropability = 0.5f;
    [SerializeField]
    private int diamondsCount = 3;

    [SerializeField]
    [Range(0f, 1f)]
    private float spikePropability = 0.5f;
    [SerializeField]
    private int spikesCount = 3;

    [SerializeField]
    [Range(0f, 1f)]
    private float monsterPropability = 0.5f;
    [SerializeField]
    private int monstersCount = 3;
    [SerializeField]
    private GameObject spike;
    [SerializeField]
    private GameObject monster;

    [SerializeField]
    private bool useNormalRandom;
    Generator generator;
    [SerializeField]
    private Transform root;

    // Use this for initialization
    void Start()
    {

    }

    [Button()]
    public void Generate()
    {
    }

    [Button()]
    public void Clean()
    {
        // Destroy is not allowed in edit mode, so DestroyImmediate is used there. A destroyed root
        // compares equal to null, so calling this again does nothing.
        if (root != null)
            if (Application.isPlaying)
                Destroy(root.gameObject);
            else
                DestroyImmediate(root.gameObject);
    }

    private void BuildMoster(int x, int y, Cell[,] map, Side side)
    {
    }
}
