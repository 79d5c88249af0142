/*
 * When an object tagged Player enters this trigger, the assigned AI car is made runnable and its
 * AccidentCheck coroutine is started.
 */
using UnityEngine;

public class StartCar : MonoBehaviour
{
    public AICarDriving AICar;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            AICar.IsRunnable = true;
            AICar.StartCoroutine("AccidentCheck");
        }
    }
}
