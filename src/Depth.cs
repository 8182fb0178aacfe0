/*
 * Also runs in edit mode. Whenever a camera is about to render this object, it ORs Depth into that
 * camera's depthTextureMode, which keeps any modes already set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Depth : MonoBehaviour
{
	void Start ()
    {
		
	}

    public void OnWillRenderObject()
    {
        var cam = Camera.current;
        if (!cam)
            return;

        cam.depthTextureMode |= DepthTextureMode.Depth;
    }
}
