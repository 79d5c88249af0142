using UnityEngine;

// The other part of AICarDriving: where the car started, for ResetMe, and where it was at the last
// accident check.
public partial class AICarDriving
{
    private Vector3 myoldPostion;
    private Quaternion myoldRotation;
    private Vector3 MyLastPosition;
}
