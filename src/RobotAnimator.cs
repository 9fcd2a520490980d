/*
 * Relays walk animation events to the robot, starting and ending its movement.
 */
using UnityEngine;

public class RobotAnimator : MonoBehaviour {

    public Robot Robot;

    public void OnWalkAnimationStarted() {
        Robot.MoveRobot();
    }
    public void OnWalkAnimationEnded() {
        Robot.AfterMovingRobot();
    }
}
