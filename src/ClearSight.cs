using UnityEngine;
 
[RequireComponent(typeof(Camera))]
public class ClearSight : MonoBehaviour
{
    //The distance from camera to player, depends on your game scene
    public float DistanceToPlayer = 5.0f ;

    // Update is called once per frame
    void Update()
    {
        //Do a 3D raycast to detect any collider bewteen current camera to player
        RaycastHit[] hits = Physics.RaycastAll(this.transform.position, this.transform.forward, DistanceToPlayer);

        //Go though all the collider the ray hit
        for (int i = 0; i < hits.Length; i++)
        {
            //Check to see if the collider has a auto transparent script
            Renderer r = hits[i].collider.GetComponent<Renderer>();
            if (r == null)
                continue;

            AutoTransparent at = r.GetComponent<AutoTransparent>();

            //If nothing found, add one : P
            if (at == null)
                at = r.gameObject.AddComponent<AutoTransparent>();

            //Yeah, make it transparent!
            at.BeTransparent();
        }
    }
}
