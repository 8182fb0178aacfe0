using UnityEngine;

/// <summary>
/// Stands at the start of the generator's longest path and draws that path.
/// </summary>
public class Tester : MonoBehaviour
{
    private Vector3[] path;

    public void SetPath(Vector3[] path)
    {
        this.path = path;
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    private void OnDrawGizmos()
    {
        if (path == null) return;

        Gizmos.color = Color.red;
        // Drawn at the same height as the generator's paths.
        for (int i = 1; i < path.Length; i++)
        {
            var first = path[i - 1];
            first.y = 4f;
            var second = path[i];
            second.y = 4f;

            Gizmos.DrawLine(first, second);
        }
    }
}
