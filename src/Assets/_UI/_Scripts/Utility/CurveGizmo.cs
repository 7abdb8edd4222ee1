/*
 * Each frame passes the world origin (vStartPos is never changed), this object's position and
 * endPoint's position to a Bezier3 and has it draw gizmos, both only while endPoint is set.
 */
using UnityEngine;

public class CurveGizmo : MonoBehaviour
{
    public GameObject endPoint;

    Vector3 vStartPos   = Vector3.zero;
    Bezier3 bezier3     = new Bezier3();

    #region Unity Callback
	void Start ()
    {
	
	}
	
	void Update ()
    {
        if (endPoint)
        {
            bezier3.Set(vStartPos, gameObject.transform.position, endPoint.transform.position);
        }
	}

    void OnDrawGizmos()
    {
        if (endPoint)
        {
            bezier3.OnDrawGizmos();
        }
    }
    #endregion
}
