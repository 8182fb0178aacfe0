/*
 * A UI Graphic whose material override is a plain stored auto-property.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaycastInterceptor : Graphic {
    public override Material material { 
        get;
        set;
    }
}
