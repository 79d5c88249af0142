/*
 * Draws an editor path through this object's child transforms: OnDrawGizmos rebuilds path from
 * every descendant in hierarchy order except itself, then joins each point to the previous one
 * with a white line and small sphere.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawGizmo : MonoBehaviour {
    public List <Transform> path;
    void OnDrawGizmos(){
        Gizmos.color = Color.white;
        Transform[] pathTransforms = GetComponentsInChildren <Transform>();
        path = new List<Transform> ();
        foreach (Transform pathTransform in pathTransforms){
            if (pathTransform != transform){
                path.Add (pathTransform);
            }
        }
        for (int i = 0; i < path.Count; i++) {
            Vector3 position = path[i].position;
            if (i > 0){
                Gizmos.DrawLine (path [i - 1].position, position);
                Gizmos.DrawWireSphere (position, 0.1f);
            }
        }
    }
}
