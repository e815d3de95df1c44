/*
 * Grater surface data read by GrateCarrot, where min and max bound the usable strip along local x
 * and the widths bound it across. Its sprite is shifted sideways by overlap, capped at 0.1, and
 * eased back at 3 units per second once overlap is not positive.
 */
using UnityEngine;

class Grater : MonoBehaviour
{
    public float widthTop = 2.5f;
    public float widthBottom = 3.0f;
    
    public float min;
    public float max = 1;
    public GameObject spriteObj;

    public float overlap { get; set; }

    private void OnDrawGizmos()
    {
        DebugExtension.DrawLine(transform.TransformPoint(Vector2.right * min), transform.TransformPoint(Vector2.right * max), Color.red);
    }

    private float offset;
    private float maxInfluence = 0.1f;

    private void Update()
    {
        if (overlap > 0.0f)
        {
            offset = Mathf.Min(maxInfluence, overlap);
        }
        else
        {
            offset = Mathf.MoveTowards(offset, 0.0f, Time.deltaTime * 3.0f);
        }

        spriteObj.transform.localPosition = new Vector3(offset, 0.0f, 0.0f);
    }
}
