/*
 * Checks the car rules by driving level 1 of mode 1, sub-mode 1 through Play's scripted commands.
 * The player's recorder keeps a bounded history that the rewind slider steps through. The AI car's
 * recorder rewinds with the player and goes back to recording. The AI steers toward its current
 * waypoint and brakes above a certain speed. At the end of its path it either wraps to the first
 * node or stops.
 */
using UnityEngine;
using Xunit;

// The rules of the cars: the recorders' history and rewind, and the AI car's steering and path.
public class DrivingRuleTests
{
    [Fact]
    public void Recording_keeps_the_last_200_frames()
    {
        Play.ToLevel();
        // Five seconds at x=5 are meant to outlast the 200 kept frames, so the start position
        // drops out of the history and the oldest kept frame has the car at x=5.
        Play.Run("drive 5 5 0", "wait 5", "drive 6 6 0", "wait 0.1", "hit Obstacle", "wait 2", "tap ShowAddRewind", "wait 3");
        Play.Run("slide 1");
        Transform car = Play.Find<CarCamera>().car;
        Assert.Equal(5f, car.position.x, 3);
        Assert.Equal(0, TimeKeeper.indexVal);
        // Recording resumes from the rewound index 0, so 0.1 s later the index has grown by only a
        // few frames, within 1 to 10.
        Play.Run("tap ResumeRewind", "wait 0.1");
        Assert.InRange(TimeKeeper.indexVal, 1, 10);
    }

    [Fact]
    public void AI_car_rewinds_with_the_player()
    {
        Play.ToLevel();
        AICarDriving ai = Play.Find<AICarDriving>();
        Play.Run("enter StartCar", "wait 2", "hit Obstacle");
        float crashYaw = ai.transform.eulerAngles.y;
        Play.Run("wait 2", "tap ShowAddRewind", "wait 3");
        Assert.False(Play.Find<TimeKeeper_AI>().isRewinding);
        Assert.True(ai.transform.eulerAngles.y < crashYaw - 5);
        Play.Run("slide 5");
        Assert.Equal(0f, ai.transform.eulerAngles.y, 1);
        TimeKeeper_AI keeper = Play.Find<TimeKeeper_AI>();
        Play.Run("tap ResumeRewind", "wait 1");
        // Rewinds by hand to half the recorded index; a second later the keeper has reached that
        // point and gone back to recording.
        keeper.rewindTill = keeper.indexVal / 2;
        keeper.isRewinding = true;
        Play.Run("wait 1");
        Assert.True(keeper.isRecording);
        Assert.False(keeper.isRewinding);
    }

    [Fact]
    public void AI_steers_toward_its_waypoint_and_brakes_when_fast()
    {
        Play.ToLevel();
        AICarDriving ai = Play.Find<AICarDriving>();
        Rigidbody body = ai.GetComponent<Rigidbody>();
        Play.Run("enter StartCar");
        Assert.True(ai.WC[0].steerAngle > 1);
        Assert.True(ai.transform.eulerAngles.y > 0);
        // A forward speed of 10 is above the braking limit, so the next 0.02 s step brakes with
        // deaccelarationSpeed and cuts the motor.
        body.velocity = new Vector3(0, 0, 10);
        Play.Run("wait 0.02");
        Assert.Equal(ai.deaccelarationSpeed, ai.WC[1].brakeTorque);
        Assert.Equal(0f, ai.WC[1].motorTorque);

        // Standing still at (20, -26, 10) and facing +z, the AI steers below -2 degrees, its yaw
        // wraps past 300, and it drives at maxTorque.
        ai.transform.position = new Vector3(20, -26, 10);
        ai.transform.rotation = Quaternion.Euler(0, 0, 0);
        body.velocity = new Vector3(0, 0, 0);
        Play.Run("wait 0.02");
        Assert.True(ai.WC[0].steerAngle < -2);
        Assert.True(ai.transform.eulerAngles.y > 300);
        Assert.Equal(ai.maxTorque, ai.WC[2].motorTorque);

        // At (10, -26, 0) the waypoint lies straight ahead, so steering is 0, while a speed of 20
        // still brakes.
        ai.transform.position = new Vector3(10, -26, 0);
        ai.transform.rotation = Quaternion.Euler(0, 0, 0);
        body.velocity = new Vector3(0, 0, 20);
        Play.Run("wait 0.02");
        Assert.Equal(0f, ai.WC[0].steerAngle, 3);
        Assert.Equal(ai.deaccelarationSpeed, ai.WC[3].brakeTorque);
    }

    [Fact]
    public void AI_stops_at_the_end_of_its_path_unless_it_loops()
    {
        Play.ToLevel();
        AICarDriving ai = Play.Find<AICarDriving>();
        Play.Run("enter StartCar");
        Assert.DoesNotContain(ai.PathGroup, ai.Path);
        int last = ai.Path.Count - 1;
        // The car is placed one unit short of the last node; the default loop wraps currentObj to
        // 0 and the car keeps running.
        ai.transform.position = ai.Path[last].position + new Vector3(0, 0, -1);
        ai.currentObj = last;
        Play.Run("wait 0.02");
        Assert.Equal(0, ai.currentObj);
        Assert.True(ai.IsRunnable);
        // With Loop.No the same arrival stops the car with a 90000 brake torque, and leaving the
        // AI trigger afterwards does not restart it.
        ai.CurrentLoop = AICarDriving.Loop.No;
        ai.currentObj = last;
        Play.Run("wait 0.04");
        Assert.False(ai.IsRunnable);
        Assert.Equal(90000f, ai.WC[0].brakeTorque);
        Play.Run("enter AICar", "exit AICar", "wait 0.04");
        Assert.False(ai.IsRunnable);
        Play.NoErrors();
    }
}
