/*
 * Draws the transform hierarchy under rootNode as editor gizmos when this object is selected. The
 * root gets a green cube, and every other node gets a blue line to its parent plus a small blue
 * cube.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ShowBones : MonoBehaviour {

    public Transform rootNode;
    public Transform[] childNodes;

    void OnDrawGizmosSelected() {
        if (rootNode != null)
        {
            // childNodes is filled from rootNode when it is empty. GetComponentsInChildren
            // includes rootNode itself, which is why the loop draws the root in green.
            if (childNodes == null || childNodes.Length <= 0)
            {
                PopulateChildren();
            }

            foreach (Transform t in childNodes)
            {
                if (t == rootNode)
                {
                    Gizmos.color = Color.green;
                    Gizmos.DrawCube(t.position, new Vector3(0.1f, 0.1f, 0.1f));
                }
                else
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawLine(t.position, t.parent.position);
                    Gizmos.DrawCube(t.position, new Vector3(0.01f, 0.01f, 0.01f));
                }
            }
        }
            

    }

    public void PopulateChildren()
    {
        childNodes = rootNode.GetComponentsInChildren<Transform>();
    }

}
