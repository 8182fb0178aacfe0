/*
 * Finds the fewest hops from the Generator's start slot to every slot reachable through
 * MapUtils.GetLastAvalibleCells, and draws the resulting parent tree as gizmos. Generate resets
 * the markers, gives the start zero steps and runs a recursive relaxation over the map. The map
 * must already be built, and Generator.Generate calls this filler last. OnDrawGizmos reads the
 * markers together with the generator's map and cell size.
 */
using UnityEngine;
using EasyButtons;

[RequireComponent(typeof(Generator))]
public class EnvironmentFiller : MonoBehaviour
{
    [SerializeField]
	public bool drawPaths=true;

    private Generator generator;
	private Marker[,] markers;

    // Use this for initialization
    void Start()
    {

    }

    [Button()]
    public void Generate()
    {
        Clean();
        generator = GetComponent<Generator>();
        var map = generator.map;

        int lX = map.GetLength(0);
        int lY = map.GetLength(1);

		markers = new Marker[lX,lY];
		for(int y=0;y<lY;y++){
			for(int x = 0;x<lX;x++){
				markers[x, y] = new Marker();
			}
		}

		var currentMarker = markers [generator.startX, generator.startY];
		currentMarker.steps = 0;
		CheckAvalibleWays (generator.startX, generator.startY, map, markers);
    }

	/// <summary>
	/// Depth-first relaxation: a neighbour is updated and revisited only when this route reaches it
	/// in fewer steps, so a slot can be rewritten several times before it settles.
	/// </summary>
	void CheckAvalibleWays(int x, int y, Cell[,]map,Marker[,] markers){
		var currentCell = map [x, y];
		var currentMarker = markers [currentCell.x,currentCell.y];
		var avalibleCells = MapUtils.GetLastAvalibleCells (currentCell.x,currentCell.y,map);
		foreach(var cell in avalibleCells)
		{
			var marker = markers [cell.x, cell.y];
			// Unreached markers hold int.MaxValue, so any finite count beats them; for example, a
			// neighbour at 5 steps reached from a 2-step slot drops to 3.
			if (marker.steps > currentMarker.steps+1)
			{
				marker.steps = currentMarker.steps+1;
				marker.parent = currentCell;
				CheckAvalibleWays (cell.x, cell.y, map, markers);
			}
		}
	}

	void OnDrawGizmos(){
		// Only Generate sets markers, and it sets generator first, so this check also keeps
		// generator non-null below.
		if (markers == null || !drawPaths) {
			return;
		}
		for(int y =0;y<markers.GetLength(1);y++ ){
			for(int x =0;x<markers.GetLength(0);x++ ){
				var c = generator.map [x, y];
				var p = markers [x, y].parent;
				// Slots with no parent are skipped; these are the start and every slot that was
				// never reached.
				if (c == null || p == null) {
					continue;
				}
                    Gizmos.DrawLine(transform.TransformPoint(new Vector3(c.x * generator.sizeX, 1f,
                        c.y * generator.sizeY)),transform.TransformPoint( new Vector3(p.x * generator.sizeX, 1f,
                        p.y * generator.sizeY)));
					// The sphere radius grows 0.05 per step, so a slot 10 steps out gets a radius
					// of 0.5.
					Gizmos.DrawWireSphere(transform.TransformPoint( new Vector3(c.x * generator.sizeX, 1f,
                        c.y * generator.sizeY)),markers[x,y].steps*0.05f);
			}
		}
	}

    [Button()]
    public void Clean()
    {
		markers = null;
	}

	private class Marker{
		public Cell parent;
		public float distance = float.MaxValue;
		/// <summary>
		/// MaxValue marks a slot as unreached; Generate sets only the start to 0 directly.
		/// </summary>
		public int steps = int.MaxValue;
	}
}
