using System.Collections.Generic;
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

    /// <summary>
    /// Places coins, diamonds, spikes and monsters, each with its probability, on the rooms the
    /// walks entered, one item a room and never on the start.
    /// </summary>
    [Button()]
    public void Generate()
    {
        Clean();
        generator = GetComponent<Generator>();

        // Made like the generator's root, so the items sit on the same grid.
        root = new GameObject("MapFillerRoot").transform;
        root.SetParent(generator.transform, false);
        root.localPosition = new Vector3(0, -3f, 0);

        var rooms = new List<Cell>();
        foreach (var cell in generator.cells)
        {
            if ((cell.x != generator.startX || cell.y != generator.startY) && !rooms.Contains(cell))
                rooms.Add(cell);
        }

        for (int i = 0; i < coinsCount && rooms.Count > 0; i++)
            if (Random.value <= coinPropability)
                Build(coin, TakeRoom(rooms));
        for (int i = 0; i < diamondsCount && rooms.Count > 0; i++)
            if (Random.value <= diamondPropability)
                Build(diamond, TakeRoom(rooms));
        for (int i = 0; i < spikesCount && rooms.Count > 0; i++)
            if (Random.value <= spikePropability)
                Build(spike, TakeRoom(rooms));
        for (int i = 0; i < monstersCount && rooms.Count > 0; i++)
        {
            if (Random.value <= monsterPropability)
            {
                var room = TakeRoom(rooms);
                BuildMoster(room.x, room.y, generator.map, room.lastSide);
            }
        }
    }

    /// <summary>
    /// Removes and returns a room, favouring the first entered when useNormalRandom is set.
    /// </summary>
    private Cell TakeRoom(List<Cell> rooms)
    {
        int index = useNormalRandom ?
            AdvancedRandom.HalfNormalRandom(0, rooms.Count) :
            Random.Range(0, rooms.Count);
        var room = rooms[index];
        rooms.RemoveAt(index);
        return room;
    }

    private GameObject Build(GameObject prefab, Cell cell)
    {
        var built = Instantiate(prefab, root);
        built.transform.localPosition = new Vector3(cell.x * generator.sizeX, 0f, cell.y * generator.sizeY);
        return built;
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

    /// <summary>
    /// The monster flies from its room by point, the offset to the slot where a slide towards side
    /// stops.
    /// </summary>
    private void BuildMoster(int x, int y, Cell[,] map, Side side)
    {
        var last = MapUtils.GetLastCellOnSide(x, y, map, side);
        Build(monster, map[x, y]).GetComponent<Monster>().point =
            new Vector3((last.x - x) * generator.sizeX, 0f, (last.y - y) * generator.sizeY);
    }
}
