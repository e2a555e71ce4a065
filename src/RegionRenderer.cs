/*
 * Debug view of one pitch region that also runs in the editor. Start centres the object on the
 * region, scales the graphics to the region's width and height, and labels it with the region ID;
 * Update shows or clears that label according to showRegions.
 */
using UnityEngine;
[ExecuteInEditMode]
public class RegionRenderer : MonoBehaviour {

    public Region region;
    public Transform graphics;
    public TextMesh text;

    private void Start()
    {
        if (region == null)
        {
            return;
        }
        transform.position = region.Center();
        graphics.localScale = new Vector3(region.Width(), region.Height(), 1);
        // The label's scale is a tenth of the shorter side; for example, a 40 by 20 region gives a
        // scale of 2.
        text.transform.localScale = Vector3.one * Mathf.Min(region.Width(), region.Height())*.1f;
        text.transform.eulerAngles = Vector3.forward * 90;
        text.transform.position = region.Center();
        text.text = region.ID().ToString();

        gameObject.name = "Region" + region.ID();
    }

    void Update () {
        if (region == null)
        {
            return;
        }
        if (SoccerPrm.instance.showRegions)
        {
            text.text = region.ID().ToString();
        }
        else
        {
            text.text = string.Empty;
        }
    }
}
